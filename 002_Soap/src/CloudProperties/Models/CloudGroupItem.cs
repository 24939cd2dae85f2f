/*
 * Represents a checkable, disallowable group node whose children live in an ObservableCollection;
 * it takes its Name from its Caption and opts out of every mapping and cleanup check.
 */
using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.NewDocLoader.Processor;
using Soap.PropertyRepresentation;
using MelreNix.Model;
using System.Collections.ObjectModel;

namespace Soap.CloudProperties.Models
{
    public class CloudGroupItem : SoapNonElementItemBase, IGroupItem
    {
        public CloudGroupItem()
        {
            CanBeDisallowed = true;
            IsCheckableItem = true;
            Dependencies = new ObservableCollection<IPropertyBaseItem>();
        }

        public override string Name => Caption;

        /// <summary>
        /// Chains to the parameterless constructor first, so the flags and the empty Dependencies
        /// collection are set before the caption and lazy-loading flag.
        /// </summary>
        public CloudGroupItem(string caption = null, bool hasLazyLoadedDependencies = false) : this()
        {
            Caption = caption;
            HasLazyLoadedDependencies = hasLazyLoadedDependencies;
        }

        public override bool CanMappingBeRemoved => false;

        public override bool IsCleanupMapping => false;

        public override bool CanBeMappedForCleanup() => false;

        public override bool CanBeMappedForTransitive() => false;

        public override bool Visible
        {
            get
            {
                // While the global temporary visibility flag is on, the node also needs
                // TemporaryVisible to be shown.
                if (CloudEntity.Global_TemporaryVisbilityOn)
                {
                    return base.Visible && TemporaryVisible;
                }
                else
                {
                    return base.Visible;
                }
            }
        }

        /// <summary>
        /// Empty, so children keep the order in which they were added.
        /// </summary>
        public override void OrderDependencies()
        {
        }

    }
}
