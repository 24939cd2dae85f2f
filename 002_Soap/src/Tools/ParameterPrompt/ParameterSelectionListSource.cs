using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.VisualHierarchy;

namespace Soap.Tools.ParameterPrompt
{
    /// <summary>
    /// One tab of the parameter selection dialog: the project/shared parameters, the predefined
    /// built-in parameters, or the families' instance parameters, as a tree under
    /// <see cref="ParameterListRoot"/> with <see cref="VisualRoot"/> built over it.
    /// </summary>
    public class ParameterSelectionListSource
    {
        /// <summary>
        /// Parameters that Revit does not hold under one built-in id but the prompts offer.
        /// </summary>
        public enum PredefinedCustomParameter
        {
            [Description("View Scale")]
            ViewScale = -99990000
        }

        /// <summary>
        /// A built-in parameter the prompts can ask for, with the category and parameter group it
        /// is listed under.
        /// </summary>
        public class PredefinedBuiltinParam
        {
            public BuiltInCategory Category { get; set; }
            public string GroupCaption { get; set; }
            public long ParameterId { get; set; }
            public BuiltInParameter BuiltInParameter => (BuiltInParameter)ParameterId;
            public PredefinedCustomParameter? CustomParameter { get; set; }
            public string FamilyName { get; set; }
            public int? ViewType { get; set; }
            public bool AllowEveryInstance { get; set; } = true;

            internal PredefinedBuiltinParam(BuiltInCategory category, string groupCaption, long parameterId, ViewType? viewType = null)
            {
                Category = category;
                GroupCaption = groupCaption;
                ParameterId = parameterId;
                ViewType = (int?)viewType;
                if (System.Enum.IsDefined(typeof(PredefinedCustomParameter), (int)parameterId))
                {
                    CustomParameter = (PredefinedCustomParameter)(int)parameterId;
                }
            }
        }

        private const string Constraints = "Constraints";
        private const string Construction = "Construction";
        private const string Structural = "Structural";
        private const string Graphics = "Graphics";
        private const string IdentityData = "Identity Data";
        private const string Phasing = "Phasing";
        private const string Extents = "Extents";
        private const string Mechanical = "Mechanical";

        /// <summary>
        /// The built-in parameters that ParameterPromptHelper gives a choice list.
        /// </summary>
        public static readonly List<PredefinedBuiltinParam> PredefinedBuiltinParams = new List<PredefinedBuiltinParam>
        {
            new PredefinedBuiltinParam(BuiltInCategory.OST_Walls, Constraints, -1001107L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Walls, Constraints, -1001103L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Walls, Constraints, -1001122L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Walls, Construction, -1019100L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Walls, Structural, -1001119L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Roofs, Constraints, -1001702L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Roofs, Constraints, -1001708L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Roofs, Construction, -1001710L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Levels, Constraints, -1114000L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Levels, Constraints, -1008620L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Levels, Constraints, -1007200L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Levels, Constraints, -1001952L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Levels, Constraints, -1001351L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Levels, Constraints, -1001350L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Levels, Constraints, -1007235L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Levels, Constraints, -1007201L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Levels, Constraints, -1005153L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Levels, Phasing, -1012100L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Levels, Phasing, -1012101L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Levels, IdentityData, -1002053L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Levels, Graphics, -1152385L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Levels, Construction, -1013440L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Conduit, Constraints, -1114106L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Conduit, Constraints, -1114105L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Conduit, Mechanical, -1140128L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Conduit, Mechanical, -1140333L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Conduit, Mechanical, -1140334L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_StructuralColumns, Constraints, -1150171L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_StructuralFraming, Structural, -1001381L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_StructuralFraming, Constraints, -1152361L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_StructuralFraming, Constraints, -1152362L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_StructuralFraming, Constraints, -1152364L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, Graphics, (long)PredefinedCustomParameter.ViewScale),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, Graphics, -1006614L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, Graphics, -1011002L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, Graphics, -1005163L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, Graphics, -1011003L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, Graphics, -1154613L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, Graphics, -1005172L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, Graphics, -1005161L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, Graphics, -1005050L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, Graphics, -1005168L, Autodesk.Revit.DB.ViewType.FloorPlan),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, IdentityData, -1005176L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, Extents, -1012202L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, Extents, -1007419L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, Phasing, -1012102L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Views, Phasing, -1012103L),
            new PredefinedBuiltinParam(BuiltInCategory.OST_Sheets, IdentityData, -1007421L, Autodesk.Revit.DB.ViewType.DrawingSheet),
        };

        public ParameterSelectionGroupItem ParameterListRoot { get; private set; }
        public GenericHierarchyRoot VisualRoot { get; private set; }

        /// <summary>
        /// Builds the tab for exactly one of the flags: project and shared parameters (root,
        /// group, item), built-in parameters (root, category, group, item) or families (root,
        /// category, family, item; a family's items load when it is expanded).
        /// </summary>
        public static ParameterSelectionListSource GetParameterSource(Document document, bool projectParameters, bool builtInParameters, bool familyParameters)
        {
            var root = new ParameterSelectionGroupItem(null, null) { GroupName = "root" };
            if (document?.IsValidObject == true)
            {
                if (projectParameters)
                {
                    AppendProjectParameters(document, root);
                }
                if (builtInParameters)
                {
                    AppendBuiltinParameters(document, root);
                }
                if (familyParameters)
                {
                    AppendFamilies(document, root);
                }
            }
            return new ParameterSelectionListSource
            {
                ParameterListRoot = root,
                VisualRoot = GenericHierarchyRoot.Create(root, null, null)
            };
        }

        private static ParameterSelectionGroupItem AddGroup(ParameterSelectionItemBase parent, string caption, ParameterPromptSelectionSchema savedSettings)
        {
            var existing = parent.Dependencies.OfType<ParameterSelectionGroupItem>().FirstOrDefault(x => x.GroupName == caption);
            if (existing != null)
            {
                return existing;
            }
            var group = new ParameterSelectionGroupItem(parent, savedSettings) { GroupName = caption };
            parent.Dependencies.Add(group);
            return group;
        }

        private static void AppendProjectParameters(Document document, ParameterSelectionGroupItem root)
        {
            var savedSettings = ParameterPromptExtensibleStorage.GetParameterSelectionSettings(document);
            var bindings = document.ParameterBindings;
            var parameterElements = new FilteredElementCollector(document).OfClass(typeof(ParameterElement)).Cast<ParameterElement>()
                .Where(x => bindings.get_Item(x.GetDefinition()) is InstanceBinding)
                .OrderBy(x => x.Name);
            foreach (var parameterElement in parameterElements)
            {
                var groupTypeId = parameterElement.GetDefinition()?.GetGroupTypeId();
                var group = AddGroup(root, groupTypeId == null ? string.Empty : LabelUtils.GetLabelForGroup(groupTypeId), savedSettings);
                group.Dependencies.Add(parameterElement is SharedParameterElement sharedParameterElement
                    ? ParameterSelectionItem.Create(sharedParameterElement, group, group.Caption, savedSettings)
                    : ParameterSelectionItem.Create(parameterElement, group, group.Caption, savedSettings));
            }
        }

        private static void AppendBuiltinParameters(Document document, ParameterSelectionGroupItem root)
        {
            var savedSettings = ParameterPromptExtensibleStorage.GetParameterSelectionSettings(document);
            foreach (var builtinParam in PredefinedBuiltinParams)
            {
                var category = AddGroup(root, LabelUtils.GetLabelFor(builtinParam.Category), savedSettings);
                var group = AddGroup(category, builtinParam.GroupCaption, savedSettings);
                group.Dependencies.Add(ParameterSelectionItem.Create(group, builtinParam, savedSettings));
            }
        }

        /// <summary>
        /// Loadable families are listed by category, each with one placeholder child until it is
        /// expanded. In a family document its own family comes first, loaded at once.
        /// </summary>
        private static void AppendFamilies(Document document, ParameterSelectionGroupItem root)
        {
            if (document.IsFamilyDocument && document.OwnerFamily != null)
            {
                var ownerSettings = ParameterPromptExtensibleStorage.GetParameterSelectionSettings(document.OwnerFamily);
                var category = AddGroup(root, document.OwnerFamily.FamilyCategory?.Name ?? string.Empty, ownerSettings);
                var ownerNode = new ParameterSelectionGroupItem(category, ownerSettings)
                {
                    GroupName = document.Title,
                    IsFamilyNode = true,
                    IsOwnerFamilyNode = true,
                };
                category.Dependencies.Add(ownerNode);
                LoadFamilyInstanceParameters(document, ownerNode, ownerSettings).ForEach(x => ownerNode.Dependencies.Add(x));
            }
            var families = new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>()
                .Where(x => x.IsEditable && !x.IsInPlace)
                .OrderBy(x => x.Name);
            foreach (var family in families)
            {
                var savedSettings = ParameterPromptExtensibleStorage.GetParameterSelectionSettings(family);
                var category = AddGroup(root, family.FamilyCategory?.Name ?? string.Empty, null);
                var familyNode = new ParameterSelectionGroupItem(category, savedSettings)
                {
                    GroupName = family.Name,
                    IsFamilyNode = true,
                    FamilyId = family.Id,
                    FamilyOwnerDocument = document,
                };
                familyNode.Dependencies.Add(ParameterSelectionItem.CreateDummy(familyNode, familyNode.Caption));
                category.Dependencies.Add(familyNode);
            }
        }

        /// <summary>
        /// The family document's instance parameters, by name, as items under the group.
        /// </summary>
        public static List<ParameterSelectionItem> LoadFamilyInstanceParameters(Document familyDocument, ParameterSelectionGroupItem group, ParameterPromptSelectionSchema savedSettings)
        {
            return familyDocument?.FamilyManager?.GetParameters()
                .Where(x => x.IsInstance)
                .OrderBy(x => x.Definition?.Name)
                .Select(x => ParameterSelectionItem.Create(x, group, group.Caption, savedSettings))
                .ToList() ?? new List<ParameterSelectionItem>();
        }
    }
}
