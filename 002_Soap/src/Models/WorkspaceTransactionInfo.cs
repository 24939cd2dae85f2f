using System;
using MelreNix.Model;

namespace Soap.Models
{
    [Serializable]
    public class WorkspaceTransactionInfo
    {
        /// <summary>
        /// The more public of two interaction modes: Silent, then Readonly, then Normal, then
        /// Interactive.
        /// </summary>
        public static GuardianInteractionMode GetMostPublicInteractionMode(GuardianInteractionMode one, GuardianInteractionMode two)
        {
            return PublicRank(two) > PublicRank(one) ? two : one;
        }

        private static int PublicRank(GuardianInteractionMode mode)
        {
            switch (mode)
            {
                case GuardianInteractionMode.Silent:
                    return 0;
                case GuardianInteractionMode.Readonly:
                    return 1;
                case GuardianInteractionMode.Normal:
                    return 2;
                default:
                    return 3;
            }
        }
    }
}
