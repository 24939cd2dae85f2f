/*
 * Describes one concrete, non-checkable node in a project summary hierarchy, identified by order,
 * category and an optional element id. Caption doubles as sort key, suffixed caption and tooltip.
 */
namespace Soap.Models
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using Soap.VisualHierarchy;

    public class ProjectGlanceData : IGenericHierarchyBaseData
    {
        public int Order { get; set; }
        public long? GlanceElementId { get; set; }
        public long CategoryId { get; set; }
        public bool IsRename { get; set; }
        public ProjectGlanceDataType GlanceDataType { get; set; }
        public string Caption { get; set; }
        public string CaptionSortValue => this.Caption;
        public string CaptionWithSuffix => this.Caption;
        public bool IsCheckableItem => false;
        public bool IsConcreteItem => true;
        /// <summary>
        /// Returns false both when Dependencies is null and when it is empty.
        /// </summary>
        public bool HasDependencies => this.Dependencies?.Any() ?? false;
        public bool IsLocked { get; set; }
        public ObservableCollection<IGenericHierarchyBaseData> Dependencies { get; set; }
        public IGenericHierarchyBaseData Parent { get; set; }
        public string Tooltip => this.Caption;

        /// <summary>
        /// Always reports false and changes nothing.
        /// </summary>
        public bool HandleExpandedChanged()
        {
            return false;
        }
    }
}
