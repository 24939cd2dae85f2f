/*
 * Holds the fixed group of condition types that apply to file registration, exposed as a static
 * list that its initializer builds once.
 */
using System.Collections.Generic;

namespace MelreNix.Model.NestedCondition.Condition
{
    public static class MasterConditionTypeSet
    {
        /// <summary>
        /// The private setter blocks reassignment, but every reader shares this one mutable list.
        /// </summary>
        public static List<MasterConditionType> FileRegistrationConditionSet { get; private set; } = new List<MasterConditionType>()
        {
            MasterConditionType.FileName,
            MasterConditionType.Location,
            MasterConditionType.Username,
            MasterConditionType.DomainName,
            MasterConditionType.UserRole,
            MasterConditionType.ProjectInformationParameter,
            MasterConditionType.CloudModel,
            MasterConditionType.RevitVersion,
            MasterConditionType.ModelUnits
        };
    }
}
