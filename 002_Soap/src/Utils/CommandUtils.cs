namespace Soap.Utils
{
    public static class CommandUtils
    {
        /// <summary>
        /// The code that keys a command's log entries, user overrides and invocations: the code of
        /// the command, or of the rule, it is given (blank for none), without surrounding spaces.
        /// </summary>
        public static string GetGuardianCommandPurposeCode(this string commandOrRuleCode)
        {
            return string.IsNullOrWhiteSpace(commandOrRuleCode) ? string.Empty : commandOrRuleCode.Trim();
        }
    }
}
