using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using System.Linq;
using PropertyType = MelreNix.Model.PropertyType;

namespace Soap.RevitKnowledgebase;

/// <summary>
/// The rules the knowledge-base property classes describe: which elements use a property and
/// through what. AllRules reads every rule declared here.
/// </summary>
public partial class RevitKBRuleFactory
{
    public static KBRuleGeneric<ParameterFilterElement, View> ViewFilterUsedInView =
        KBRuleGeneric<ParameterFilterElement, View>.Create("View filter applied to a view", PropertyType.ViewFilter, null,
            (filter, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetAllViewInstances(document),
            KBPropertyViewFilter<ParameterFilterElement, View>.Create());

    public static KBRuleGeneric<ParameterFilterElement, View> ViewFilterUsedInViewTemplate =
        KBRuleGeneric<ParameterFilterElement, View>.Create("View filter applied to a view template", PropertyType.ViewFilter, PropertyType.ViewTemplate,
            (filter, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetAllViewTemplates(document, isMainDocument, documentEntityManager, incomingOnly),
            KBPropertyViewFilter<ParameterFilterElement, View>.Create());

    public static KBRuleGeneric<SharedParameterElement, ParameterFilterElement> SharedParameterUsedInViewFilter =
        KBRuleGeneric<SharedParameterElement, ParameterFilterElement>.Create("Shared parameter used by a view filter rule", PropertyType.SharedParameter, PropertyType.ViewFilter,
            (parameter, document, isMainDocument, documentEntityManager, incomingOnly) => ElementStore.GetAllViewFilters(document, isMainDocument, documentEntityManager, incomingOnly),
            KBPropertyViewFilterSharedParameter<SharedParameterElement, ParameterFilterElement>.Create());

    public static KBRuleGeneric<SharedParameterElement, ViewSchedule> SharedParameterUsedInSchedule =
        KBRuleGeneric<SharedParameterElement, ViewSchedule>.Create("Shared parameter used by a schedule", PropertyType.SharedParameter, null,
            (parameter, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(ViewSchedule)).Cast<ViewSchedule>(),
            KBPropertyViewScheduleSharedParameter<SharedParameterElement, ViewSchedule>.Create());

    public static KBRuleGeneric<Material, Element> MaterialPaintedOnElement =
        KBRuleGeneric<Material, Element>.Create("Material painted on the faces of an element", PropertyType.Material, null,
            (material, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).WhereElementIsNotElementType(),
            KBPropertyPaintedElements<Material, Element>.Create());
}
