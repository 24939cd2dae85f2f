namespace Soap.GuardianPropertyContract.Behaviors
{
    /// <summary>
    /// Group item behavior of the line pattern group items.
    /// </summary>
    public interface ILinePatternGroupItemBehavior : IGroupItemBehavior
    {
    }
}
