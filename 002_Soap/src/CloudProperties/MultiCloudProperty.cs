/*
 * Holds one element's map from workspace GUID to cloud property GUID, stored as JSON.
 */
using System.Collections.Generic;

namespace Soap.CloudProperties
{
    public class MultiCloudProperty
    {
        public Dictionary<string, string> WorkspaceCloudPropertyList
        {
            get; set;
        }

    }
}
