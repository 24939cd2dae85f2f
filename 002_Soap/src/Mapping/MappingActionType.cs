using Soap.LoadIntersepter.InterseptedElements.Actions;

namespace Soap.Mapping
{
    /// <summary>
    /// Kinds of a mapping's action (MappingInfo.ActionType), in the values of <see cref="ActionTypes"/>.
    /// </summary>
    public enum MappingActionType
    {
        /// <summary>
        /// A cleanup mapping that drops the source and carries none of its values over.
        /// </summary>
        IgnoreSourceCloudProperty = (int)ActionTypes.Nothing,
        /// <summary>
        /// A mapping that leads the source on to a destination property.
        /// </summary>
        Transitive = (int)ActionTypes.Rename
    }

    /// <summary>
    /// Action type of a mapping that removes a property: a shared parameter's (strong) makes a new
    /// one, any other property's (weak) does nothing more.
    /// </summary>
    public enum PropertyActionType
    {
        WeakPropertySpecific = (int)ActionTypes.Nothing,
        StrongPropertySpecific = (int)ActionTypes.Create
    }

    public static class MappingAction
    {
        /// <summary>
        /// A shared parameter's cleanup: the source goes without a destination being made.
        /// </summary>
        public const int Clean = (int)ActionTypes.Nothing;
    }
}
