namespace Soap.GuardianPropertyContract.Behaviors
{
    /// <summary>
    /// Group item behavior of the line style group items.
    /// </summary>
    public interface ILineStyleGroupItemBehavior : IGroupItemBehavior
    {
    }
}
