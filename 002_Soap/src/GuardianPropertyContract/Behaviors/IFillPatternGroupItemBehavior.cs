namespace Soap.GuardianPropertyContract.Behaviors
{
    /// <summary>
    /// Group item behavior of the fill pattern group items.
    /// </summary>
    public interface IFillPatternGroupItemBehavior : IGroupItemBehavior
    {
    }
}
