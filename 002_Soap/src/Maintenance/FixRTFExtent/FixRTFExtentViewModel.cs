/*
 * View model that adds no members beyond those inherited from ViewModelBase.
 */
using Soap.MVVM;

namespace Soap.Maintenance.FixRTFExtent
{
    public class FixRTFExtentViewModel : ViewModelBase
    {
        public FixRTFExtentViewModel()
        {
        }
    }
}
