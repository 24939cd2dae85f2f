namespace Soap.License;

public enum GuardianUserRole
{
    // don't change Indexes - part of permissions implementation
    CompanyAdministrator = 100,
    ProjectAdministrator = 101,
    NormalUser = 102
}
