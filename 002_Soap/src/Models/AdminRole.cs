/*
 * Admin roles numbered from 0: CompanyAdmin is 0 and ProjectAdmin is 1.
 */
namespace Soap.Models;

public enum AdminRole
{
    CompanyAdmin = 0,
    ProjectAdmin = 1
}
