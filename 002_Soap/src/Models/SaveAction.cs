/*
 * NoChange is 0 and so is the default; Add, Modify and Delete take 1, 2 and 3 implicitly.
 */
namespace Soap.Models;

public enum SaveAction
{
    NoChange = 0,
    Add,
    Modify,
    Delete
}
