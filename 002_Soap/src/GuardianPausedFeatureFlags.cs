/*
 * Static on/off switches for the whole product and for each pausable feature. All start true; the
 * ribbon pause handler sets the chosen ones false, and resuming resets every one to true.
 */
namespace Soap
{
    public  class GuardianPausedFeatureFlags
    {
        public static bool IsWholeGuadianActive { get; set; } = true;
        public static bool IsIncomingScanningAndProcessingActive { get; set; } = true;
        public static bool IsMessagesAndPromptsActive { get; set; } = true;
        public static bool IsWorksetManagerRulesActive { get; set; } = true;
        public static bool IsSyncWithCentralTrafficControlActive { get; set; } = true;
        public static bool IsSyncPropertiesAutomationActive { get; set; } = true;
        public static bool IsViewportAutomationActive { get; set; } = true;
        public static bool IsFileRegistrationActive { get; set; } = true;
    }
}
