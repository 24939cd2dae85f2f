using System;
using System.Linq;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.Mapping;

namespace Soap.Tools.ParameterPrompt
{
    /// <summary>
    /// One parameter chosen for prompting, as saved in the parameter prompt selection schema.
    /// A setting names its parameter by kind, id, name, shared guid and family; a new instance
    /// that carries that parameter is prompted for its value.
    /// </summary>
    public class ParameterSelectionSettings
    {
        public long ParameterId { get; set; }
        public string ParameterName { get; set; }
        public string ParameterGuid { get; set; }
        /// <summary>
        /// The ParameterKind value as a number, the form saved in the schema.
        /// </summary>
        public int ParameterKind { get; set; }
        public string ParameterGroupCaption { get; set; }
        public string FamilyName { get; set; }
        /// <summary>
        /// Set for built-in view parameters: the ViewType value a view must have to be prompted.
        /// </summary>
        public int? ViewType { get; set; }
        public bool AllowEveryInstance { get; set; } = true;
        public bool PromptOnEachInstance { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }

        /// <summary>
        /// The data type of the parameter, taken from the first instance found carrying it.
        /// </summary>
        [JsonIgnore]
        public ForgeTypeId ParameterType { get; set; }

        public static ParameterSelectionSettings Create(long parameterId, string parameterName, string parameterGuid, ParameterKind parameterKind, string parameterGroupCaption, string familyName, int? viewType, bool allowEveryInstance)
        {
            var settings = new ParameterSelectionSettings
            {
                ParameterId = parameterId,
                ParameterName = parameterName,
                ParameterGuid = parameterGuid,
                ParameterKind = (int)parameterKind,
                ParameterGroupCaption = parameterGroupCaption,
                FamilyName = familyName,
                ViewType = viewType,
                AllowEveryInstance = allowEveryInstance
            };
            settings.UpdateModifiedInfo();
            return settings;
        }

        /// <summary>
        /// Takes over the choices and modified info of another setting of the same parameter.
        /// </summary>
        public void AcquireData(ParameterSelectionSettings other)
        {
            if (other == null) return;
            ParameterName = other.ParameterName;
            ParameterGroupCaption = other.ParameterGroupCaption;
            ViewType = other.ViewType;
            AllowEveryInstance = other.AllowEveryInstance;
            PromptOnEachInstance = other.PromptOnEachInstance;
            ModifiedBy = other.ModifiedBy;
            ModifiedDate = other.ModifiedDate;
        }

        public void UpdateModifiedInfo()
        {
            ModifiedBy = MelreNixAppHelper.Instance.Username;
            ModifiedDate = DateTime.UtcNow;
        }

        /// <summary>
        /// A null name or guid is not compared, so a project parameter is matched by its id alone.
        /// </summary>
        public bool AreEqual(int parameterKind, long parameterId, string parameterName, string parameterGuid, string familyName)
        {
            if (ParameterKind != parameterKind || !string.Equals(FamilyName, familyName))
            {
                return false;
            }
            switch ((ParameterKind)parameterKind)
            {
                case Soap.Tools.ParameterPrompt.ParameterKind.SharedParameter:
                    return string.Equals(ParameterGuid, parameterGuid, StringComparison.OrdinalIgnoreCase);
                case Soap.Tools.ParameterPrompt.ParameterKind.FamilyParameter:
                    return string.Equals(ParameterName, parameterName);
                default:
                    return ParameterId == parameterId
                        && (parameterName == null || ParameterName == null || string.Equals(ParameterName, parameterName));
            }
        }

        public bool AreEqual(ParameterSelectionSettings other)
        {
            return other != null && AreEqual(other.ParameterKind, other.ParameterId, other.ParameterName, other.ParameterGuid, other.FamilyName);
        }

        /// <summary>
        /// The instance parameter of the element this setting names, or null when it has none.
        /// </summary>
        public Parameter GetParameter(Document document, Element element)
        {
            if (element == null || element.IsValidObject != true)
            {
                return null;
            }
            switch ((ParameterKind)ParameterKind)
            {
                case Soap.Tools.ParameterPrompt.ParameterKind.BuiltInParameter:
                    return element.get_Parameter((BuiltInParameter)ParameterId);
                case Soap.Tools.ParameterPrompt.ParameterKind.SharedParameter:
                    return Guid.TryParse(ParameterGuid, out Guid guid) ? element.get_Parameter(guid) : null;
                case Soap.Tools.ParameterPrompt.ParameterKind.ProjectParameter:
                    return element.Parameters.Cast<Parameter>().FirstOrDefault(x => x.Id.GetIdValue() == ParameterId);
                case Soap.Tools.ParameterPrompt.ParameterKind.FamilyParameter:
                    return element.LookupParameter(ParameterName);
                default:
                    return null;
            }
        }

        /// <summary>
        /// True when the element is an instance this setting prompts for: it carries the
        /// parameter, editable unless readOnlyAllowed, belongs to the setting's family and, for a
        /// view parameter, is a view of the setting's view type.
        /// </summary>
        public bool IsUsedInInstance(Element element, bool readOnlyAllowed)
        {
            if (element == null || element.IsValidObject != true || element is ElementType)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(FamilyName)
                && !string.Equals((element as FamilyInstance)?.Symbol?.FamilyName, FamilyName))
            {
                return false;
            }
            if (ViewType.HasValue && (element as View)?.ViewType != (ViewType)ViewType.Value)
            {
                return false;
            }
            Parameter parameter = GetParameter(element.Document, element);
            return parameter != null && (readOnlyAllowed || !parameter.IsReadOnly);
        }
    }
}
