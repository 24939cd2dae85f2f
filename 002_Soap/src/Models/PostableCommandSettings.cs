/*
 * Holds the intervention settings for one Revit command or special protection and exposes them as
 * bindable properties that raise change notifications. Mode is the stored value, and ModeType and
 * the mode captions are derived from it on every read, so the Mode setter also announces each of
 * those dependents. The three Create factories build an instance from a PostableCommand, a command
 * id string or master command info, then attach a completion validator and an additional data
 * provider. The special-protection factories build an instance from protection settings and pass
 * it to CommandMonitor.Instance.CaptureBeforeData before returning it. IsPartialProtection looks
 * CommandCode up in a static table that is filled on first use.
 */
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Revit.Applications;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime;

namespace Soap.Models
{
    /// <summary>
    /// Data-annotation attributes for these properties come from PostableCommandSettingsMetadata
    /// through MetadataType; they are not declared on the properties here.
    /// </summary>
    [Serializable]
    [System.ComponentModel.DataAnnotations.MetadataType(typeof(PostableCommandSettingsMetadata))]
    public class PostableCommandSettings : NotifyPropertyBase
    {
        #region -> Parameters

        /// <summary>
        /// Cache of the last ModeType. The getter overwrites it from Mode on every read, so the
        /// field only matters for the setter's equality check.
        /// </summary>
        private Mapping.InterventionModeType _modeType;
        /// <summary>
        /// Backing field for SettingsType. IsRuleBasedSettingsWithModeFrequency reads this field
        /// directly.
        /// </summary>
        private Mapping.UserInteractionSettingsType settingsType;
        private string ruleName;
        private string ruleGuid;
        private bool isCommandRegisteredForCustomInteraction = false;
        /// <summary>
        /// Both hooks are excluded from binary and Json serialization, so a deserialized instance
        /// has them null until a factory or a caller assigns them.
        /// </summary>
        [NonSerialized, JsonIgnore]
        internal CommandCompletionValidator CompletionValidator;
        [NonSerialized, JsonIgnore]
        internal CommandAdditionalDataProvider AdditionalDataProvider;
        private bool allowTemporarily = false;
        private bool isDeleted;
        /// <summary>
        /// Shared by every instance: it maps a command code to the flag that IsPartialProtection
        /// returns. It stays null until the first IsThisCommandPartiallyProtected call fills it.
        /// </summary>
        private static Dictionary<string, bool> commandsWithProtectionInfo;
        private string commandName;
        /// <summary>
        /// Stored intervention mode as an int. ModeType is this value cast to
        /// Mapping.InterventionModeType, and it is null after the parameterless constructor.
        /// </summary>
        private int? mode;
        private bool? sendEmail;
        private bool? reqComment;
        private string message;
        private string messageRtf;
        private RTFReference rtfReference;
        private int? postableCommandEnumValue;
        private string commandCode;
        private string commandInterventionMessage;
        private string dontShowAfter;
        private CommandOverride commandOverride;
        #endregion

        #region -> Constructors

        /// <summary>
        /// The factories use this constructor with object initializers. Every field keeps its
        /// default, so Mode is null and ModeType cannot be read until Mode is assigned.
        /// </summary>
        public PostableCommandSettings()
        {
        }

        /// <summary>
        /// Assigns through the property setters, so a notification fires for each argument that
        /// differs from the field's default. ModeType is not assigned because it follows from Mode.
        /// </summary>
        public PostableCommandSettings(string commandName = null, int? mode = default, bool? sendEmail = default, bool? reqComment = default, string message = null, string messageRtf = null, RTFReference rTFReference = null, int? postableCommandEnumValue = default, string commandCode = null, string commandInterventionMessage = null, string dontShowAfter = null, CommandOverride commandOverride = null)
        {
            CommandName = commandName;
            Mode = mode;
            SendEmail = sendEmail;
            ReqComment = reqComment;
            Message = message;
            MessageRtf = messageRtf;
            RTFReference = rTFReference;
            PostableCommandEnumValue = postableCommandEnumValue;
            CommandCode = commandCode;
            CommandInterventionMessage = commandInterventionMessage;
            DontShowAfter = dontShowAfter;
            CommandOverride = commandOverride;
        }

        #endregion

        #region -> Properties

        public Mapping.InterventionModeType ModeType
        {
            // Recomputes from Mode on every read. Mode must have a value, because reading Value on
            // an empty int? throws InvalidOperationException.
            get
            {
                _modeType = (Mapping.InterventionModeType)Mode!.Value;
                return _modeType;
            }
            // Setting ModeType alone does not change what the getter returns, because the getter
            // reads Mode. The factories therefore assign Mode right after ModeType.
            set
            {
                // Compared against the cached field, which holds the result of the last read or
                // write and not necessarily the current Mode.
                if (_modeType == value)
                    return;

                _modeType = value;
                // Every caption and flag derived from the mode is announced here, so bound views
                // refresh together.
                OnPropertyChanged(nameof(ModeCaption));
                OnPropertyChanged(nameof(ModeCaptionLocale));
                OnPropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                OnPropertyChanged(nameof(IsNotMonitorModeType));
                OnPropertyChanged(nameof(ModeType));
                RefreshProperty(nameof(ModeType));
                RefreshProperty(nameof(IsNotMonitorModeType));
            }
        }

        [JsonIgnore]
        public string ModeCaption
        {
            // Gives only the enum name when there is no override or the mode is Monitor; otherwise
            // it appends the snooze caption. For example, Guide with an override whose
            // SnoozeSettingCaption is "C" yields "Guide: C".
            get
            {
                // && binds tighter than ||, so this test reads "no override, or a set Mode that is
                // Monitor". With an override and a null Mode the test fails and ModeType is read
                // anyway, so Mode must still be set.
                if (CommandOverride == null || Mode!.HasValue && ModeType == Mapping.InterventionModeType.Monitor)
                    return ModeType.ToString();

                return ModeType.ToString() + ": " + CommandOverride.SnoozeSettingCaption;
            }
        }

        [JsonIgnore]
        public string ModeCaptionLocale
        {
            get
            {                
                // The three known modes map to localized resource text. Any other value falls back
                // to the enum name, and an int outside the enum prints as the number itself.
                switch (ModeType)
                {
                    case Mapping.InterventionModeType.Monitor:
                        return Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor;
                    case Mapping.InterventionModeType.Guide:
                        return Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Guide;
                    case Mapping.InterventionModeType.Prevent:
                        return Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent;
                    default:
                        return ModeType.ToString();
                }
            }
        }

        [JsonIgnore]
        public string ModeCaptionWithSnoozeLocale
        {
            get
            {
                // Follows the same rule as ModeCaption but starts from the localized caption. A
                // non-Monitor mode with an override yields the localized mode name, a colon and
                // the snooze caption.
                if (CommandOverride == null || Mode!.HasValue && ModeType == Mapping.InterventionModeType.Monitor)
                    return ModeCaptionLocale;

                return ModeCaptionLocale + ": " + CommandOverride.SnoozeSettingCaption;
            }
        }

        [JsonIgnore]
        public Mapping.UserInteractionSettingsType SettingsType
        {
            get { return settingsType; }
            set
            {
                // Also announces IsRuleBasedSettingsWithModeFrequency, because that flag is
                // computed from this value.
                if (settingsType == value)
                    return;

                settingsType = value;
                OnPropertyChanged(nameof(IsRuleBasedSettingsWithModeFrequency));
                OnPropertyChanged(nameof(SettingsType));
            }
        }

        [JsonIgnore]
        public string RuleName
        {
            get { return ruleName; }
            set
            {
                // The comparison ignores case. Assigning a name that differs only in letter case
                // counts as no change, so the new value is not stored.
                if (string.Equals(ruleName, value, StringComparison.OrdinalIgnoreCase))
                    return;

                ruleName = value;
                OnPropertyChanged(nameof(RuleName));
            }
        }

        [JsonIgnore]
        public string RuleGuid
        {
            get { return ruleGuid; }
            set
            {
                // The GUID text is also compared ignoring case, so upper- and lower-case spellings
                // of the same GUID count as equal.
                if (string.Equals(ruleGuid, value, StringComparison.OrdinalIgnoreCase))
                    return;

                ruleGuid = value;
                OnPropertyChanged(nameof(RuleGuid));
            }
        }

        [JsonIgnore]
        public bool IsCommandRegisteredForCustomInteraction
        {
            get
            {
                return isCommandRegisteredForCustomInteraction;
            }
            set
            {
                if (isCommandRegisteredForCustomInteraction == value)
                    return;

                isCommandRegisteredForCustomInteraction = value;
                OnPropertyChanged(nameof(IsCommandRegisteredForCustomInteraction));
            }
        }

        [JsonIgnore]
        public bool IsRuleBasedSettingsWithModeFrequency
            => settingsType != Mapping.UserInteractionSettingsType.Command;

        /// <summary>
        /// The projectCookie argument is not read; the result is always the same as ModeType.
        /// </summary>
        public Mapping.InterventionModeType GetEffectiveModeType(string projectCookie)
        {
            return ModeType;
        }

        #endregion

        #region -> MetaData copied from model as well to generate requried bindings

        /// <summary>
        /// Binding alias for Mode. Writes go through the Mode setter, which skips equal values, but
        /// the refresh and notification calls below run on every assignment.
        /// </summary>
        public int? InterventionMode
        {
            get => Mode;
            set
            {
                Mode = value;
                RefreshProperty(nameof(Mode));
                RefreshProperty(nameof(InterventionMode));
                OnPropertyChanged(nameof(InterventionMode));
            }
        }

        /// <summary>
        /// Reads ModeType, so Mode must have a value here as well.
        /// </summary>
        public bool IsNotMonitorModeType => ModeType != Mapping.InterventionModeType.Monitor;

        #endregion

        #region -> Serialized Properties

        [JsonProperty(PropertyName = "CommandName")]
        public string CommandName
        {
            get { return commandName; }
            set
            {
                // As in every string setter in this class, equality ignores case. For example,
                // assigning "print" over "Print" keeps "Print".
                if (string.Equals(commandName, value, StringComparison.OrdinalIgnoreCase))
                    return;

                commandName = value;
                OnPropertyChanged(nameof(CommandName));
            }
        }

        [JsonProperty(PropertyName = "Mode")]
        public int? Mode
        {
            get { return mode; }
            set
            {
                // Nullable.Equals treats two nulls as equal and a null against a value as
                // different, so clearing Mode still raises notifications.
                if (Nullable.Equals(mode, value))
                    return;

                mode = value;
                // ModeType, InterventionMode and every caption read Mode, so each of them is
                // announced before Mode itself.
                OnPropertyChanged(nameof(ModeType));
                OnPropertyChanged(nameof(ModeCaption));
                OnPropertyChanged(nameof(ModeCaptionLocale));
                OnPropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                OnPropertyChanged(nameof(IsNotMonitorModeType));
                OnPropertyChanged(nameof(InterventionMode));
                OnPropertyChanged(nameof(Mode));
            }
        }

        [JsonProperty(PropertyName = "SendEmail")]
        public bool? SendEmail
        {
            get { return sendEmail; }
            set
            {
                // Two nulls count as equal, so assigning null to an unset flag raises nothing;
                // null, false and true are three distinct states.
                if (Nullable.Equals(sendEmail, value))
                    return;

                sendEmail = value;
                OnPropertyChanged(nameof(SendEmail));
            }
        }

        [JsonProperty(PropertyName = "ReqComment")]
        public bool? ReqComment
        {
            get { return reqComment; }
            set
            {
                if (Nullable.Equals(reqComment, value))
                    return;

                reqComment = value;
                OnPropertyChanged(nameof(ReqComment));
            }
        }

        [JsonProperty(PropertyName = "Message")]
        public string Message
        {
            get { return message; }
            set
            {
                // Message text is compared ignoring case, so an edit that only changes letter case
                // is not stored. MessageRtf below follows the same rule.
                if (string.Equals(message, value, StringComparison.OrdinalIgnoreCase))
                    return;

                message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        [JsonProperty(PropertyName = "MessageRtf")]
        public string MessageRtf
        {
            get { return messageRtf; }
            set
            {
                if (string.Equals(messageRtf, value, StringComparison.OrdinalIgnoreCase))
                    return;

                messageRtf = value;
                OnPropertyChanged(nameof(MessageRtf));
            }
        }

        [JsonProperty(PropertyName = "RTFReference")]
        public RTFReference RTFReference
        {
            get { return rtfReference; }
            set
            {
                // object.Equals handles null on either side; otherwise it uses the type's Equals,
                // which is reference equality unless RTFReference overrides it.
                if (Equals(rtfReference, value))
                    return;

                rtfReference = value;
                OnPropertyChanged(nameof(RTFReference));
            }
        }

        [JsonProperty(PropertyName = "PostableCommandEnumValue")]
        public int? PostableCommandEnumValue
        {
            get { return postableCommandEnumValue; }
            set
            {
                // Holds the integer value of a PostableCommand when the settings were built from
                // the enum. It stays null for settings built from a command id string or for
                // special protections.
                if (Nullable.Equals(postableCommandEnumValue, value))
                    return;

                postableCommandEnumValue = value;
                OnPropertyChanged(nameof(PostableCommandEnumValue));
            }
        }

        [JsonProperty(PropertyName = "CommandCode")]
        public string CommandCode
        {
            get { return commandCode; }
            set
            {
                // Because equality here ignores case, a code that differs only in case keeps its
                // old spelling. The protection-table lookup in IsThisCommandPartiallyProtected is
                // case-sensitive.
                if (string.Equals(commandCode, value, StringComparison.OrdinalIgnoreCase))
                    return;

                commandCode = value;
                // IsPartialProtection is computed from the code, so it is announced together with
                // the code.
                OnPropertyChanged(nameof(IsPartialProtection));
                OnPropertyChanged(nameof(CommandCode));
            }
        }

        [JsonProperty(PropertyName = "CommandInterventionMessage")]
        public string CommandInterventionMessage
        {
            get { return commandInterventionMessage; }
            set
            {
                if (string.Equals(commandInterventionMessage, value, StringComparison.OrdinalIgnoreCase))
                    return;

                commandInterventionMessage = value;
                OnPropertyChanged(nameof(CommandInterventionMessage));
            }
        }

        [JsonProperty(PropertyName = "DontShowAfter")]
        public string DontShowAfter
        {
            get { return dontShowAfter; }
            set
            {
                // Kept and compared as plain text ignoring case; nothing in this class parses it.
                if (string.Equals(dontShowAfter, value, StringComparison.OrdinalIgnoreCase))
                    return;

                dontShowAfter = value;
                OnPropertyChanged(nameof(DontShowAfter));
            }
        }

        [JsonProperty(PropertyName = "CommandOverride")]
        public CommandOverride CommandOverride
        {
            get { return commandOverride; }
            set
            {
                // Assigning an instance that object.Equals considers equal raises nothing.
                if (Equals(commandOverride, value))
                    return;

                commandOverride = value;
                // Only the two captions that append the snooze caption depend on the override.
                OnPropertyChanged(nameof(ModeCaption));
                OnPropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                OnPropertyChanged(nameof(CommandOverride));
            }
        }

        #endregion

        #region -> Metadata not populated from server


        /// <summary>
        /// Plain notifying flag with no dependents; assigning the same value raises nothing.
        /// </summary>
        public bool AllowTemporarily { get => allowTemporarily; set { if (allowTemporarily != value) { allowTemporarily = value; OnPropertyChanged(nameof(AllowTemporarily)); } } }

        public bool IsDeleted { get => isDeleted; set { if (isDeleted != value) { isDeleted = value; OnPropertyChanged(nameof(IsDeleted)); } } }
        
        /// <summary>
        /// Computed on each read from the static table. A code that is not listed, or a null code,
        /// gives false.
        /// </summary>
        public bool IsPartialProtection => IsThisCommandPartiallyProtected(CommandCode);
        #endregion

        #region -> Methods

        /// <summary>
        /// The parameter defaults to true, so a call without arguments marks the settings deleted;
        /// pass false to clear the flag.
        /// </summary>
        public void ChangeDeleteFlag(bool deleted = true) => IsDeleted = deleted;
        
        /// <summary>
        /// CommandCode takes the enum member's name and PostableCommandEnumValue its integer value.
        /// For example, a member named Print with value n gives the code "Print" and n.
        /// </summary>
        public static PostableCommandSettings Create(PostableCommand postableCommand, string commandName, string commandMessage, string adminMessage, string adminMessageRtf, RTFReference rtfReference, Mapping.InterventionModeType mode, bool isRequireComment, bool sendEmail)
        {
            // Initializer assignments run in the order written and go through the setters.
            // ModeType is set before Mode, and because the ModeType getter reads Mode, the Mode
            // line decides the stored value.
            var commandSettings = new PostableCommandSettings
            {
                CommandCode = postableCommand.ToString(),
                PostableCommandEnumValue = (int)postableCommand,
                CommandInterventionMessage = commandMessage,
                CommandName = commandName,
                ModeType = mode,
                Mode = (int)mode,
                ReqComment = isRequireComment,
                SendEmail = sendEmail,
                Message = adminMessage,
                MessageRtf = adminMessageRtf,
                RTFReference = rtfReference
            };

            // The validator and data provider are created only after every property is set, so
            // each receives the fully populated instance.
            commandSettings.CompletionValidator = CommandCompletionValidator.Create(commandSettings);
            commandSettings.AdditionalDataProvider = CommandAdditionalDataProvider.Create(commandSettings);
            return commandSettings;
        }

        /// <summary>
        /// Works like the enum overload for a command known only by its id string.
        /// PostableCommandEnumValue and RTFReference stay null.
        /// </summary>
        public static PostableCommandSettings Create(string revitCommandId, string commandName, string commandMessage, string adminMessage, string adminMessageRtf, Mapping.InterventionModeType mode, bool isRequireComment, bool sendEmail)
        {
            var commandSettings = new PostableCommandSettings
            {
                CommandCode = revitCommandId,
                CommandInterventionMessage = commandMessage,
                CommandName = commandName,
                ModeType = mode,
                Mode = (int)mode,
                ReqComment = isRequireComment,
                SendEmail = sendEmail,
                Message = adminMessage,
                MessageRtf = adminMessageRtf
            };

            commandSettings.CompletionValidator = CommandCompletionValidator.Create(commandSettings);
            commandSettings.AdditionalDataProvider = CommandAdditionalDataProvider.Create(commandSettings);
            return commandSettings;
        }

        /// <summary>
        /// Takes its defaults from the master command info: mode Prevent, no email and no required
        /// comment. ModeType is not assigned because it follows from Mode.
        /// </summary>
        public static PostableCommandSettings Create(MasterPostableCommandInfo masterPostableCommandInfo)
        {
            var commandSettings = new PostableCommandSettings
            {
                CommandCode = masterPostableCommandInfo.CommandCode,
                PostableCommandEnumValue = masterPostableCommandInfo.PostableCommandEnumValue,
                CommandInterventionMessage = masterPostableCommandInfo.CommandInterventionMessage,
                CommandName = masterPostableCommandInfo.Name,
                Mode = (int)Mapping.InterventionModeType.Prevent,
                SendEmail = false,
                ReqComment = false,
                Message = masterPostableCommandInfo.DefaultMessage,
                MessageRtf = masterPostableCommandInfo.MessageRtf,
                RTFReference = masterPostableCommandInfo.RTFReference
            };

            commandSettings.CompletionValidator = CommandCompletionValidator.Create(commandSettings);
            commandSettings.AdditionalDataProvider = CommandAdditionalDataProvider.Create(commandSettings);
            return commandSettings;
        }

        /// <summary>
        /// Builds a new table each time it runs, replacing any earlier one. Dictionary.Add throws
        /// ArgumentException on a repeated key, so each code may appear only once below.
        /// </summary>
        private static void PopulateCommandCodeAndProtectionInfo()
        {
            commandsWithProtectionInfo = new Dictionary<string, bool>();

            #region For Manage -> Settings -> Item Protection Ribbon

            // Each value is what IsPartialProtection returns for that code. For example, LinkRevit
            // maps to true and ModelInPlace maps to false.
            commandsWithProtectionInfo.Add("ModelInPlace", false);
            commandsWithProtectionInfo.Add("TransferProjectStandards", false);
            commandsWithProtectionInfo.Add("ImportCAD", false);
            commandsWithProtectionInfo.Add("LinkRevit", true);
            commandsWithProtectionInfo.Add("PurgeUnused", false);
            commandsWithProtectionInfo.Add("CreateGroup", false);
            // Keys are matched ordinally against CommandCode, so they must keep this exact
            // spelling and casing, including the guardian_ and ID_ prefixes.
            commandsWithProtectionInfo.Add("guardian_BindLinktButton", true);
            commandsWithProtectionInfo.Add("guardian_ImportFullExplode", false);
            commandsWithProtectionInfo.Add("AcquireCoordinates", false);
            commandsWithProtectionInfo.Add("AnalysisDisplayStyles", true);
            commandsWithProtectionInfo.Add("Arrowheads", false);
            commandsWithProtectionInfo.Add("AssemblyCode", false);
            commandsWithProtectionInfo.Add("BrowserOrganization", false);
            commandsWithProtectionInfo.Add("BuildingOrSpaceTypeSettings", false);
            commandsWithProtectionInfo.Add("CalloutTags", true);
            commandsWithProtectionInfo.Add("ColorSchemes", true);
            commandsWithProtectionInfo.Add("CoordinationSettings", false);
            commandsWithProtectionInfo.Add("CreateTemplateFromCurrentView", false);
            commandsWithProtectionInfo.Add("DecalTypes", true);
            commandsWithProtectionInfo.Add("DemandFactors", true);
            commandsWithProtectionInfo.Add("Demolish", false);
            commandsWithProtectionInfo.Add("DesignOptions", false);
            commandsWithProtectionInfo.Add("DetailLevel", false);
            commandsWithProtectionInfo.Add("EditATemplate", false);
            commandsWithProtectionInfo.Add("ElectricalSettings", false);
            commandsWithProtectionInfo.Add("ElevationTags", true);
            commandsWithProtectionInfo.Add("FabricationSettings", true);
            commandsWithProtectionInfo.Add("FillPatterns", true);
            commandsWithProtectionInfo.Add("Filters", true);
            commandsWithProtectionInfo.Add("Grid", true);
            commandsWithProtectionInfo.Add("HalftoneOrUnderlay", false);
            commandsWithProtectionInfo.Add("HideCategory", false);
            commandsWithProtectionInfo.Add("HideElements", false);
            commandsWithProtectionInfo.Add("Level", true);
            commandsWithProtectionInfo.Add("LinePatterns", true);
            commandsWithProtectionInfo.Add("LineStyles", false);
            commandsWithProtectionInfo.Add("LineWeights", false);
            commandsWithProtectionInfo.Add("Linework", false);
            commandsWithProtectionInfo.Add("LinkCAD", false);
            commandsWithProtectionInfo.Add("LinkIFC", false);
            commandsWithProtectionInfo.Add("LoadClassifications", true);
            commandsWithProtectionInfo.Add("LoadedTagsAndSymbols", false);
            commandsWithProtectionInfo.Add("ManageImages", false);
            commandsWithProtectionInfo.Add("ManageLinks", false);
            commandsWithProtectionInfo.Add("ManageTemplates", false);
            commandsWithProtectionInfo.Add("ManageViewTemplates", true);
            commandsWithProtectionInfo.Add("MechanicalSettings", false);
            commandsWithProtectionInfo.Add("MirrorProject", false);
            commandsWithProtectionInfo.Add("ObjectStyles", true);
            commandsWithProtectionInfo.Add("OverrideByCategory", false);
            commandsWithProtectionInfo.Add("OverrideByElement", false);
            commandsWithProtectionInfo.Add("OverrideByFilter", false);
            commandsWithProtectionInfo.Add("Paint", false);
            commandsWithProtectionInfo.Add("Phases", false);
            commandsWithProtectionInfo.Add("Playlist", false);
            commandsWithProtectionInfo.Add("ProjectInformation", false);
            commandsWithProtectionInfo.Add("ProjectParameters", false);
            commandsWithProtectionInfo.Add("ProjectUnits", false);
            commandsWithProtectionInfo.Add("PublishCoordinates", false);
            commandsWithProtectionInfo.Add("RebarCoverSettings", false);
            commandsWithProtectionInfo.Add("ReinforcementNumbers", false);
            commandsWithProtectionInfo.Add("ReinforcementSettings", false);
            commandsWithProtectionInfo.Add("RelocateProject", false);
            commandsWithProtectionInfo.Add("RotateProjectNorth", false);
            commandsWithProtectionInfo.Add("RotateTrueNorth", false);
            commandsWithProtectionInfo.Add("ScopeBox", false);
            commandsWithProtectionInfo.Add("SectionTags", true);
            commandsWithProtectionInfo.Add("SharedParameters", true);
            commandsWithProtectionInfo.Add("SheetIssuesOrRevisions", false);
            commandsWithProtectionInfo.Add("SpecifyCoordinatesAtPoint", false);
            commandsWithProtectionInfo.Add("StartingView", false);
            commandsWithProtectionInfo.Add("StructuralSettings", false);
            commandsWithProtectionInfo.Add("SunSettings", true);
            commandsWithProtectionInfo.Add("TemporaryDimensions", false);
            commandsWithProtectionInfo.Add("Worksets", false);
            commandsWithProtectionInfo.Add("ImportTypes", false);
            commandsWithProtectionInfo.Add("InPlaceMass", false);
            commandsWithProtectionInfo.Add("MaskingRegion", false);
            commandsWithProtectionInfo.Add("OpenFamilyFile", false);
            commandsWithProtectionInfo.Add("ID_EDITGROUP_UNGROUP", false);
            commandsWithProtectionInfo.Add("ID_EDIT_ELEVATION_SKETCH", false);
            commandsWithProtectionInfo.Add("Print", true);
            // The link reload, unload, open, find and unload-for-all-users entries are all true,
            // like LinkRevit and the bind-link entry above.
            commandsWithProtectionInfo.Add("ID_RELOAD", true);
            commandsWithProtectionInfo.Add("ID_UNLOAD", true);
            commandsWithProtectionInfo.Add("ID_OPEN_RVT_LINK", true);
            commandsWithProtectionInfo.Add("ID_FIND_LINK", true);
            commandsWithProtectionInfo.Add("ID_EXTEND_WALLS", false);
            commandsWithProtectionInfo.Add("ID_UNEXTEND_WALLS", false);
            commandsWithProtectionInfo.Add("ID_UNLOAD_FOR_ALL_USERS", true);
            commandsWithProtectionInfo.Add("ID_TOGGLE_ALLOW_DRAG_ON_SELECTION", false);
            commandsWithProtectionInfo.Add("ID_FAMILY_LOAD", false);
            commandsWithProtectionInfo.Add("LoadAsGroup", false);
            commandsWithProtectionInfo.Add("InsertViewsFromFile", false);
            commandsWithProtectionInfo.Add("Insert2DElementsFromFile", false);

            // These false entries give the same IsPartialProtection result as leaving the codes
            // out of the table, because a missing code also yields false.
            commandsWithProtectionInfo.Add("ID_VISUAL_PROGRAMMING_DYNAMO", false);
            commandsWithProtectionInfo.Add("ID_PLAYLIST_DYNAMO", false);

            #endregion For Manage -> Settings -> Item Protection Ribbon

            #region For Manage -> Monitoring -> Other Protection Ribbon

            // Every entry in this group is false.
            commandsWithProtectionInfo.Add("CreateAssembly", false);
            commandsWithProtectionInfo.Add("CopyMonitorUseCurrentProject", false);
            commandsWithProtectionInfo.Add("CopyMonitorSelectLink", false);
            commandsWithProtectionInfo.Add("CoordinationReviewUseCurrentProject", false);
            commandsWithProtectionInfo.Add("CoordinationSelectLink", false);
            commandsWithProtectionInfo.Add("ReconcileHosting", false);
            commandsWithProtectionInfo.Add("RunInterferenceCheck", false);

            commandsWithProtectionInfo.Add("ID_NEW_SHEET_COLLECTION", false);
            commandsWithProtectionInfo.Add("NewFamilyFile", false);
            commandsWithProtectionInfo.Add("ID_FILE_NEW_CHOOSE_TEMPLATE", false);
            commandsWithProtectionInfo.Add("NewConceptualMass", false);
            commandsWithProtectionInfo.Add("NewTitleBlock", false);
            commandsWithProtectionInfo.Add("NewAnnotationSymbol", false);
            commandsWithProtectionInfo.Add("Options", false);
            commandsWithProtectionInfo.Add("ID_APP_EXIT", false);

            commandsWithProtectionInfo.Add("ID_FAMILY_LOAD_CLOUD", false);
            commandsWithProtectionInfo.Add("ID_FAMILY_GET_CLOUD", false);
            commandsWithProtectionInfo.Add("ID_OBJECTS_RASTER", false);
            commandsWithProtectionInfo.Add("ID_OBJECTS_RASTER_PDF", false);
            commandsWithProtectionInfo.Add("WallOpening", false);
            commandsWithProtectionInfo.Add("ExportCADFormatsDWG", false);

            commandsWithProtectionInfo.Add("SaveAsProject", false);
            commandsWithProtectionInfo.Add("ID_REVIT_SAVE_AS_FAMILY", false);
            commandsWithProtectionInfo.Add("FilledRegion", false);
            commandsWithProtectionInfo.Add("ID_VIEWS_FOR_A360", false);

            #endregion For Manage -> Monitoring -> Other Protection Ribbon
        }

        #region -> Special Protections

        /// <summary>
        /// Builds the settings for the edit-family check. The mode comes from
        /// ProtectionModeEditFamily when that is set; otherwise it is the enum value 1 when a
        /// password is required on edit and 0 when it is not.
        /// </summary>
        public static PostableCommandSettings CreateFamilyProtection(Document document, UserInteractionSettings applicableUserInteractionSettings, string familyName)
        {
            // The settings argument must be non-null, because this first test reads
            // ProtectionModeEditFamily without ?.
            var mode = applicableUserInteractionSettings.ProtectionModeEditFamily.HasValue ? (Mapping.InterventionModeType)applicableUserInteractionSettings.ProtectionModeEditFamily.Value : (Mapping.InterventionModeType)(applicableUserInteractionSettings?.IsRequirePasswordOnEditFamily == true ? 1 : 0);
            var protectionSettings = new PostableCommandSettings
            {
                Message = applicableUserInteractionSettings?.AdminCommentForEditFamily ?? string.Empty,
                MessageRtf = applicableUserInteractionSettings?.AdminCommentForEditFamilyRtf ?? string.Empty,
                RTFReference = applicableUserInteractionSettings?.EditFamilyRTFReference,
                ModeType = mode,
                Mode = (int)mode,
                ReqComment = applicableUserInteractionSettings?.IsRequireCommentOnEditFamily == true,
                SendEmail = applicableUserInteractionSettings?.IsNotifyOnEditFamily == true,
                CommandCode = "Guardian_FamilyLoadingProtection",
                CommandInterventionMessage = Properties.Resources.GuardianInterventionView_CommandMessage_EditFamily,
                CommandName = Properties.Resources.GuardianInterventionViewModel_EditFamily_CommandName,
            };

            #region -> Important for Family Command Execution Validation --> Handling explicit record maintanence for command. Needed for partial password validation completiom
            // Only this special protection gets a CompletionValidator. It is attached before
            // CaptureBeforeData, so the monitor receives settings that already carry it; no
            // AdditionalDataProvider is attached.
            protectionSettings.CompletionValidator = CommandCompletionValidator.Create(protectionSettings);
            #endregion
            // The populated settings are passed to the command monitor together with the document,
            // then returned to the caller.
            CommandMonitor.Instance.CaptureBeforeData(document, protectionSettings);

            return protectionSettings;
        }

        public static PostableCommandSettings CreateUpgradeProtection(Document document, CustomInteractionSettings customInteractionSettings)
        {
            // ProtectionMode.Value is read without a null check, so both the upgrade setting and
            // its mode must be present; the reads below tolerate nulls.
            var mode = (Mapping.InterventionModeType)customInteractionSettings.UpgradeRevitFileProtectionSetting.ProtectionMode.Value;
            var protectionSettings = new PostableCommandSettings
            {
                Message = customInteractionSettings?.UpgradeRevitFileProtectionSetting?.Message ?? string.Empty,
                MessageRtf = customInteractionSettings?.UpgradeRevitFileProtectionSetting?.MessageRtf ?? string.Empty,
                RTFReference = customInteractionSettings?.UpgradeRevitFileProtectionSetting.RTFReference,
                ModeType = mode,
                Mode = (int)mode,
                ReqComment = customInteractionSettings?.UpgradeRevitFileProtectionSetting?.ReqComment == true,
                SendEmail = customInteractionSettings?.UpgradeRevitFileProtectionSetting?.SendEmail == true,
                CommandCode = "Guardian_ModelUpgradeProtection",
                CommandInterventionMessage = string.Empty,
                CommandName = "Command: Upgrade File"
            };

            // Unlike the family protection, no validator or data provider is attached here; both
            // stay null for this instance.
            CommandMonitor.Instance.CaptureBeforeData(document, protectionSettings);

            return protectionSettings;
        }

        public static PostableCommandSettings CreateSaveOverEarlyVerisonProtection(Document document, CustomInteractionSettings customInteractionSettings)
        {
            // Same shape as the upgrade protection, keyed to the save-over-earlier-version
            // setting. That setting and its mode must be present.
            var mode = (Mapping.InterventionModeType)customInteractionSettings.SaveOnEarlyVersionProtectionSetting.ProtectionMode.Value;
            var protectionSettings = new PostableCommandSettings
            {
                Message =  customInteractionSettings?.SaveOnEarlyVersionProtectionSetting?.Message ?? string.Empty,
                MessageRtf =  customInteractionSettings?.SaveOnEarlyVersionProtectionSetting?.MessageRtf ?? string.Empty,
                RTFReference = customInteractionSettings?.SaveOnEarlyVersionProtectionSetting.RTFReference,
                ModeType =  mode,
                Mode = (int)mode,
                ReqComment =  customInteractionSettings?.SaveOnEarlyVersionProtectionSetting?.ReqComment == true,
                SendEmail =  customInteractionSettings?.SaveOnEarlyVersionProtectionSetting?.SendEmail == true,
                CommandCode = "Guardian_SaveOverEarlierFileVersionProtection",
                CommandInterventionMessage = string.Empty,
                CommandName =  "Command: Save Over Earlier Version"
            };

            // Passed to the monitor with the document, with neither hook attached.
            CommandMonitor.Instance.CaptureBeforeData(document, protectionSettings);
            
            return protectionSettings;
        }

        public static PostableCommandSettings CreateOpenCentralFileProtection(Document document, CustomInteractionSettings customInteractionSettings)
        {
            // Even with the null-conditional reads, a missing setting or a missing mode leaves an
            // empty int?, and both the cast and .Value then throw InvalidOperationException.
            var mode = (Mapping.InterventionModeType)customInteractionSettings?.OpenCentralFileProtectionSetting?.ProtectionMode.Value;
            var protectionSettings = new PostableCommandSettings
            {
                Message =  customInteractionSettings?.OpenCentralFileProtectionSetting?.Message ?? string.Empty,
                MessageRtf =  customInteractionSettings?.OpenCentralFileProtectionSetting?.MessageRtf ?? string.Empty,
                RTFReference = customInteractionSettings?.OpenCentralFileProtectionSetting.RTFReference,
                ModeType = mode,
                Mode = (int)mode,
                ReqComment = customInteractionSettings?.OpenCentralFileProtectionSetting?.ReqComment == true,
                SendEmail = customInteractionSettings?.OpenCentralFileProtectionSetting?.SendEmail == true,
                CommandCode = "Guardian_OpenCentralFileProtection",
                CommandInterventionMessage = string.Empty,
                CommandName = "Command: Open Central File"
            };

            CommandMonitor.Instance.CaptureBeforeData(document, protectionSettings);

            return protectionSettings;
        }

        /// <summary>
        /// Same shape as the central-file protection. Without a stored pause mode the pause is
        /// monitored only, as a protection without a mode is elsewhere.
        /// </summary>
        public static PostableCommandSettings CreatePauseGuardianProtection(Document document, CustomInteractionSettings customInteractionSettings)
        {
            // The ?? supplies Monitor's int before the cast, so neither a null settings object nor
            // a null mode can throw here.
            var mode = (Mapping.InterventionModeType)(customInteractionSettings?.PauseGuardianProtectionSetting?.ProtectionMode ?? (int)Mapping.InterventionModeType.Monitor);
            var protectionSettings = new PostableCommandSettings
            {
                Message = customInteractionSettings?.PauseGuardianProtectionSetting?.Message ?? string.Empty,
                MessageRtf = customInteractionSettings?.PauseGuardianProtectionSetting?.MessageRtf ?? string.Empty,
                RTFReference = customInteractionSettings?.PauseGuardianProtectionSetting?.RTFReference,
                ModeType = mode,
                Mode = (int)mode,
                ReqComment = customInteractionSettings?.PauseGuardianProtectionSetting?.ReqComment == true,
                SendEmail = customInteractionSettings?.PauseGuardianProtectionSetting?.SendEmail == true,
                CommandCode = "Guardian_PauseGuardianProtection",
                CommandInterventionMessage = string.Empty,
                CommandName = "Command: Pause"
            };

            CommandMonitor.Instance.CaptureBeforeData(document, protectionSettings);

            return protectionSettings;
        }

        public static PostableCommandSettings CreateFileOpenProtection(Document document, FileTypeProtectionSetting protectionSettings)
        {
            // protectionSettings here is the file-type argument, not the result. Its mode is read
            // with .Value, so it must be non-null and have a mode set.
            var mode = (Mapping.InterventionModeType)protectionSettings.ProtectionMode.Value;
            var commandSettings = new PostableCommandSettings
            {
                Message = protectionSettings?.Message ?? string.Empty,
                MessageRtf = protectionSettings?.MessageRtf ?? string.Empty,
                RTFReference = protectionSettings?.RTFReference,
                ModeType = mode,
                Mode = (int)mode,
                ReqComment = protectionSettings?.ReqComment == true,
                SendEmail = protectionSettings?.SendEmail == true,
                CommandCode = "Guardian_OpenFileFromNonApprovedProtection",
                CommandInterventionMessage = string.Empty,
                CommandName = "Command: Open File from Non-Approved Location"
            };

            // As in the other special protections, the document and the result go to the monitor
            // before the result is returned, and no validator is attached.
            CommandMonitor.Instance.CaptureBeforeData(document, commandSettings);

            return commandSettings;
        }
        #endregion

        /// <summary>
        /// Fills the table on the first call, then scans it linearly with an ordinal,
        /// case-sensitive match. For example, "Print" gives true, while "print" and "Unknown" give
        /// false.
        /// </summary>
        private bool IsThisCommandPartiallyProtected(string commandCode)
        {
            if (commandsWithProtectionInfo == null)
                PopulateCommandCodeAndProtectionInfo();

            // When nothing matches, FirstOrDefault returns default(KeyValuePair), whose Value is
            // false. The ?? true applies only if the table is still null after the fill.
            return commandsWithProtectionInfo?.FirstOrDefault(x => string.Equals(x.Key, commandCode)).Value ?? true;
        }
        #endregion
    }
}
