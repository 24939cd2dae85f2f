using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Soap.NestedCondition.Evaluation
{
    /// <summary>
    /// What a rule's conditions are tested against: the document, the element the command acts
    /// on, and what the feature adds (the file path, the family being loaded, the view template,
    /// the view filter, the elements a delete takes along). The value providers of a
    /// FeatureConditionSet read from it; each PrepareFor_ method fills what its feature knows.
    /// </summary>
    public partial class ConditionEvaluationContext
    {
        public Document Document { get; set; }

        public Element SelectedElement { get; set; }

        /// <summary>
        /// Path of the model file or of the family file being loaded.
        /// </summary>
        public string ProjectPath { get; set; }

        public Family Family { get; set; }

        public long? CategoryId { get; set; }

        public string FamilyVersion { get; set; }

        public View ViewTemplate { get; set; }

        public ParameterFilterElement ViewFilter { get; set; }

        /// <summary>
        /// Elements deleted along with the selected one; read only when CheckDeleteOtherElements
        /// is set.
        /// </summary>
        public List<ElementId> DeletedElements { get; set; }

        public bool CheckDeleteOtherElements { get; set; }

        private static ConditionEvaluationContext ForElement(Element element, Document document)
        {
            return new ConditionEvaluationContext { SelectedElement = element, Document = document, ProjectPath = document?.PathName };
        }

        public static ConditionEvaluationContext PrepareFor_FileRegistrationEvaluation(string projectPath, Document document)
        {
            return new ConditionEvaluationContext { ProjectPath = projectPath, Document = document };
        }

        public static ConditionEvaluationContext PrepareFor_FamilyLibraryProtectionEvaluation(string path, Family family, Document document, long? categoryId, string familyVersion)
        {
            return new ConditionEvaluationContext
            {
                ProjectPath = path,
                Family = family,
                SelectedElement = family,
                Document = document,
                CategoryId = categoryId,
                FamilyVersion = familyVersion
            };
        }

        public static ConditionEvaluationContext PrepareFor_ProtectedFamiliesProtectionEvaluation(Family family, Document document)
        {
            var context = ForElement(family, document);
            context.Family = family;
            return context;
        }

        public static ConditionEvaluationContext PrepareFor_MirrorFamilyProtectionEvaluation(Element element, Document document) => ForElement(element, document);

        public static ConditionEvaluationContext PrepareFor_CopyEvaluation(Element element, Document document) => ForElement(element, document);

        public static ConditionEvaluationContext PrepareFor_HideElementsInViewEvaluation(Element element, Document document) => ForElement(element, document);

        public static ConditionEvaluationContext PrepareFor_GroupEvaluation(Element element, Document document) => ForElement(element, document);

        public static ConditionEvaluationContext PrepareFor_DeleteProtectionEvaluation(Element element, Document document) => ForElement(element, document);

        public static ConditionEvaluationContext PrepareFor_FamilyTypeProtectionEvaluation(ElementType elementType, Document document) => ForElement(elementType, document);

        public static ConditionEvaluationContext PrepareFor_ViewTemplateProtectionEvaluation(View viewTemplate, Document document)
        {
            var context = ForElement(viewTemplate, document);
            context.ViewTemplate = viewTemplate;
            return context;
        }
    }
}
