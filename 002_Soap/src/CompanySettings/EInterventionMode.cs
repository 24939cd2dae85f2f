namespace Soap.CompanySettings
{
    /// <summary>
    /// The stored InterventionSettings.Mode2 values: 1 warns without a password, 2 disables the
    /// command unless the password is given.
    /// </summary>
    public enum EInterventionMode
    {
        WarningOnly = 1,
        Disable = 2
    }
}
