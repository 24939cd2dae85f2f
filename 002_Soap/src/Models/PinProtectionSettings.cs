/*
 * Serializable, change-notifying set of nullable pin-protection flags plus a nested
 * UnpinProtectionSettings object. Every setter skips when Equals reports the same value; otherwise
 * it stores the value and raises OnPropertyChanged. AreEqual compares two instances field by
 * field, AcquireValues copies another instance's values into this one, and GetDefault gives all
 * flags false with default unpin settings.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Utils;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Soap.Models
{
  [Serializable]
  public class PinProtectionSettings : NotifyPropertyBase
  {
    /// <summary>
    /// Null is a third state separate from false. The lifted == used in AreEqual treats null ==
    /// null as equal and null == false as different.
    /// </summary>
    private bool? _isPinProtectionAllowedForOtherUsers;
    [JsonProperty(PropertyName = "IsPinProtectionAllowedForOtherUsers")]
    public bool? IsPinProtectionAllowedForOtherUsers
    {
      get { return _isPinProtectionAllowedForOtherUsers; }
      // The early return means reassigning the current value, for example in AcquireValues, raises
      // no change notification.
      set { if (Equals(_isPinProtectionAllowedForOtherUsers, value)) return; _isPinProtectionAllowedForOtherUsers = value; OnPropertyChanged(); }
    }

    private bool? _repinProtectedElementsWhenOpeningProjects;
    [JsonProperty(PropertyName = "RepinProtectedElementsWhenOpeningProjects")]
    public bool? RepinProtectedElementsWhenOpeningProjects
    {
      get { return _repinProtectedElementsWhenOpeningProjects; }
      set { if (Equals(_repinProtectedElementsWhenOpeningProjects, value)) return; _repinProtectedElementsWhenOpeningProjects = value; OnPropertyChanged(); }
    }

    private bool? _promptToPinAndProtectAfterImportingCAD;
    [JsonProperty(PropertyName = "PromptToPinAndProtectAfterImportingCAD")]
    public bool? PromptToPinAndProtectAfterImportingCAD
    {
      get { return _promptToPinAndProtectAfterImportingCAD; }
      set { if (Equals(_promptToPinAndProtectAfterImportingCAD, value)) return; _promptToPinAndProtectAfterImportingCAD = value; OnPropertyChanged(); }
    }

    private bool? _promptToPinAndProtectAfterCopyOrMonitoring;
    [JsonProperty(PropertyName = "PromptToPinAndProtectAfterCopyOrMonitoring")]
    public bool? PromptToPinAndProtectAfterCopyOrMonitoring
    {
      get { return _promptToPinAndProtectAfterCopyOrMonitoring; }
      set { if (Equals(_promptToPinAndProtectAfterCopyOrMonitoring, value)) return; _promptToPinAndProtectAfterCopyOrMonitoring = value; OnPropertyChanged(); }
    }

    private bool? _promptToPinAndProtectAfterLinkingRevit;
    [JsonProperty(PropertyName = "PromptToPinAndProtectAfterLinkingRevit")]
    public bool? PromptToPinAndProtectAfterLinkingRevit
    {
      get { return _promptToPinAndProtectAfterLinkingRevit; }
      set { if (Equals(_promptToPinAndProtectAfterLinkingRevit, value)) return; _promptToPinAndProtectAfterLinkingRevit = value; OnPropertyChanged(); }
    }

    /// <summary>
    /// AcquireValues assigns a DeepClone result here rather than the source object itself.
    /// </summary>
    private UnpinProtectionSettings _unpinProtectionSettings;
    [JsonProperty(PropertyName = "UnpinProtectionSettings")]
    public UnpinProtectionSettings UnpinProtectionSettings
    {
      get { return _unpinProtectionSettings; }
      set { if (Equals(_unpinProtectionSettings, value)) return; _unpinProtectionSettings = value; OnPropertyChanged(); }
    }

    /// <summary>
    /// Both null gives true, exactly one null gives false, and otherwise every flag must match and
    /// the nested settings are compared by UnpinProtectionSettings.AreEqual.
    /// </summary>
    internal static bool AreEqual(PinProtectionSettings one, PinProtectionSettings two)
    {
      bool areEqual = false;

      if (one != null && two != null)
      {
        areEqual = one.IsPinProtectionAllowedForOtherUsers == two.IsPinProtectionAllowedForOtherUsers
          && one.RepinProtectedElementsWhenOpeningProjects == two.RepinProtectedElementsWhenOpeningProjects
          && one.PromptToPinAndProtectAfterImportingCAD == two.PromptToPinAndProtectAfterImportingCAD
          && one.PromptToPinAndProtectAfterCopyOrMonitoring == two.PromptToPinAndProtectAfterCopyOrMonitoring
          && one.PromptToPinAndProtectAfterLinkingRevit == two.PromptToPinAndProtectAfterLinkingRevit
          && UnpinProtectionSettings.AreEqual(one.UnpinProtectionSettings, two.UnpinProtectionSettings);
      }
      else if (one == null && two == null)
      {
        areEqual = true;
      }

      return areEqual;
    }

    /// <summary>
    /// A null source leaves every value unchanged. Each copy goes through a setter, so
    /// notifications fire only for values that actually differ.
    /// </summary>
    internal void AcquireValues(PinProtectionSettings clonedSettings)
    {
      if (clonedSettings != null)
      {
        IsPinProtectionAllowedForOtherUsers = clonedSettings.IsPinProtectionAllowedForOtherUsers;
        RepinProtectedElementsWhenOpeningProjects = clonedSettings.RepinProtectedElementsWhenOpeningProjects;
        PromptToPinAndProtectAfterImportingCAD = clonedSettings.PromptToPinAndProtectAfterImportingCAD; ;
        PromptToPinAndProtectAfterCopyOrMonitoring = clonedSettings.PromptToPinAndProtectAfterCopyOrMonitoring;
        PromptToPinAndProtectAfterLinkingRevit = clonedSettings.PromptToPinAndProtectAfterLinkingRevit;
        UnpinProtectionSettings = SoapCommonUtils.DeepClone(clonedSettings.UnpinProtectionSettings);
      }
    }

    /// <summary>
    /// Flags are false, not null, so a default instance is not AreEqual to one built with the
    /// parameterless constructor, whose flags are all null.
    /// </summary>
    public static PinProtectionSettings GetDefault()
    {
      return new PinProtectionSettings
      {
        IsPinProtectionAllowedForOtherUsers = false,
        RepinProtectedElementsWhenOpeningProjects = false,
        PromptToPinAndProtectAfterImportingCAD = false,
        PromptToPinAndProtectAfterCopyOrMonitoring = false,
        PromptToPinAndProtectAfterLinkingRevit = false,
        UnpinProtectionSettings = UnpinProtectionSettings.GetDefault()
      };
    }

    [SuppressMessage("Style", "IDE0019:Use pattern matching", Justification = "<Pending>")]
    public PinProtectionSettings()
    {
    }

    /// <summary>
    /// Every parameter defaults to null, so calling this with no arguments gives the same state as
    /// the parameterless constructor. Because the fields start null, null arguments raise no
    /// notification.
    /// </summary>
    public PinProtectionSettings(bool? isPinProtectionAllowedForOtherUsers = default, bool? repinProtectedElementsWhenOpeningProjects = default,
      bool? promptToPinAndProtectAfterImportingCAD = default, bool? promptToPinAndProtectAfterCopyOrMonitoring = default, bool? promptToPinAndProtectAfterLinkingRevit = default,
      UnpinProtectionSettings unpinProtectionSettings = null)
    {
      IsPinProtectionAllowedForOtherUsers = isPinProtectionAllowedForOtherUsers;
      RepinProtectedElementsWhenOpeningProjects = repinProtectedElementsWhenOpeningProjects;
      PromptToPinAndProtectAfterImportingCAD = promptToPinAndProtectAfterImportingCAD; ;
      PromptToPinAndProtectAfterCopyOrMonitoring = promptToPinAndProtectAfterCopyOrMonitoring;
      PromptToPinAndProtectAfterLinkingRevit = promptToPinAndProtectAfterLinkingRevit;
      UnpinProtectionSettings = unpinProtectionSettings;
    }
  }
}
