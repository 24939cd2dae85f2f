/*
 * Derives a property's usage figures from its dependencies: a read-only flag, and a count of
 * distinct related elements that is set only when every dependency reports a usage count. For an
 * external family that is not a family symbol, it also marks the integrated consumer set of the
 * document-level relation overview as complete. When only some dependencies report a count, the
 * result is 0; when none do, it is null; and when there are no dependencies at all, the count is
 * left as it was.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.GuardianDTOContract;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Models;
using Soap.Models.Enums;
using Soap.Revit.Applications;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using MelreNix.Model;
using Soap.MVVM;

namespace Soap.NewDocLoader.Entity;

public partial class RevitEntity
{
  public partial class PropertyUsageDetails
  {
    public void AggregateChildrenPropertyUsageCount(IPropertyItem propertyItem)
    {
      // Holds one nullable count per dependency, and a dependency that is not an IPropertyItem
      // yields null; the list itself is null when propertyItem or its Dependencies is null.
      var childWithUsageFilteresInformationProvisioned =
        propertyItem?.Dependencies?.Select(static x => (x as IPropertyItem)?.PropertyUsageCount).ToList();
      // A dependency that is not an IPropertyItem, or has no UsageDetails, counts as not read-only.
      // Without dependencies this is false.
      HasReadonlyUsage = propertyItem?.Dependencies?.Any(static x => (x as IPropertyItem)?.UsageDetails?.HasReadonlyUsage == true) ?? false;

      // All is true on an empty list, so an item with an empty dependency list gets a count of 0
      // below.
      if (childWithUsageFilteresInformationProvisioned != null &&
          childWithUsageFilteresInformationProvisioned.All(static x => x.HasValue))
      {
        // Counts related elements, not relations: if child A relates to e1 and e2 and child B
        // relates to e2 and e3, DistinctBy on RelatedElementInfo gives 3; children without
        // UsageDetails or a relevant list are dropped by WhereNN.
        PropertyUsageCount = propertyItem?.Dependencies?
          .Select(static x => (x as IPropertyItem)?.UsageDetails?.UsageRelationResultList_relevant)
          .WhereNN().SelectMany(static x => x)
          .DistinctBy(static x => x.RelatedElementInfo)
          .Count();

        // propertyItem is non-null here because the dependency list was built from it.
        if ( propertyItem.PropertyType == MelreNix.Model.PropertyType.ExternalFamily
              && propertyItem.UPI != null 
              && !propertyItem.UPI.IsFamilySymbol 
             )
        {
          var elementRelationInfoStore = propertyItem?.GPM?
            .DocumentLevelElementRelationStore;

          var document = propertyItem?
            .DocumentEntityManager?
            .DocumentWrapper?
            .GetRevitDocument();

          var elementId = propertyItem.UPI.ElementIdWrapper.ElementId;

          if (elementRelationInfoStore != null 
              && document != null 
              && elementId != null )
          {
            // Looks up the overview by a RelatedElementInfo built from the Revit document and the
            // instance's element id, typed as ExternalFamily.
            var relationOverview = elementRelationInfoStore.GetRelationOverview(RelatedElementInfo.Create(document, 
                                              elementId, 
                                              determineCaption: true, 
                                              propertyType: MelreNix.Model.PropertyType.ExternalFamily ) );

            if (relationOverview != null && relationOverview.ConsumerSet_INTEGRATED.IsSetComplete == false)
            {
                relationOverview.ConsumerSet_INTEGRATED.IsSetComplete = true;
                return;
            }
          }
        }
      }
      else if (childWithUsageFilteresInformationProvisioned != null)
      {
        // Reached when some counts are missing: counts 4 and null give 0, while counts that are
        // all null give null.
        PropertyUsageCount = childWithUsageFilteresInformationProvisioned.Any(static x => x.HasValue) ? 0 : null;
      }
    }
  }
}
