/*
 * Module kinds; None is the default 0, and Messages is 1.
 */
namespace Soap.Model;

public enum Modules
{
    None,
    Messages
}
