/*
 * Extends Label with a ParentLabelCategory reference, using the same pattern: object.Equals skips
 * unchanged values, and otherwise SendPropertyChanged notifies.
 */
namespace Soap.Models
{
    public class MoreLabel : Label
    {
        #region Private fields
        private LabelCategory _parentLabelCategory;
        #endregion

        public LabelCategory ParentLabelCategory
        {
            get { return _parentLabelCategory; }
            set 
            { 
                if(Equals(_parentLabelCategory, value))
                    return;
                _parentLabelCategory = value;
                SendPropertyChanged(nameof(ParentLabelCategory));
            }
        }
    }
}
