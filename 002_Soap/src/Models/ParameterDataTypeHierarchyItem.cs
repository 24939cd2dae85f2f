/*
 * Leaf node of the discipline/data-type tree, holding one data-type id and a display label. Most
 * interface members simply return the caption. MapToGuardianParameterDataTypeHierarchyItem is the
 * factory that discipline nodes call; it resolves the label through a Revit ForgeTypeId and
 * creates the leaf already checked.
 */
using Autodesk.Revit.DB;
using Soap.Properties;
using Soap.Utils;
using Soap.VisualHierarchy;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Soap.Models
{
  public class ParameterDataTypeHierarchyItem : IGenericHierarchyBaseData, IGenericHierarchyConcreteData
  {
    public string GroupName { get { return Caption; } }

    public string DataType { get; set; } // unique ID for the hierarchy
    public string Caption { get; set; }
    public string CaptionSortValue { get { return Caption; } }
    public string CaptionWithSuffix { get { return Caption; } }
    public bool IsConcreteItem { get { return true; } }
    public bool HasDependencies { get => Dependencies?.Any() == true; } // returns TRUE when 'Dependencies' collection is not null and contains any data
    public bool IsLocked { get; set; }
    public ObservableCollection<IGenericHierarchyBaseData> Dependencies { get; set; }
    public IGenericHierarchyBaseData Parent { get; set; }
    public bool IsCheckableItem { get; set; } = true;
    /// <summary>
    /// Defaults to false, but the factory sets true, so every leaf it creates starts checked.
    /// </summary>
    protected bool? _isAllowed = false;
    public bool? IsAllowed
    {
      get
      {
        return _isAllowed;
      }
      set // just set value
      {
        _isAllowed = value;
      }
    }
    public bool IsExistingAndUnchangedMapping { get; set; }
    public string Tooltip { get { return Caption; } }

    public bool HandleExpandedChanged()
    {
      return false; // no pre-processing needed for 'ExpandedChanged'
    }

    /// <summary>
    /// Gives an empty, caption-less node with no parent and an empty Dependencies collection.
    /// </summary>
    public static ParameterDataTypeHierarchyItem GetRootLevel()
    {
      ParameterDataTypeHierarchyItem rootLevel = new ParameterDataTypeHierarchyItem()
      {
        Caption = string.Empty,
        Parent = null,
        Dependencies = new ObservableCollection<IGenericHierarchyBaseData>()
      };

      return rootLevel;
    }

    public static ParameterDataTypeHierarchyItem MapToGuardianParameterDataTypeHierarchyItem(string parameterDataType, IGenericHierarchyBaseData parentHierarchyItem)
    {
      string label = string.Empty;
      // Caption holds the label for display, while DataType keeps the raw id. This is why the id
      // walk and the caption walk in DisciplineHierarchyItem give different strings for the same
      // leaf.
      label = RevitUtils.GetLabelForParameterType(new ForgeTypeId(parameterDataType));
      ParameterDataTypeHierarchyItem disciplineHierarchyItem = new ParameterDataTypeHierarchyItem
      {
        Parent = parentHierarchyItem,
        DataType = parameterDataType,
        Caption = label,
        IsAllowed = true
      };

      return disciplineHierarchyItem;
    }
  }
}
