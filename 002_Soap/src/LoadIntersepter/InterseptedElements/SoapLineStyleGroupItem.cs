using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.Mappings;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Models;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// The line styles of a document: the subcategories of the Lines category, one per caption,
    /// so their mappings are processed as subcategories; the group's own work goes through its
    /// line style behavior.
    /// </summary>
    public class SoapLineStyleGroupItem : SoapInterceptedItemBase<Category>, IConcretePropertyTypeGroupItem
    {
        private ILineStyleGroupItemBehavior _behavior;
        private ILineStyleGroupItemBehavior Behavior => _behavior ??= new LineStyleGroupItemBehavior(this);

        public PropertyHierarchyItem VisualTree { get; set; }

        public SoapLineStyleGroupItem(PropertyExplorerContext context)
        {
            Context = context;
            PropertyType = MelreNix.Model.PropertyType.LineStyle;
            AcquireImageAndName();
        }

        public override bool Append(IPropertyItem entity)
        {
            if (entity?.UPI != null && ReflectionUtils.Is(entity.UPI.Type, typeof(Category))
                && !Dependencies.Any(x => string.Equals(x.Caption, entity.Caption)))
            {
                AddDependency(entity);
                return true;
            }
            return false;
        }

        public override void Append(IEnumerable<IPropertyItem> entities)
        {
            foreach (var entity in entities)
            {
                Append(entity);
            }
        }

        public override void RemoveEntity(IPropertyItem propertyItem)
        {
            Dependencies.Remove(propertyItem);
            (Parent as IPropertyTreeRoot)?.RemoveEmptyDependencies();
            propertyItem.PropagateToParents();
        }

        public IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems() => Enumerable.Empty<IPropertyBaseItem>();

        public override void AcquireImageAndName() => Behavior.AcquireImageAndName();

        public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true) => Behavior.GetFlatListOfElementEntities(lowestLevelElementEntities);

        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult) => Behavior.GetElementIdsForCleanup(processingResult);

        public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems) =>
            Behavior.ApplyMappingFromMapset(entityMappingWorkingSet, ignorePrevMappingContainer, propertyItems);

        public static PropertyItemProcessingDetails ProcessMapping(IEnumerable<IPropertyItem> entitiesToProcess, PropertyProcessingContext processingContext,
            Document document, bool runAll, bool enableUnMappingProcessing)
        {
            return SoapSubcategoriesGroupItem.ProcessMapping(entitiesToProcess, processingContext, document, runAll, enableUnMappingProcessing);
        }

        public static IEnumerable<Category> GetMatchingLineStylesFromDocument(Document document, bool isMainDocument, PropertyIdentifier propertyIdentifier, bool ignoreCase,
            out int numberOfMatchForIgnoreCase)
        {
            numberOfMatchForIgnoreCase = 0;
            if (propertyIdentifier == null)
            {
                return null;
            }

            var comparison = ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.Ordinal;
            var matchingList = ElementStore.GetAllLineStyles(document, isMainDocument).Where(x => string.Equals(x.Name, propertyIdentifier.ItemName, comparison)).ToList();
            numberOfMatchForIgnoreCase = ignoreCase ? matchingList.Count : 0;
            return matchingList;
        }
    }
}
