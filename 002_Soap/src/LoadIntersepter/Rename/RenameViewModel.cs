/*
 * Drives a modal rename dialog. A constructor gathers the names already taken, seeds NewName with
 * the previous name, wires RenameCommand and then blocks in ShowRenameDialog until the view
 * closes. Each change to NewName runs HandleNameUpdated, which sets TakenNameClueMessage and,
 * through it, the proceed button caption. CanRenameItem separately sets NewNameValidationMessage
 * and, for renames from properties, rewrites DestinationPIWithId before checking mapping rules.
 * RenameItem trims the name, rechecks cloud properties against the document, and closes the view
 * with a true result unless a clash message remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using Soap.GuardianPropertyContract;

namespace Soap.LoadIntersepter.Rename
{
  public class RenameViewModel : ViewModelBase
  {
    #region BackingFields

    private string _newName;
    private RenameView renameView;
    private bool createSavedMapping;
    private string newNameValidationMessage;
    private string takenNameClueMessage;
    private PropertyIdentifierWithItemElementId destinationPIWithId;
    private bool allowSavedMapping;
    private List<string> allOtherTakenNames;
    private IPropertyItem selectedEntity;
    private bool forReviewChanges;
    private bool renameFromProperties;
    private bool _showMappingCheckBox;

    #endregion //BackingFields


    #region Public Properties

    public string PreviousName { get; }

    public string NewName
    {
      get => _newName;
      set
      {
        if (string.Equals(_newName, value))
        {
          return;
        }
        _newName = value;
        RefreshProperty(nameof(NewName));
        // The clash check runs after the change notification on every distinct value, including
        // the value the constructors seed.
        HandleNameUpdated();
      }
    }

    private RenameView RenameView
    {
      get => renameView;
      set
      {
        if (Equals(renameView, value))
        {
          return;
        }
        renameView = value;
        RefreshProperty(nameof(RenameView));
      }
    }

    public bool CreateSavedMapping
    {
      get => createSavedMapping;
      set
      {
        if (createSavedMapping == value)
        {
          return;
        }
        createSavedMapping = value;
        RefreshProperty(nameof(CreateSavedMapping));
      }
    }


    public string NewNameValidationMessage
    {
      get => newNameValidationMessage;
      set
      {
        if (string.Equals(newNameValidationMessage, value))
        {
          return;
        }
        newNameValidationMessage = value;
        RefreshProperty(nameof(NewNameValidationMessage));
      }
    }


    public string TakenNameClueMessage
    {
      get => takenNameClueMessage;
      set
      {
        if (string.Equals(takenNameClueMessage, value))
        {
          return;
        }
        takenNameClueMessage = value;
        // ProceedButtonCaption depends on this message, so bound views are told to re-read the
        // caption as well.
        RefreshProperty(nameof(ProceedButtonCaption));
        RefreshProperty(nameof(TakenNameClueMessage));
      }
    }

    private PropertyIdentifierWithItemElementId DestinationPIWithId
    {
      get => destinationPIWithId;
      set
      {
        if (Equals(destinationPIWithId, value))
        {
          return;
        }
        destinationPIWithId = value;
        RefreshProperty(nameof(DestinationPIWithId));
      }
    }

    public bool AllowSavedMapping
    {
      get => allowSavedMapping;
      set
      {
        if (allowSavedMapping == value)
        {
          return;
        }
        allowSavedMapping = value;
        RefreshProperty(nameof(AllowSavedMapping));
      }
    }

    public ActionRelayCommand RenameCommand { get; }

    private List<string> AllOtherTakenNames
    {
      get => allOtherTakenNames;
      set
      {
        if (Equals(allOtherTakenNames, value))
        {
          return;
        }
        allOtherTakenNames = value;
        RefreshProperty(nameof(AllOtherTakenNames));
      }
    }

    private IPropertyItem SelectedEntity
    {
      get => selectedEntity;
      set
      {
        if (Equals(selectedEntity, value))
        {
          return;
        }
        selectedEntity = value;
        RefreshProperty(nameof(SelectedEntity));
      }
    }

    public bool ForReviewChanges
    {
      get => forReviewChanges;
      set
      {
        if (forReviewChanges == value)
        {
          return;
        }
        forReviewChanges = value;
        RefreshProperty(nameof(ProceedButtonCaption));
        RefreshProperty(nameof(ForReviewChanges));
      }
    }

    /// <summary>
    /// The caption shows review changes only when both conditions hold; with ForReviewChanges true
    /// and no clash message it stays at Ok.
    /// </summary>
    public string ProceedButtonCaption => 
        ForReviewChanges
        && !string.IsNullOrEmpty(TakenNameClueMessage) 
        ? Resources.Common_ReviewChanges 
        : Resources.Common_Ok;

    private bool RenameFromProperties
    {
      get => renameFromProperties;
      set
      {
        if (renameFromProperties == value)
        {
          return;
        }
        renameFromProperties = value;
        RefreshProperty(nameof(RenameFromProperties));
      }
    }

    public bool ShowMappingCheckBox
    {
      get => _showMappingCheckBox;
      set
      {
        if (_showMappingCheckBox == value)
          return;

        _showMappingCheckBox = value;
        RefreshProperty(nameof(ShowMappingCheckBox));
        RefreshProperty("ShowMappingCheckBox");
      }
    }

    #endregion//Public Properties


    #region Construction
    /// <summary>
    /// Constructor for Rename via Properties
    /// </summary>
    public RenameViewModel(IPropertyItem interseptedEntity, string previousName, bool allowSavedMapping, Window parentWindow, bool forReviewChanges = false)
    {
      RenameFromProperties = true;
      ShowMappingCheckBox = true;
      SelectedEntity = interseptedEntity;
      // The other taken names are stored sorted ascending; if the entity or its lookup yields
      // null, the list stays null and HandleNameUpdated then clears any clash message.
      AllOtherTakenNames = interseptedEntity?.GetOtherTakenNames(interseptedEntity?.DocumentEntityManager)?.OrderBy(x => x)?.ToList();
      ForReviewChanges = forReviewChanges;
      PreviousName = previousName;
      // ForReviewChanges and AllOtherTakenNames are assigned before this line because setting
      // NewName immediately runs HandleNameUpdated, which reads them.
      NewName = previousName;
      DestinationPIWithId = interseptedEntity.UPI.AsPropertyIdentifierWithItemElementId();
      AllowSavedMapping = allowSavedMapping;
      CreateSavedMapping = allowSavedMapping;
      RenameCommand = new ActionRelayCommand(RenameItem, CanRenameItem);
      // The dialog opens only when a destination identifier was derived from the entity's UPI;
      // otherwise the constructor logs and returns without showing anything.
      if (DestinationPIWithId != null)
      {
        ShowRenameDialog(parentWindow);
      }
      else //Missing valid UPI, log details
      {
        DiagnosticLogging.Instance.LogIfEnabled(() => $"DestPINullOnRename, param: interseptedEntity: {previousName}");
      }
    }
    /// <summary>
    /// Constructor for Rename via Add-ins
    /// </summary>
    public RenameViewModel(string currentName, List<string> existingNames, Window parentWindow)
    {
      PreviousName = currentName;
      NewName = currentName;
      AllOtherTakenNames = existingNames;
      RenameCommand = new ActionRelayCommand(RenameItem, CanRenameItem);
      ShowRenameDialog(parentWindow);
    }
    #endregion

    /// <summary>
    /// DataContext is set before ShowDialog so bindings resolve on open; ShowDialog blocks, so the
    /// constructor returns only after the dialog closes.
    /// </summary>
    private void ShowRenameDialog(Window parentWindow)
    {
      RenameView = new RenameView(parentWindow);
      AssociatedWindow = RenameView;
      RenameView.DataContext = this;
      RenameView.ShowDialog();
    }

    private void RenameItem()
    {
      if (RenameView == null)
        return;
      // Reassigning the trimmed value re-runs HandleNameUpdated when trimming changed the text.
      NewName = NewName?.Trim();
      // The extra document lookup applies only to cloud properties that have no clash message yet.
      if (SelectedEntity != null && SelectedEntity.IsCloudProperty && string.IsNullOrEmpty(TakenNameClueMessage))
      {
        var newCpch = SelectedEntity.UPI.AsPropertyIdentifier();
        newCpch.ItemName = NewName;
        // A match whose unique id differs from this entity's own id is a different cloud property
        // already using the name, so that name joins the taken list and the clash check runs
        // again.
        if (SelectedEntity.GetMatchingElementFromDocument(SelectedEntity.Context?.DocumentEntityManager?.DocumentWrapper, newCpch, true, true, out _, null, false) is CloudProperty nameConfilctCp && !string.Equals(SelectedEntity.GetCloudPropertyUniqueId(), nameConfilctCp.CloudPropertyGuid))
        {
          AllOtherTakenNames.Add(nameConfilctCp.PropertyBasicInfo.PropertyName);
          HandleNameUpdated();
          // On this path RenameFromProperties is true, so HandleNameUpdated sets a message only
          // when ForReviewChanges is set. Without it the dialog still closes, and the added name
          // remains in the list either way.
          if (!string.IsNullOrEmpty(TakenNameClueMessage))
          {
            return;
          }          
        }        
      }
      // Both the view model's and the view's results are set true before closing.
      DialogResult = true;
      RenameView.DialogResult = true;
      RenameView.Close();
    }

    /// <summary>
    /// Names are compared case-insensitively, so "Wall" clashes with a taken "wall". Blank names or
    /// a null list clear the message.
    /// </summary>
    public void HandleNameUpdated()
    {
      if (!string.IsNullOrWhiteSpace(NewName) && AllOtherTakenNames != null)
      {
        if (ForReviewChanges && AllOtherTakenNames.Any(x => string.Equals(x, NewName, StringComparison.OrdinalIgnoreCase)))
        {
          // SelectedEntity is dereferenced here; ForReviewChanges can only be true through the
          // properties constructor, which assigns the entity.
          string existingPropertiesMessage = SelectedEntity.IsCloudProperty
            ? Resources.RenameView_ExistingPropertyMessage_inCloud
            : Resources.RenameView_ExistingPropertyMessage_inProject;

          // The format receives the new name first and the previous name second.
          TakenNameClueMessage = string.Format(existingPropertiesMessage, NewName, PreviousName);
        }        
        else if (!RenameFromProperties && AllOtherTakenNames.Any(x => string.Equals(x, NewName, StringComparison.OrdinalIgnoreCase)))
        {
          TakenNameClueMessage = string.Format(Resources.ProjectCentral_ProjectGlance_NameAlreadyExists, NewName);          
        }
        else
        {
          TakenNameClueMessage = null;
        }
      }
      else
      {
        TakenNameClueMessage = null;
      }
      // The caption is refreshed even when the message setter returned early on an equal value.
      RefreshProperty(nameof(ProceedButtonCaption));
    }

    /// <summary>
    /// Returns true only for a non-blank name that differs from the previous one, passes
    /// IsValidRevitName and, for renames from properties, is valid for mapping. Every path also
    /// sets NewNameValidationMessage as a side effect.
    /// </summary>
    private bool CanRenameItem()
    {
      if (!string.IsNullOrWhiteSpace(NewName))
      {
        // The comparison is ordinal and on untrimmed text, so "wall" against "Wall" or "Wall "
        // against "Wall" counts as a change.
        if (NewName != PreviousName)
        {
          if (NewName.IsValidRevitName(SelectedEntity?.PropertyType, SelectedEntity?.IsBuiltInCategotyItem ?? false))
          {
            if (RenameFromProperties)
            {
              // The shared destination identifier is changed on every query. Clearing both ids
              // makes the mapping check judge the new name rather than the ids taken from the
              // original UPI.
              DestinationPIWithId.ItemName = NewName?.Trim();
              DestinationPIWithId.ItemElementId = null;
              DestinationPIWithId.SubCategoryId = null;
              if (MappingHelper.IsValidForMapping(DestinationPIWithId, true, false))
              {
                NewNameValidationMessage = string.Empty;
                return true;
              }
              NewNameValidationMessage = Resources.AddEditMappingView_Validation_MappingToThisPropertyNotAllowed;
              return false;
            }

            NewNameValidationMessage = string.Empty;
            return true;
          }
          // An invalid name falls through to return false with this message shown.
          NewNameValidationMessage = Resources.RenameViewModel_InvalidNameCharacters;
        }
        else
        {
          // An unchanged or blank name disables the command without showing an error text.
          NewNameValidationMessage = string.Empty;
        }
      }
      else
      {
        NewNameValidationMessage = string.Empty;
      }      

      return false;
    }
  }
}
