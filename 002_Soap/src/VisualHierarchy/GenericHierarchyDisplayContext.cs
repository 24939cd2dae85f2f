/*
 * Holds one display option for a generic visual hierarchy and raises a change notification only
 * when the flag's value actually changes.
 */
using Soap.MVVM;

namespace Soap.VisualHierarchy;

public class GenericHierarchyDisplayContext : NotifyPropertyBase
{
    bool allowEmptyParents;

    public bool AllowEmptyParents
    {
        get => allowEmptyParents;

        set
        {
            if ( allowEmptyParents == value )
                return;

            allowEmptyParents = value;
            RaisePropertyChanged(nameof(AllowEmptyParents));
        }
    }
}
