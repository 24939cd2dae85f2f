/*
 * Lists the category of a CAD link type together with all of its subcategories, so a caller can
 * test whether a given category id belongs to that link. GetValues yields the main category first
 * and then each subcategory, and DoesMatchValues searches that sequence. Replacement is not
 * supported and always reports false.
 */
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    public class KBPropertyCategoriesOfCADLinkType<ConsumedType, ConsumerType>
        : IKBPropertyGeneric<ConsumerType>
        where ConsumerType : Autodesk.Revit.DB.CADLinkType
    {
        public enum KBPropertyCategoriesOfCADLinkTypeProperty
        {
            CategoryAndSubcategory
        }

        public KBPropertyCategoriesOfCADLinkType()
        {
        }

        /// <summary>
        /// Set only through Create. GetValues yields the same ids whatever its value.
        /// </summary>
        private KBPropertyCategoriesOfCADLinkTypeProperty TargetProperty { get; set; }

        public static KBPropertyCategoriesOfCADLinkType<ConsumedType, ConsumerType> Create(KBPropertyCategoriesOfCADLinkTypeProperty targetProperty)
        {
            return new KBPropertyCategoriesOfCADLinkType<ConsumedType, ConsumerType> {
                TargetProperty = targetProperty
            };
        }

        public IEnumerable<Autodesk.Revit.DB.ElementId> GetValues(Autodesk.Revit.DB.Document document, ConsumerType targetElement, 
            bool isForMainDocument, DocumentEntityManagerBase? documentEntityManager, bool incomingOnly)
        {
            var fi = targetElement;
            // A null link type, or one without a category, yields an empty sequence.
            if (fi != null)
            {
                var mainCategory = fi.Category;
                if (mainCategory != null)
                {
                    yield return mainCategory?.Id;
                    // Only direct subcategories of the main category are listed, in the order the
                    // collection enumerates them.
                    foreach (Autodesk.Revit.DB.Category item in mainCategory.SubCategories)
                    {
                        yield return item.Id;
                    }
                }
            }
        }

        public bool DoesMatchValues(Autodesk.Revit.DB.Document document, ConsumerType targetElement, Autodesk.Revit.DB.ElementId IdToMatch, 
            bool isForMainDocument, DocumentEntityManagerBase? documentEntityManager, bool incomingOnly)
        {
            return GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly)
                .Any(x => x == IdToMatch);
        }

        public bool ReplaceMatching(Autodesk.Revit.DB.Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            return false;
        }
    }
}
