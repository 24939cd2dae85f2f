namespace Soap.Models
{
    /// <summary>
    /// Marks a postable command whose completion is tracked; instances come only from Create,
    /// through the private constructor.
    /// </summary>
    public class CommandCompletionValidator
    {
        public PostableCommandSettings RelatedPostableCommand { get; private set; }

        private CommandCompletionValidator() { }

        public static CommandCompletionValidator Create(PostableCommandSettings postableCommand)
        {
            return new CommandCompletionValidator { RelatedPostableCommand = postableCommand };
        }
    }
}
