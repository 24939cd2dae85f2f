/*
 * Serializable, change-notifying container that pairs a parameter definition with a list of
 * categories. Each setter returns early when Equals finds the value unchanged; otherwise it stores
 * the value and raises OnPropertyChanged.
 */
using Soap.MVVM;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Soap.Utils;
using System.Xml.Serialization;

namespace Soap.Models
{
  [Serializable]
  public class ParameterPropertyDetails : NotifyPropertyBase
  {
    private IList<GuardianCategory> _categories;
    [JsonProperty(PropertyName = "Categories")]
    public IList<GuardianCategory> Categories
    {
      get { return _categories; }
      set { if (Equals(_categories, value)) return; _categories = value; OnPropertyChanged(); }
    }

    private GuardianParameterDefinition _guardianParameterDefinition;
    [JsonProperty(PropertyName = "GuardianParameterDefinition")]
    public GuardianParameterDefinition GuardianParameterDefinition
    {
      get { return _guardianParameterDefinition; }
      set { if (Equals(_guardianParameterDefinition, value)) return; _guardianParameterDefinition = value; OnPropertyChanged(); }
    }

    /// <summary>
    /// Only the definition feeds the hash, so instances that differ only in Categories hash the
    /// same. With a null definition the result is 17*31+19 = 546.
    /// </summary>
    public int GetCustomHashCode()
    {
      unchecked
      {
        int hash = 17;
        hash = (hash * 31) + (GuardianParameterDefinition == null ? 19 : GuardianParameterDefinition.GetCustomHashCode());
        return hash;
      }
    }

    [SuppressMessage("Style", "IDE0019:Use pattern matching", Justification = "<Pending>")]
    public ParameterPropertyDetails()
    {
    }

    /// <summary>
    /// Both values go through the setters. Because the fields start null, passing null raises no
    /// change notification.
    /// </summary>
    public ParameterPropertyDetails(IList<GuardianCategory> categories = null, GuardianParameterDefinition guardianParameterDefinition = null)
    {
      Categories = categories;
      GuardianParameterDefinition = guardianParameterDefinition;
    }
  }
}
