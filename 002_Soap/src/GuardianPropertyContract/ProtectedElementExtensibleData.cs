/*
 * Holds an element's two optional protection records, one for family editing and one for
 * mirroring, each an ElementProtectionExtensibleSetting. Replacing either record also raises its
 * matching Exists flag, so bindings track presence without extra calls. Create builds a new
 * container that is already dirty and fills at most one record with a fixed administrator message.
 */
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.GuardianPropertyContract
{
    public class ProtectedElementExtensibleData : NotifyPropertyBase
    {
        private bool _isDirty;
        private ElementProtectionExtensibleSetting _familyProtectionSetting;
        private ElementProtectionExtensibleSetting _mirrorProtectionSetting;

        /// <summary>
        /// Runtime-only change flag, excluded from JSON.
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
        /// Equals guards the notifications. Assigning null clears the record and flips
        /// IsFamilyProtectionExists to false.
        /// </summary>
        public ElementProtectionExtensibleSetting FamilyProtectionSetting
        {
            get { return _familyProtectionSetting; }
            set
            {
                if (Equals(_familyProtectionSetting, value)) return;

                _familyProtectionSetting = value;
                RaisePropertyChanged(nameof(IsFamilyProtectionExists));
                RaisePropertyChanged(nameof(FamilyProtectionSetting));
            }
        }
        
        public ElementProtectionExtensibleSetting MirrorProtectionSetting
        {
            get { return _mirrorProtectionSetting; }
            set
            {
                if (Equals(_mirrorProtectionSetting, value)) return;

                _mirrorProtectionSetting = value;
                RaisePropertyChanged(nameof(IsMirrorProtectionExists));
                RaisePropertyChanged(nameof(MirrorProtectionSetting));
            }
        }
        
        public bool IsFamilyProtectionExists => FamilyProtectionSetting != null;

        public bool IsMirrorProtectionExists => MirrorProtectionSetting != null;
        
        /// <summary>
        /// The flags are checked in order and only one branch runs. With both true, only the
        /// family-editing record is built, so Create(e, true, true) leaves MirrorProtectionSetting
        /// null. With both false, the result holds no record but is still dirty.
        /// </summary>
        public static ProtectedElementExtensibleData Create(Autodesk.Revit.DB.Element element, bool forFamilyEditingProtection, bool forFamilyMirrorProtection)
        {
            var protectedElementExtensibleData = new ProtectedElementExtensibleData();
            // A new instance starts clean, so this always marks it dirty before it is returned.
            if (!protectedElementExtensibleData.IsDirty)
                protectedElementExtensibleData.IsDirty = true;

            if (forFamilyEditingProtection)
            {
                // Always null on a fresh container, so a record seeded from the element in Monitor
                // mode is created here.
                if (protectedElementExtensibleData.FamilyProtectionSetting == null)
                    protectedElementExtensibleData.FamilyProtectionSetting = ElementProtectionExtensibleSetting.Create(element);

                // The same fixed message goes into both the plain and RTF comment fields.
                protectedElementExtensibleData.FamilyProtectionSetting.AdminComment = "The family you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                protectedElementExtensibleData.FamilyProtectionSetting.AdminCommentRtf = "The family you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
            }
            else if (forFamilyMirrorProtection)
            {
                if (protectedElementExtensibleData.MirrorProtectionSetting == null)
                    protectedElementExtensibleData.MirrorProtectionSetting = ElementProtectionExtensibleSetting.Create(element);

                protectedElementExtensibleData.MirrorProtectionSetting.AdminComment = "Mirroring the selected elements can cause issues in the family's function or model accuracy. Contact your project administrator for an altered/mirrored version of the desired family.";
                protectedElementExtensibleData.MirrorProtectionSetting.AdminCommentRtf = "Mirroring the selected elements can cause issues in the family's function or model accuracy. Contact your project administrator for an altered/mirrored version of the desired family.";
            }

            return protectedElementExtensibleData;
        }
    }
}
