using System.ComponentModel;

namespace Soap.NewDocLoader.Entity
{
    public partial class RevitEntity
    {
        private void MappingContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EntityBehavior?.MappingContainer_PropertyChanged(sender, e.PropertyName);
        }

        /// <summary>
        /// Syncable items get their sync cookie; built-in category items and the solid fill
        /// pattern are marked as not deletable when they are created.
        /// </summary>
        private void PostCreationDecoration()
        {
            if (IsSyncable)
            {
                EnsureSyncCookieGuid(GuardianContext?.WorkspaceInfo?.WorkspaceGuid);
            }

            if (IsBuiltInCategotyItem || UPI?.FillPatternIsSolid == true)
            {
                IsHardUsed_CannotDelete = true;
            }
        }

        /// <summary>
        /// The host orientation of a fill pattern; null for other properties.
        /// </summary>
        public string GetHostOrientationString()
        {
            return UniversalPropertyInfo?.FillPatternHostOrientation?.ToString();
        }
    }
}
