/*
 * Loads and caches the dependency links between cloud properties in a relation store, in both
 * directions: what a property consumes and which properties consume it. Each public method first
 * asks the store for the cached set and calls the shared helper only when that set is missing or
 * not yet marked complete. Fetched properties are deduplicated and wrapped as related-element
 * entries. Each entry gets a default relation detail flagged as passed by rules, and is added to
 * the store. The set is then flagged complete so later calls skip the fetch. A null document is
 * passed to every store and RelatedElementInfo call.
 */
using Autodesk.Revit.DB;
using Soap.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Soap.CloudProperties
{
    public class CloudKBManager
    {
        public static async Task GetConsumedCloudPropertiesSetAsync(CloudProperty consumingCloudProperty, Soap.RevitKnowledgebase.ElementRelationInfoStore elementRelationInfoStore)
        {
            Document document = null;

            RevitKnowledgebase.RelatedElementInfo consumingElementInfo = RevitKnowledgebase.RelatedElementInfo.Create(document, consumingCloudProperty,
                true, default, null, true);
            var consumedSet = elementRelationInfoStore.GetAllUsedValuesByConsumingElement_INTEGRATED(document, consumingElementInfo);

            // A null set counts as incomplete, so the first request for a property fetches from
            // the helper; once flagged complete, later calls return without any remote work.
            if (consumedSet?.IsSetComplete != true)
            {
                // ConfigureAwait(false) lets the store updates after this await run on a
                // thread-pool thread rather than the caller's context; a null property sends a
                // null guid to the helper.
                var consumedCloudProperties = await GetConsumedCloudPropertiesAsync(consumingCloudProperty?.CloudPropertyGuid).ConfigureAwait(false);

                if (consumedCloudProperties != null && consumedCloudProperties.Any())
                {
                    // Duplicates returned by the service are dropped using CloudProperty's
                    // equality, so each consumed property yields one relation.
                    consumedCloudProperties = consumedCloudProperties.Distinct().ToList();

                    List<Tuple<RevitKnowledgebase.RelatedElementInfo, RevitKnowledgebase.RelationDetail>> relationList = new List<Tuple<RevitKnowledgebase.RelatedElementInfo, RevitKnowledgebase.RelationDetail>>();

                    foreach (var consumedProperty in consumedCloudProperties)
                    {
                        RevitKnowledgebase.RelationDetail relationDetail = RevitKnowledgebase.RelationDetail.CreateDefault();
                        relationDetail.IsPassedByRules = true;

                        RevitKnowledgebase.ElementAndRelationDetail consumedProp = RevitKnowledgebase.ElementAndRelationDetail.Create(RevitKnowledgebase.RelatedElementInfo.Create(document,
                            consumedProperty, true, default, null, true), relationDetail);

                        relationList.Add(new Tuple<RevitKnowledgebase.RelatedElementInfo, RevitKnowledgebase.RelationDetail>(consumedProp.RelatedElementInfo, consumedProp.RelationDetail));
                    }

                    // All relations for this consumer go to the store in a single call, with the
                    // consuming element as the source of each link.
                    elementRelationInfoStore.AddRelation_INTEGRATED(document, consumingElementInfo, relationList);
                }

                // Reached even when the service returns nothing, so an empty result is also cached
                // as complete; if the store returned no set, there is nothing to mark.
                if (consumedSet != null)
                    consumedSet.IsSetComplete = true;
            }
        }

        public static async Task GetConsumerCloudPropertiesSetAsync(CloudProperty consumedCloudProperty, Soap.RevitKnowledgebase.ElementRelationInfoStore elementRelationInfoStore)
        {
            Document document = null;

            RevitKnowledgebase.RelatedElementInfo consumedElementInfo = RevitKnowledgebase.RelatedElementInfo.Create(document,
                consumedCloudProperty, true, default, null, true);

            var consumerSet = elementRelationInfoStore.GetAllConsumerForElement_INTEGRATED(document, consumedElementInfo);

            // Same cache check as the consumed direction: only a missing or incomplete consumer
            // set triggers a fetch.
            if (consumerSet?.IsSetComplete != true)
            {
                var consumerProperties = await GetConsumerCloudPropertiesAsync(consumedCloudProperty?.CloudPropertyGuid).ConfigureAwait(false);

                if (consumerProperties != null && consumerProperties.Any())
                {
                    consumerProperties = consumerProperties.Distinct().ToList();

                    foreach (var consumerProperty in consumerProperties)
                    {
                        RevitKnowledgebase.RelationDetail relationDetail = RevitKnowledgebase.RelationDetail.CreateDefault();
                        relationDetail.IsPassedByRules = true;

                        RevitKnowledgebase.RelatedElementInfo consumerElementInfo = RevitKnowledgebase.RelatedElementInfo.Create(document,
                            consumerProperty, true, default, null, true);

                        // Relations are added one at a time here, consumer first and the consumed
                        // element second, matching the direction of the link.
                        elementRelationInfoStore.AddRelation_INTEGRATED(document, consumerElementInfo, consumedElementInfo, relationDetail);
                    }
                }

                // The update event fires even when the service returned nothing, and before the
                // set is flagged complete. It carries the set read from the store before these
                // additions, which may be null.
                elementRelationInfoStore?.RaiseElementConsumerListUpdatedEvent(Mapping.ClientModel.UniversalPropertyInfo.Create(consumedElementInfo?.CloudObject), consumerSet);
                if (consumerSet != null)
                    consumerSet.IsSetComplete = true;
            }
        }

        /// <summary>
        /// Thin wrappers over the shared helper instance; both pass the same fixed second argument.
        /// </summary>
        private static async Task<IEnumerable<CloudProperty>> GetConsumedCloudPropertiesAsync(string cloudPropertyGuid)
        {
            return await Soap.Mapping.MelreNixAppHelper.Instance.GetConsumedCloudPropertiesAsync(cloudPropertyGuid, "-").ConfigureAwait(false);
        }

        private static async Task<IList<CloudProperty>> GetConsumerCloudPropertiesAsync(string cloudPropertyGuid)
        {
            return await Soap.Mapping.MelreNixAppHelper.Instance.GetConsumerCloudPropertiesAsync(cloudPropertyGuid, "-").ConfigureAwait(false);
        }
    }
}
