using Soap.MVVM;

namespace Soap.Models
{
    /// <summary>
    /// The editable model object: whether it has unsaved changes and whether it is deleted.
    /// Models raise their change notices under these member names.
    /// </summary>
    public abstract class GuardianObject : NotifyPropertyBase
    {
        public bool IsModelDirty { get; set; }

        public bool IsDeleted { get; set; }
    }
}
