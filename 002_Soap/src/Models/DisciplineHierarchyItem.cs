/*
 * Builds a two-level tree for a generic hierarchy view and reads the user's choices back from it.
 * The root has no caption, its children are one node per discipline, and each discipline node
 * holds parameter data-type leaves made by ParameterDataTypeHierarchyItem. Create first reduces
 * the raw data-type ids to unique (discipline, versionless id) pairs, then groups them by
 * discipline through MapToGuardianDisciplineHierarchyItem. The GetSelected methods walk the
 * view-side GenericHierarchyItem tree, whose Payload is one of these items, and collect allowed
 * leaves. GetSelectedDataTypeText turns those leaves into a one-line summary.
 */
using Soap.Models;
using Soap.Properties;
using Soap.Utils;
using Soap.VisualHierarchy;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Soap.Models
{
  public class DisciplineHierarchyItem : IGenericHierarchyBaseData, IGenericHierarchyConcreteData
  {
    public string GroupName { get { return Caption; } }
    public string Caption { get; set; }
    public string CaptionSortValue { get { return Caption; } }
    public string CaptionWithSuffix { get { return Caption; } }
    public bool IsConcreteItem { get { return true; } }
    /// <summary>
    /// True only when the collection is non-null and holds at least one element, so a root from
    /// GetRootLevel with its empty collection reports false.
    /// </summary>
    public bool HasDependencies { get => Dependencies?.Any() == true; }
    public bool IsLocked { get; set; }
    public ObservableCollection<IGenericHierarchyBaseData> Dependencies { get; set; }
    public IGenericHierarchyBaseData Parent { get; set; }
    public bool IsCheckableItem { get; set; } = true;
    /// <summary>
    /// Starts as false rather than null, so a discipline node is unchecked until the view sets it.
    /// </summary>
    protected bool? _isAllowed = false;
    public bool? IsAllowed
    {
      get
      {
        return _isAllowed;
      }
      set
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

    public static DisciplineHierarchyItem GetRootLevel()
    {
      DisciplineHierarchyItem rootLevel = new DisciplineHierarchyItem()
      {
        Caption = string.Empty,
        Parent = null,
        Dependencies = new ObservableCollection<IGenericHierarchyBaseData>()
      };

      return rootLevel;
    }

    public static DisciplineHierarchyItem Create(IEnumerable<string> dataTypes)
    {
      // A list of pairs is used instead of a dictionary because one discipline maps to many data
      // types. Each insert scans the whole list, so the cost grows with the square of the input
      // size.
      IList<KeyValuePair<string, string>> dataTypeList = new List<KeyValuePair<string, string>>();

      // dataTypes    may contain duplicates so we need to remove them
      //              we also need to remove all parts of the version, espt. the number
      //              so that the remaining tree is unique
      foreach (string dataType in dataTypes)
      {
        string discipline = RevitUtils.GetDisciplineName(dataType);
        string dataTypeWithoutVersionPart = ForgeTypeUtils.ForgeTypeId_WithoutVersionPart(dataType);

        // Two ids that differ only in the version part reduce to the same pair, so only the first
        // of them is kept.
        if (!dataTypeList.Any(x => x.Key == discipline && x.Value == dataTypeWithoutVersionPart))
        {
          dataTypeList.Add(new KeyValuePair<string, string>(discipline, dataTypeWithoutVersionPart));
        }
      }

      IEnumerable<string> disciplines = dataTypeList.Select(x => x.Key).Distinct();

      DisciplineHierarchyItem hierarchy = GetRootLevel();

      foreach (string discipline in disciplines)
      {
        // The parent passed is null, not the root, so discipline nodes do not link back to the
        // root object they are added to.
        hierarchy.Dependencies.Add(MapToGuardianDisciplineHierarchyItem(discipline, parentDisciplineHierarchyItem: null, dataTypeList));
      }

      return hierarchy;
    }

    public static DisciplineHierarchyItem MapToGuardianDisciplineHierarchyItem(string discipline, DisciplineHierarchyItem parentDisciplineHierarchyItem, IList<KeyValuePair<string, string>> dataTypeList)
    {
      DisciplineHierarchyItem disciplineHierarchyItem = new DisciplineHierarchyItem
      {
        Parent = parentDisciplineHierarchyItem,
        Caption = discipline,
        Dependencies = new ObservableCollection<IGenericHierarchyBaseData>()
      };

      // Each leaf receives the versionless id, so DataType values in the tree never carry the
      // removed version parts.
      foreach (string dataType in dataTypeList.Where(x => x.Key == discipline).Select(x => x.Value))
      {
        ParameterDataTypeHierarchyItem parameterDataTypeHierarchyItem = ParameterDataTypeHierarchyItem.MapToGuardianParameterDataTypeHierarchyItem(dataType, disciplineHierarchyItem);

        disciplineHierarchyItem.Dependencies.Add(parameterDataTypeHierarchyItem);
      }

      return disciplineHierarchyItem;
    }

    public static void GetSelectedParameterDataTypeIds(GenericHierarchyItem genericHierarchyItem, IList<string> selectedParameterDataTypeIds)
    {
      // A null node, or a node with null or empty Dependencies, adds nothing and returns at once.
      if (genericHierarchyItem?.Dependencies?.Any() != true)
      {
        return;
      }

      // The foreach casts each dependency to GenericHierarchyItem, so any other element type would
      // throw InvalidCastException.
      foreach (GenericHierarchyItem item in genericHierarchyItem.Dependencies)
      {
        // A node is skipped unless it is checked (true; both null and false fail the test) or one
        // of its direct children is checked. A partly checked discipline whose IsAllowed is null
        // is still walked when a child is true.
        if (item.IsAllowed != true && item.Dependencies?.Any(x => x.IsAllowed == true) != true)
        {
          continue;
        }

        IGenericHierarchyBaseData payload = item.Payload;

        // Discipline payloads contribute no id of their own; the method only recurses to reach
        // their leaves.
        if (payload is DisciplineHierarchyItem disciplineHierarchyItem)
        {
          GetSelectedParameterDataTypeIds(item, selectedParameterDataTypeIds);
        }
        else if (payload is ParameterDataTypeHierarchyItem parameterDataTypeHierarchyItem)
        {
          // The list may already hold ids from earlier calls or other disciplines, so an id is
          // added only once.
          if (!selectedParameterDataTypeIds.Contains(parameterDataTypeHierarchyItem.DataType))
          {
            selectedParameterDataTypeIds.Add(parameterDataTypeHierarchyItem.DataType);
          }
        }
      }
    }

    /// <summary>
    /// Walks the tree with the same skip and recursion rules as GetSelectedParameterDataTypeIds,
    /// but collects display captions instead of ids.
    /// </summary>
    public static void GetSelectedParameterDataTypeCaptions(GenericHierarchyItem genericHierarchyItem, IList<string> selectedParameterDataTypeCaptions)
    {
      if (genericHierarchyItem?.Dependencies?.Any() != true)
      {
        return;
      }

      foreach (GenericHierarchyItem item in genericHierarchyItem.Dependencies)
      {
        if (item.IsAllowed != true && item.Dependencies?.Any(x => x.IsAllowed == true) != true)
        {
          continue;
        }

        IGenericHierarchyBaseData payload = item.Payload;

        if (payload is DisciplineHierarchyItem disciplineHierarchyItem)
        {
          GetSelectedParameterDataTypeCaptions(item, selectedParameterDataTypeCaptions);
        }
        else if (payload is ParameterDataTypeHierarchyItem parameterDataTypeHierarchyItem)
        {
          if (!selectedParameterDataTypeCaptions.Contains(parameterDataTypeHierarchyItem.DataType))
          {
            selectedParameterDataTypeCaptions.Add(parameterDataTypeHierarchyItem.Caption);
          }
        }
      }
    }

    /// <summary>
    /// Summarises the selection for display by comparing the number of collected captions with the
    /// size of allDataTypes.
    /// </summary>
    public static string GetSelectedDataTypeText(GenericHierarchyItem disciplineParameterDataTypeHierarchy, IEnumerable<string> allDataTypes)
    {
      List<string> dataTypeList = new List<string>();
      GetSelectedParameterDataTypeCaptions(disciplineParameterDataTypeHierarchy, dataTypeList);
      string selectedDataTypeText = Resources.ViewFilters_ShowAll;

      // Example with five data types: 5 captions collected gives the show-all text, 0 gives an
      // empty string, 1 gives that caption, and 3 gives the multiple text. A null or empty
      // allDataTypes always gives the show-all text.
      if (allDataTypes?.Any() == true && dataTypeList.Count != allDataTypes.Count())
      {
        if (dataTypeList.Count == 0)
        {
          selectedDataTypeText = "";
        }
        else if (dataTypeList.Count == 1)
        {
          selectedDataTypeText = dataTypeList[0];
        }
        else
        {
          selectedDataTypeText = Resources.ViewFilters_Multiple;
        }
      }

      return selectedDataTypeText;
    }
  }
}
