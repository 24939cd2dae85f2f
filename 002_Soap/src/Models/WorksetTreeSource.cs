/*
 * A node for a visual hierarchy that is concrete but never checkable. Its caption doubles as the
 * sort value, the suffixed caption and the tooltip. GetRootLevel builds the top "Workset group"
 * node, and callers attach child nodes through Dependencies.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Soap.VisualHierarchy;

namespace Soap.Models
{
    public class WorksetTreeSource : IGenericHierarchyBaseData
    {
        private const string Workset_Group = "Workset group";
        public string GroupName { get; set; }
        public string Caption { get; set; }
        public string CaptionSortValue => Caption;
        public string CaptionWithSuffix => Caption;
        public bool IsCheckableItem => false;
        public bool IsConcreteItem => true;
        /// <summary>
        /// A null Dependencies collection yields false rather than throwing, as does an empty one.
        /// </summary>
        public bool HasDependencies => Dependencies?.Any() == true;
        public bool IsLocked { get; set; }
        public ObservableCollection<IGenericHierarchyBaseData> Dependencies { get; set; }
        public IGenericHierarchyBaseData Parent { get; set; }
        public string Tooltip => Caption;

        /// <summary>
        /// Always reports false and changes no state when the node is expanded or collapsed.
        /// </summary>
        public bool HandleExpandedChanged()
        {
            return false;
        }

        /// <summary>
        /// The root has no parent and an empty but non-null child collection, so HasDependencies
        /// stays false until a child is added.
        /// </summary>
        public static WorksetTreeSource GetRootLevel()
        {
            return new WorksetTreeSource
            {
                Caption = Workset_Group,
                Parent = null,
                Dependencies = new ObservableCollection<IGenericHierarchyBaseData>()
            };
        }
    }
}
