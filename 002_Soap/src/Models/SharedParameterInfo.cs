using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Utils;

namespace Soap.Models
{
    [Serializable]
    public class SharedParameterInfo
    {
        [JsonProperty(PropertyName = "CategoryCaption")]
        public string CategoryCaption { get; set; }

        [JsonProperty(PropertyName = "CategoryCode")]
        public long CategoryCode { get; set; }

        [JsonProperty(PropertyName = "GroupCaption")]
        public string GroupCaption { get; set; }

        [JsonProperty(PropertyName = "GuidValue")]
        public string GuidValue { get; set; }

        [JsonProperty(PropertyName = "ParameterTypeCaption")]
        public string ParameterTypeCaption { get; set; }

        [JsonProperty(PropertyName = "ParameterTypeForgeTypeId")]
        public string ParameterTypeForgeTypeId { get; set; }

        [JsonProperty(PropertyName = "WorkspaceId")]
        public int? WorkspaceId { get; set; }

        public SharedParameterInfo Clone()
        {
            return (SharedParameterInfo)MemberwiseClone();
        }

        /// <summary>
        /// Two shared parameters are the same when their GUIDs are.
        /// </summary>
        public bool AreEqual(SharedParameterInfo other)
        {
            return other != null && string.Equals(GuidValue, other.GuidValue, StringComparison.OrdinalIgnoreCase);
        }
    
        public static SharedParameterInfo Create(SharedParameterElement sharedParameterElement)
        {
            if (sharedParameterElement == null)
                return null;
            var info = Create(sharedParameterElement.GetDefinition());
            info.GuidValue = sharedParameterElement.GuidValue.ToString();
            return info;
        }

        public static SharedParameterInfo Create(Definition definition)
        {
            return Create(null, null, definition, null);
        }

        /// <summary>
        /// The info of a definition: its guid (guidValue when given, else an external definition's),
        /// data type and group (its own, else the group of groupList that holds it).
        /// </summary>
        public static SharedParameterInfo Create(int? workspaceId, string guidValue, Definition definition, List<DefinitionGroup> groupList)
        {
            if (definition == null)
                return null;
            var externalDefinition = definition as ExternalDefinition;
            return new SharedParameterInfo
            {
                WorkspaceId = workspaceId,
                GuidValue = guidValue ?? externalDefinition?.GUID.ToString(),
                ParameterTypeForgeTypeId = ForgeTypeUtils.GetForgeTypeIdForDefinition(definition)?.TypeId,
                GroupCaption = externalDefinition?.OwnerGroup?.Name
                               ?? groupList?.FirstOrDefault(g => g.Definitions.Any(d => string.Equals(d.Name, definition.Name)))?.Name
            };
        }

        public static SharedParameterInfo Create(GuardianParameterDefinition guardianParameterDefinition)
        {
            if (guardianParameterDefinition == null)
                return null;
            return new SharedParameterInfo
            {
                GuidValue = guardianParameterDefinition.GuardianParameterGuid,
                ParameterTypeForgeTypeId = guardianParameterDefinition.DataType,
                GroupCaption = guardianParameterDefinition.DefinitionGroup
            };
        }

        /// <summary>Options to create this shared parameter, under name, in a shared parameter file.</summary>
        public ExternalDefinitionCreationOptions AsExternalDefinitionCreationOptions(string name)
        {
            var options = new ExternalDefinitionCreationOptions(name, string.IsNullOrEmpty(ParameterTypeForgeTypeId) ? null : new ForgeTypeId(ParameterTypeForgeTypeId));
            if (Guid.TryParse(GuidValue, out var guid))
                options.GUID = guid;
            return options;
        }
}
}
