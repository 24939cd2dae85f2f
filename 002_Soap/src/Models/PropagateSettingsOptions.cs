/*
 * Holds twenty-three nullable flags, serialized by Newtonsoft.Json under keys equal to the
 * property names. Because each is bool?, a flag has three states: true, false, and null when the
 * caller or incoming JSON leaves it unset; nothing here maps null to a default, so code reading
 * these must decide how to treat it. The constructor takes one optional argument per flag, in
 * declaration order, and copies each across unchanged.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    public class PropagateSettingsOptions
    {
        /// <summary>
        /// The flags are independent: setting one never changes another, and nothing enforces that
        /// related pairs such as the two SuppressPromptOnRename flags agree.
        /// </summary>
        [JsonProperty(PropertyName = "PropagateParameterPrompts")]
        public bool? PropagateParameterPrompts { get; set; }
        [JsonProperty(PropertyName = "PropagateViewportSelectionTool")]
        public bool? PropagateViewportSelectionTool { get; set; }
        [JsonProperty(PropertyName = "PropagateRememberOnRenameFamily")]
        public bool? PropagateRememberOnRenameFamily { get; set; }
        [JsonProperty(PropertyName = "PropagateAutoMergeIncomingDupFamilies")]
        public bool? PropagateAutoMergeIncomingDupFamilies { get; set; }
        [JsonProperty(PropertyName = "PropagatePromptForUserDuplicates")]
        public bool? PropagatePromptForUserDuplicates { get; set; }
        /// <summary>
        /// Key casing follows the property exactly, so this key has a capital S in WorkSet while
        /// PropagateSetActiveWorkset and PropagateWorksetManagerTool use Workset; a client matching
        /// keys case-sensitively must copy each string as written.
        /// </summary>
        [JsonProperty(PropertyName = "PropagateRunWorkSetAutomatically")]
        public bool? PropagateRunWorkSetAutomatically { get; set; }
        [JsonProperty(PropertyName = "PropagateSetActiveWorkset")]
        public bool? PropagateSetActiveWorkset { get; set; }
        [JsonProperty(PropertyName = "PropagateWorksetManagerTool")]
        public bool? PropagateWorksetManagerTool { get; set; }
        [JsonProperty(PropertyName = "PropagateSuppressPromptOnRenameLevel")]
        public bool? PropagateSuppressPromptOnRenameLevel { get; set; }
        [JsonProperty(PropertyName = "PropagateSuppressPromptOnRenameView")]
        public bool? PropagateSuppressPromptOnRenameView { get; set; }
        [JsonProperty(PropertyName = "PropagateMirrorProtection")]
        public bool? PropagateMirrorProtection { get; set; }
        [JsonProperty(PropertyName = "PropagateEditFamilyProtection")]
        public bool? PropagateEditFamilyProtection { get; set; }
        [JsonProperty(PropertyName = "PropagateFamilyTypeProtection")]
        public bool? PropagateFamilyTypeProtection { get; set; }
        [JsonProperty(PropertyName = "PropagateViewTemplateProtection")]
        public bool? PropagateViewTemplateProtection { get; set; }
        [JsonProperty(PropertyName = "PropagateViewFilterProtection")]
        public bool? PropagateViewFilterProtection { get; set; }
        [JsonProperty(PropertyName = "PropagateCopyProtection")]
        public bool? PropagateCopyProtection { get; set; }
        [JsonProperty(PropertyName = "PropagateDeleteProtection")]
        public bool? PropagateDeleteProtection { get; set; }
        [JsonProperty(PropertyName = "PropagateWarningTracking")]
        public bool? PropagateWarningTracking { get; set; }
        [JsonProperty(PropertyName = "PropagatePinProtection")]
        public bool? PropagatePinProtection { get; set; }
        [JsonProperty(PropertyName = "PropagateGroupProtection")]
        public bool? PropagateGroupProtection { get; set; }
        [JsonProperty(PropertyName = "PropagateHideElementsInView")]
        public bool? PropagateHideElementsInView { get; set; }
        [JsonProperty(PropertyName = "PropagateFamilyLibraryProtection")]
        public bool? PropagateFamilyLibraryProtection { get; set; }
        [JsonProperty(PropertyName = "PropagateSyncManagement")]
        public bool? PropagateSyncManagement { get; set; }

        /// <summary>
        /// Newtonsoft.Json builds instances through this constructor and then sets only the keys
        /// present in the JSON, so any flag absent from the payload remains null.
        /// </summary>
        public PropagateSettingsOptions() { }
        /// <summary>
        /// Named arguments set a subset: new PropagateSettingsOptions(propagateCopyProtection:
        /// true, propagateDeleteProtection: false) gives CopyProtection true, DeleteProtection
        /// false and the other twenty-one null. Positional calls rely on parameter order matching
        /// property order; since every parameter has the same type, reordering either list would
        /// compile and silently shift values.
        /// </summary>
        public PropagateSettingsOptions(bool? propagateParameterPrompts = null, bool? propagateViewportSelectionTool = null, bool? propagateRememberOnRenameFamily = null,
            bool? propagateAutoMergeIncomingDupFamilies = null, bool? propagatePromptForUserDuplicates = null, bool? propagateRunWorkSetAutomatically = null, bool? propagateSetActiveWorkset = null,
            bool? propagateWorksetManagerTool = null, bool? propagateSuppressPromptOnRenameLevel = null, bool? propagateSuppressPromptOnRenameView = null, bool? propagateMirrorProtection = null,
            bool? propagateEditFamilyProtection = null, bool? propagateFamilyTypeProtection = null, bool? propagateViewTemplateProtection = null, bool? propagateViewFilterProtection = null,
            bool? propagateCopyProtection = null, bool? propagateDeleteProtection = null, bool? propagateWarningTracking = null, bool? propagatePinProtection = null, bool? propagateGroupProtection = null,
            bool? propagateHideElementsInView = null, bool? propagateFamilyLibraryProtection = null, bool? propagateSyncManagement = null)
        {
            // No assignment reads another property, so the order of these lines has no effect on
            // the result.
            PropagateParameterPrompts = propagateParameterPrompts;
            PropagateViewportSelectionTool = propagateViewportSelectionTool;
            PropagateRememberOnRenameFamily = propagateRememberOnRenameFamily;
            PropagateAutoMergeIncomingDupFamilies = propagateAutoMergeIncomingDupFamilies;
            PropagatePromptForUserDuplicates = propagatePromptForUserDuplicates;
            PropagateRunWorkSetAutomatically = propagateRunWorkSetAutomatically;
            PropagateSetActiveWorkset = propagateSetActiveWorkset;
            PropagateWorksetManagerTool = propagateWorksetManagerTool;
            PropagateSuppressPromptOnRenameLevel = propagateSuppressPromptOnRenameLevel;
            PropagateSuppressPromptOnRenameView = propagateSuppressPromptOnRenameView;
            PropagateMirrorProtection = propagateMirrorProtection;
            PropagateEditFamilyProtection = propagateEditFamilyProtection;
            PropagateFamilyTypeProtection = propagateFamilyTypeProtection;
            PropagateViewTemplateProtection = propagateViewTemplateProtection;
            PropagateViewFilterProtection = propagateViewFilterProtection;
            PropagateCopyProtection = propagateCopyProtection;
            PropagateDeleteProtection = propagateDeleteProtection;
            PropagateWarningTracking = propagateWarningTracking;
            PropagatePinProtection = propagatePinProtection;
            PropagateGroupProtection = propagateGroupProtection;
            PropagateHideElementsInView = propagateHideElementsInView;
            PropagateFamilyLibraryProtection = propagateFamilyLibraryProtection;
            PropagateSyncManagement = propagateSyncManagement;
        }
    }
}
