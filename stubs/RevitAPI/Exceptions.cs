// Stands in for Revit's API (RevitAPI.dll): the base of the exceptions the host throws.
namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException(string message) : base(message) { }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException(string message) : base(message) { }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ModificationOutsideTransactionException : InvalidOperationException
    {
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }
}
