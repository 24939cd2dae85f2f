/*
 * Loads cloud properties on demand rather than up front: the constructor hands the given list to
 * the base with null as the second argument, and Init does nothing. Lookups by guid or by name
 * first check the base document's cache, then ask CloudPropertyHelper, add every returned property
 * to the document through AddProperty, and return the first one. The public synchronous methods
 * block on these async fetches, so later lookups for the same item are answered from the cache.
 */
using Soap.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Soap.CloudProperties.Models
{
    public class CloudDocumentLazyLoad : CloudDocument
    {
        public CloudDocumentLazyLoad(List<CloudProperty> cloudProperties) : base(cloudProperties, null)
        {
        }

        public override void Init()
        {
            // For lazy-load, we don't initialize all tag types; only keep the base structure/filters.
            // Heavy data will be fetched on-demand via GetMatchingElementFromDocument_ensure/GetCloudPropertyById_ensure.
        }

        public CloudProperty GetCloudPropertyById_ensure(string cloudPropertyGuid)
        {
            return EnsureProperty(cloudPropertyGuid);
        }

        public override CloudProperty GetMatchingElementFromDocument_ensure(string itemName, bool ignoreCase, int propertyType)
        {
            return EnsurePropertyByName(itemName, propertyType, ignoreCase);
        }

        private CloudProperty? EnsurePropertyByName(string itemName, int propertyType, bool ignoreCase)
        {
            // Blocks the calling thread until the fetch completes; ConfigureAwait(false) lets the
            // continuation run without returning to the caller's synchronization context.
            return EnsurePropertyByNameAsync(itemName, propertyType, ignoreCase).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        private CloudProperty? EnsureProperty(string cloudPropertyGuid)
        {
            return EnsurePropertyAsync(cloudPropertyGuid).ConfigureAwait(false).GetAwaiter().GetResult();
        }


        private async Task<CloudProperty?> EnsurePropertyByNameAsync(string itemName, int propertyType, bool ignoreCase)
        {
            // A cache hit returns at once and skips the remote call.
            var existing = GetCloudPropertyByName(itemName, ignoreCase); // from base
            if (existing != null) return existing;

            // Only one name is requested, but every returned match is cached, so a second lookup
            // under any of those names is answered locally.
            var listResult = await CloudPropertyHelper.GetCloudPropertiesByNameAsync(new List<string> { itemName }, propertyType, ignoreCase).ConfigureAwait(false);
            foreach (var prop in listResult)
            {
                AddProperty(prop);
            }
            // Returns the first fetched entry, or null when nothing matched.
            return listResult?.FirstOrDefault();
        }

        private async Task<CloudProperty?> EnsurePropertyAsync(string cloudPropertyGuid)
        {
            // locally cached?
            var existing = GetCloudPropertyByGuid(cloudPropertyGuid);
            if (existing != null) return existing;

            // The request holds a single guid, and the result may still hold several properties.
            var listResult = await CloudPropertyHelper.GetCloudPropertiesByGuidAsync(new List<string> { cloudPropertyGuid }).ConfigureAwait(false);


            // A null or empty result leaves the cache unchanged, and the method then returns null.
            if (listResult != null && listResult.Any())
            {
                foreach (var prop in listResult)
                {
                    AddProperty(prop);
                }
            }
            return listResult?.FirstOrDefault();
        }
        /// <summary>
        /// Goes through the same cache check and fetch path as GetCloudPropertyById_ensure.
        /// </summary>
        public CloudProperty? GetCloudPropertyByGuid_ensure(string cloudPropertyGuid)
        {
            // Make it consistent with GetCloudPropertyById_ensure
            return GetCloudPropertyById_ensure(cloudPropertyGuid);
        }
        /// <summary>
        /// Only drops entries already loaded locally and requests nothing remotely.
        /// </summary>
        public override void RemoveProperties(List<string> cloudPropertyGuids)
        {
            // keep it simple: remove from cache maps if present
            base.RemoveProperties(cloudPropertyGuids);
        }
    }
}
