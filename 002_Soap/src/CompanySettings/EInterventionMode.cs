namespace Soap.CompanySettings
{
    /// <summary>
    /// Values stored in InterventionSettings.Mode2: a warning that needs no password, or the
    /// command disabled unless a password is entered.
    /// </summary>
    public enum EInterventionMode
    {
        WarningOnly = 1,
        Disable = 2
    }
}
