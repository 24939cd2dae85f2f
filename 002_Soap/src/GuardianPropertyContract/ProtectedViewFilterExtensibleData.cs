/*
 * Holds a view filter's optional protection record and raises IsViewFilterProtectionExists
 * whenever the record is replaced. Create returns a container that is already dirty and carries a
 * record seeded from the element. That record starts in Monitor mode with the notify and comment
 * flags off, plus a fixed administrator message.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Mapping;

namespace Soap.GuardianPropertyContract
{
    public class ProtectedViewFilterExtensibleData : NotifyPropertyBase
    {
        private bool _isDirty;
        private ElementProtectionExtensibleSetting _viewFilterProtectionSetting;

        /// <summary>
        /// Internal and excluded from JSON, so this flag exists only in memory.
        /// </summary>
        [JsonIgnore]
        internal bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty == value)
                    return;

                _isDirty = value;
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        /// <summary>
        /// Equals guards the setter; null clears the record and the Exists flag follows.
        /// </summary>
        public ElementProtectionExtensibleSetting ViewFilterProtectionSetting
        {
            get { return _viewFilterProtectionSetting; }
            set
            {
                if (Equals(_viewFilterProtectionSetting, value)) return;

                _viewFilterProtectionSetting = value;
                RaisePropertyChanged(nameof(IsViewFilterProtectionExists));
                RaisePropertyChanged(nameof(ViewFilterProtectionSetting));
            }
        }
        
        public bool IsViewFilterProtectionExists => ViewFilterProtectionSetting != null;
        
        /// <summary>
        /// The fresh instance never has a record, so both guards pass and every call yields a dirty
        /// container with exactly one record.
        /// </summary>
        public static ProtectedViewFilterExtensibleData Create(Autodesk.Revit.DB.Element element)
        {
            var protectedViewExtensibleData = new ProtectedViewFilterExtensibleData();
            if (!protectedViewExtensibleData.IsDirty)
                protectedViewExtensibleData.IsDirty = true;

            if (protectedViewExtensibleData.ViewFilterProtectionSetting == null)
                protectedViewExtensibleData.ViewFilterProtectionSetting = ElementProtectionExtensibleSetting.Create(element);

            // The message is copied verbatim into both the plain and RTF fields.
            protectedViewExtensibleData.ViewFilterProtectionSetting.AdminComment = "The view filter you are attempting to modify is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
            protectedViewExtensibleData.ViewFilterProtectionSetting.AdminCommentRtf = "The view filter you are attempting to modify is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";

            return protectedViewExtensibleData;
        }
    }
}
