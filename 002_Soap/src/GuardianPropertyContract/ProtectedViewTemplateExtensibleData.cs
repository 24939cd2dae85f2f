/*
 * Holds a view template's optional protection record in the same shape as the view filter
 * container, raising IsViewTemplateProtectionExists whenever the record is replaced. Create yields
 * a dirty container whose record comes from ElementProtectionExtensibleSetting.Create. That record
 * starts in Monitor mode, stamped with the current UTC time and the licensed user name.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Mapping;

namespace Soap.GuardianPropertyContract
{
    public class ProtectedViewTemplateExtensibleData : NotifyPropertyBase
    {
        private bool _isDirty;
        private ElementProtectionExtensibleSetting _viewTemplateProtectionSetting;

        /// <summary>
        /// Internal, JSON-ignored dirty flag that notifies only on a real change.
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
        /// Setting null drops the record, and IsViewTemplateProtectionExists turns false.
        /// </summary>
        public ElementProtectionExtensibleSetting ViewTemplateProtectionSetting
        {
            get { return _viewTemplateProtectionSetting; }
            set
            {
                if (Equals(_viewTemplateProtectionSetting, value)) return;

                _viewTemplateProtectionSetting = value;
                RaisePropertyChanged(nameof(IsViewTemplateProtectionExists));
                RaisePropertyChanged(nameof(ViewTemplateProtectionSetting));
            }
        }
        
        public bool IsViewTemplateProtectionExists => ViewTemplateProtectionSetting != null;
        
        /// <summary>
        /// A new container starts clean with no record, so Create always sets IsDirty and always
        /// builds the record before writing the message.
        /// </summary>
        public static ProtectedViewTemplateExtensibleData Create(Autodesk.Revit.DB.Element element)
        {
            var protectedViewExtensibleData = new ProtectedViewTemplateExtensibleData();
            if (!protectedViewExtensibleData.IsDirty)
                protectedViewExtensibleData.IsDirty = true;

            if (protectedViewExtensibleData.ViewTemplateProtectionSetting == null)
                protectedViewExtensibleData.ViewTemplateProtectionSetting = ElementProtectionExtensibleSetting.Create(element);

            // The plain and RTF comment fields get the same fixed text.
            protectedViewExtensibleData.ViewTemplateProtectionSetting.AdminComment = "The view template you are attempting to modify is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
            protectedViewExtensibleData.ViewTemplateProtectionSetting.AdminCommentRtf = "The view template you are attempting to modify is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";

            return protectedViewExtensibleData;
        }
    }
}
