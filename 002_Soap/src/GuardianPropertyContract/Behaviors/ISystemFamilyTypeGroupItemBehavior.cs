namespace Soap.GuardianPropertyContract.Behaviors
{
    /// <summary>
    /// Group item behavior of the system family type group items.
    /// </summary>
    public interface ISystemFamilyTypeGroupItemBehavior : IGroupItemBehavior
    {
    }
}
