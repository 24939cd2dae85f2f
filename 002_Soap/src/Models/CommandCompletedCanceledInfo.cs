/*
 * Reports, for one named command, how many times it completed and how many times it was canceled,
 * as nullable counts and as strings.
 */
namespace Soap.Models
{
    using Newtonsoft.Json;

    public class CommandCompletedCanceledInfo
    {
        public CommandCompletedCanceledInfo() { }
        
        /// <summary>
        /// The two string values have private setters, so this constructor and Json.NET
        /// deserialization are the only ways to set them. Counts and strings are stored side by
        /// side, and nothing here keeps a count of 3 and its string form in agreement.
        /// </summary>
        public CommandCompletedCanceledInfo(string commandName = null, int? commandCompletedCount = null, int? commandCanceledCount = null, string commandCompletedStringValue = null, string commandCanceledStringValue = null)
        {
            this.CommandName = commandName;
            this.CommandCompletedCount = commandCompletedCount;
            this.CommandCanceledCount = commandCanceledCount;
            this.CommandCompletedStringValue = commandCompletedStringValue;
            this.CommandCanceledStringValue = commandCanceledStringValue;
        }


        [JsonProperty(PropertyName = "CommandName")]
        public string CommandName { get; set; }

        [JsonProperty(PropertyName = "CommandCompletedCount")]
        public int? CommandCompletedCount { get; set; }

        [JsonProperty(PropertyName = "CommandCanceledCount")]
        public int? CommandCanceledCount { get; set; }

        [JsonProperty(PropertyName = "CommandCompletedStringValue")]
        public string CommandCompletedStringValue { get; private set; }

        [JsonProperty(PropertyName = "CommandCanceledStringValue")]
        public string CommandCanceledStringValue { get; private set; }
    }
}
