/*
 * Holds an element type's single optional protection record and raises IsTypeProtectionExists
 * whenever the record is replaced. Create returns a container marked dirty, with a record seeded
 * from the element and a fixed administrator message.
 */
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.GuardianPropertyContract
{
    public class ProtectedTypeExtensibleData : NotifyPropertyBase
    {
        private bool _isDirty;
        private ElementProtectionExtensibleSetting _typeProtectionSetting;

        /// <summary>
        /// Runtime-only and not serialized.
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
        /// Assigning null removes the record and turns IsTypeProtectionExists false.
        /// </summary>
        public ElementProtectionExtensibleSetting TypeProtectionSetting
        {
            get { return _typeProtectionSetting; }
            set
            {
                if (Equals(_typeProtectionSetting, value)) return;

                _typeProtectionSetting = value;
                RaisePropertyChanged(nameof(IsTypeProtectionExists));
                RaisePropertyChanged(nameof(TypeProtectionSetting));
            }
        }
        
        public bool IsTypeProtectionExists => TypeProtectionSetting != null;
        
        /// <summary>
        /// Unlike the element variant, this always creates a record: the fresh container has none,
        /// so the null check always passes, and the dirty flag is always set to true.
        /// </summary>
        public static ProtectedTypeExtensibleData Create(Autodesk.Revit.DB.Element element)
        {
            var protectedTypeExtensibleData = new ProtectedTypeExtensibleData();
            if (!protectedTypeExtensibleData.IsDirty)
                protectedTypeExtensibleData.IsDirty = true;

            if (protectedTypeExtensibleData.TypeProtectionSetting == null)
                protectedTypeExtensibleData.TypeProtectionSetting = ElementProtectionExtensibleSetting.Create(element);

            // The plain and RTF comment fields receive identical text.
            protectedTypeExtensibleData.TypeProtectionSetting.AdminComment = "The type you are attempting to modify is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
            protectedTypeExtensibleData.TypeProtectionSetting.AdminCommentRtf = "The type you are attempting to modify is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";

            return protectedTypeExtensibleData;
        }
    }
}
