/*
 * View model for a dialog where a user edits a personal override password that sits alongside a
 * company-wide one. One factory builds it from a settings object and the other from a plain
 * existing password, and each fills the entered password from its baseline. Setters store values
 * only when they change, then raise change notifications for themselves and for the computed
 * properties that read them. IsInValidState reruns CheckValidity on every read, which reports
 * whether a non-blank entry differs from the available baseline.
 */
using System.Windows.Markup;
using Soap.Models;
using Soap.MVVM;
using Soap.Extensions;

namespace Soap.CompanySettings
{
  public class EditPasswordViewModel : ViewModelBase
  {
    #region Fields

    /// <summary>
    /// Settings the dialog started from when built by the settings-based factory; its override
    /// password is one baseline CheckValidity compares against.
    /// </summary>
    UserInteractionSettings _originalUserInteractionSettings;
    string _userOverwrittenPassword;
    /// <summary>
    /// Baseline password when built by the string-based factory; the settings-based factory never
    /// assigns it, so it stays null there.
    /// </summary>
    string _existingPassword;
    string _companyUserInteractionOverwrittenPassword;
    string _invalidStateMessage;

    #endregion

    #region properties

    UserInteractionSettings originalUserInteractionSettings
    {
      get => _originalUserInteractionSettings;
      set
      {
        // Equality guard: assigning the same value again returns early and raises no change
        // notifications.
        if (Equals(_originalUserInteractionSettings, value)) {
          return;
        }

        _originalUserInteractionSettings = value;
        
        OnPropertyChanged(nameof(IsInValidState));
        OnPropertyChanged(nameof(originalUserInteractionSettings));
      }
    }

    public string UserOverwrittenPassword
    {
      get => _userOverwrittenPassword; 
      set
      {
        if (string.Equals(_userOverwrittenPassword, value)) {
          return;
        }

        _userOverwrittenPassword = value;
        
        // Both computed properties read this value, so they are announced as changed for bindings
        // to query them again.
        OnPropertyChanged(nameof(IsOverwrittenPasswordDifferentThenCompany));
        OnPropertyChanged(nameof(IsInValidState));
        OnPropertyChanged(nameof(UserOverwrittenPassword));
        RefreshProperty("UserOverwrittenPassword");
        RefreshProperty("IsOverwrittenPasswordDifferentThenCompany");
      }
    }
    
    string ExistingPassword
    {
      get => _existingPassword;
      set
      {
        if (string.Equals(_existingPassword, value)) {
          return;
        }
        
        _existingPassword = value;
        
        OnPropertyChanged(nameof(IsInValidState));
        OnPropertyChanged(nameof(ExistingPassword));
      }
    }

    public string CompanyUserInteractionOverwrittenPassword
    {
      get => _companyUserInteractionOverwrittenPassword;
      set
      {
        if (string.Equals(_companyUserInteractionOverwrittenPassword, value)) {
          return;
        }
        
        _companyUserInteractionOverwrittenPassword = value;
        
        OnPropertyChanged(nameof(IsOverwrittenPasswordDifferentThenCompany));
        OnPropertyChanged(nameof(CompanyUserInteractionOverwrittenPassword));
      }
    }

    /// <summary>
    /// User has de ability to overwrite a single behavior of a given company wide interaction setting
    /// This triggers the overwrite behavior resulting in a change that should be saved
    /// </summary>
    public bool
      IsOverwrittenPasswordDifferentThenCompany
    {
      get
      {
        // For example, company "abc" and user "xyz" gives true, while user "abc" gives false; a
        // null or empty company password gives false whatever the user entered.
        return !string.IsNullOrEmpty(CompanyUserInteractionOverwrittenPassword) &&
               !string.Equals(UserOverwrittenPassword, CompanyUserInteractionOverwrittenPassword);
      }
    }

    public static EditPasswordViewModel Create(UserInteractionSettings originalUserInteractionSettings, string companyUserInteractionOverwrittenPassword)
    {
      // Properties are assigned in the listed order inside the initializer; IsInValidState is
      // computed on each read, so this order does not change its result.
      return new EditPasswordViewModel {
        UserOverwrittenPassword = originalUserInteractionSettings.UserInteractionOverridePassword,
        originalUserInteractionSettings = originalUserInteractionSettings,
        CompanyUserInteractionOverwrittenPassword = companyUserInteractionOverwrittenPassword
      };
    }
    
    public static EditPasswordViewModel Create(string existingPassword, string companyUserInteractionOverwrittenPassword)
    {
      return new EditPasswordViewModel {
        UserOverwrittenPassword = existingPassword,
        ExistingPassword = existingPassword,
        CompanyUserInteractionOverwrittenPassword = companyUserInteractionOverwrittenPassword
      };
    }

    #endregion

    #region methods for UI validation

    [DependsOn("UserBehaviorOverridePassword")]
    public bool IsInValidState
    {
      get
      {
        // Each read reruns the check, which also resets InvalidStateMessage and so may raise its
        // change notification.
        return CheckValidity();
      }
    }

    public string InvalidStateMessage
    {
      get => _invalidStateMessage;
      set
      {
        if (string.Equals(_invalidStateMessage, value)) {
          return;
        }
        
        _invalidStateMessage = value;
        
        OnPropertyChanged(nameof(InvalidStateMessage));
        RefreshProperty("InvalidStateMessage");
      }
    }

    bool CheckValidity()
    {
      InvalidStateMessage = string.Empty;
      
      // Null, empty or whitespace-only entries are invalid regardless of either baseline.
      if (!string.IsNullOrWhiteSpace(UserOverwrittenPassword)) {
        if (originalUserInteractionSettings != null) {
          // An entry that differs from the settings' stored override password is valid at once; an
          // equal one falls through to the ExistingPassword comparison below.
          if (!string.Equals(UserOverwrittenPassword, originalUserInteractionSettings?.UserInteractionOverridePassword)) {
            return true;
          }
        }

        // For example, existing "old" and entered "new" gives true, while entered "old" gives
        // false.
        if (!string.Equals(ExistingPassword, UserOverwrittenPassword)) {
          return true;
        }
        
        return false;
      }
      return false;
    }

    #endregion
  }
}
