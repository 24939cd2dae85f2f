/*
 * Defines a tree node that groups parameter selection items, either under a plain group name or
 * for a Revit family. For family nodes that are not the owner family, the caption gains a family
 * file suffix. Children of family nodes are loaded lazily: on expansion, a single non-checkable
 * placeholder child is replaced by parameters read from the family, which is opened for editing
 * from its owner document. Property setters return early on unchanged values and otherwise raise
 * notifications through RefreshProperty, including for Caption when a value it depends on changes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Models;
using Soap.Utils;
using Soap.VisualHierarchy;

namespace Soap.Tools.ParameterPrompt
{
    public class ParameterSelectionGroupItem : ParameterSelectionItemBase
    {
        #region Fields

        private ParameterPromptSelectionSchema _savedParameterSettingsOnLoad;
        private string _groupName;
        private bool _isFamilyNode;
        private bool _isOwnerFamilyNode;
        private ElementId _familyId;
        private Document _familyOwnerDocument;

        #endregion


        #region Properties

        public ParameterPromptSelectionSchema SavedParameterSettingsOnLoad
        {
            get => _savedParameterSettingsOnLoad;
            set
            {
                if (Equals(_savedParameterSettingsOnLoad, value))
                {
                    return;
                }

                _savedParameterSettingsOnLoad = value;
                RefreshProperty(nameof(SavedParameterSettingsOnLoad));
            }
        }

        /// <summary>
        /// DisplayName for this item
        /// </summary>
        public string GroupName
        {
            get => _groupName;
            set
            {
                if (string.Equals(_groupName, value))
                {
                    return;
                }

                _groupName = value;
                // Caption is computed from GroupName, so bound views must also be told that
                // Caption changed.
                RefreshProperty(nameof(Caption));
                RefreshProperty(nameof(GroupName));
            }
        }



        /// <summary>
        /// Displayed in Treeview
        /// </summary>
        public override string Caption
        {
            get
            {
                // Only a family node that is not the owner gets the suffix, and only when it is
                // not already present. For example, GroupName "Door" with IsFamilyNode true and
                // IsOwnerFamilyNode false shows "Door" plus the suffix. Owner nodes and plain
                // groups show GroupName unchanged.
                return IsFamilyNode && !IsOwnerFamilyNode
                    ? GroupName.AppendIfNotPresent(DocumentInformation.RFA)
                    : GroupName;
            }
            set => GroupName = value;
        }


        /// <summary>
        /// Group nodes are containers and are never treated as concrete parameter items.
        /// </summary>
        public override bool IsConcreteItem => false;

        /// <summary>
        /// Represents a Document that has been opened as part of the selection list generation process so that item values can be updated and/or read without having to explicitly open the Family. 
        /// </summary>
        public bool IsFamilyNode
        {
            get => _isFamilyNode;
            set
            {
                if (_isFamilyNode == value)
                {
                    return;
                }

                _isFamilyNode = value;
                // Caption depends on this flag, so its notification is raised as well.
                RefreshProperty(nameof(Caption));
                RefreshProperty(nameof(IsFamilyNode));
            }
        }

        public bool IsOwnerFamilyNode
        {
            get => _isOwnerFamilyNode;
            set
            {
                if (_isOwnerFamilyNode == value)
                {
                    return;
                }

                _isOwnerFamilyNode = value;
                RefreshProperty(nameof(Caption));
                RefreshProperty(nameof(IsOwnerFamilyNode));
            }
        }

        public ElementId FamilyId
        {
            get => _familyId;
            set
            {
                if (_familyId == value)
                {
                    return;
                }

                _familyId = value;
                RefreshProperty(nameof(FamilyId));
            }
        }

        public Document FamilyOwnerDocument
        {
            get => _familyOwnerDocument;
            set
            {
                if (Equals(_familyOwnerDocument, value))
                {
                    return;
                }

                _familyOwnerDocument = value;
                RefreshProperty(nameof(FamilyOwnerDocument));
            }
        }

        #endregion


        #region  Constructors

        public ParameterSelectionGroupItem(ParameterSelectionItemBase parent, ParameterPromptSelectionSchema savedParameterSettingsOnLoad)
        {
            Parent = parent;
            SavedParameterSettingsOnLoad = savedParameterSettingsOnLoad;
            // A group starts out not checkable itself.
            IsCheckableItem = false;
        }
        #endregion


        #region Methods

        public override bool HandleExpandedChanged()
        {
            var firstDependency = Dependencies.FirstOrDefault();
            var appendedSelectionGroups = false;

            // Loading runs only while the node holds exactly one non-checkable child, which acts
            // as a placeholder. After real items are appended, this check fails unless exactly one
            // non-checkable item was added.
            if (IsFamilyNode && firstDependency != null && Dependencies.Count == 1 && !firstDependency.IsCheckableItem)
            {
                // The placeholder is cleared before the family is looked up. If the family is
                // missing, invalid or not editable, the node ends up with no children and false is
                // returned.
                Dependencies?.Clear();
                
                if (FamilyOwnerDocument?.GetElement(FamilyId) is Family family && family.IsValidObject && family.IsEditable)
                {
                    // Records whether the family was already open in the UI, which decides whether
                    // the document opened below may be closed afterwards.
                    var familyIsOpenWhenStarted = RevitUtils.IsFamilyOpenInRevitUI(FamilyOwnerDocument, family.Name);
                    // EditFamily opens the family's own document so its parameters can be read.
                    var familyDocument = FamilyOwnerDocument.EditFamily(family);
                    
                    try
                    {
                        appendedSelectionGroups = ParameterSelectionGroupItem.AppendFamilyInstanceParameter(this, family, familyDocument);
                    }
                    finally
                    {
                        // The close sits in the finally block, so it also runs when loading
                        // throws. It closes without saving, and only when the family was not open
                        // before, so a family the user already had open stays open.
                        if (!familyIsOpenWhenStarted)
                        {
                            familyDocument.Close(false);
                        }
                    }
                }
            }

            return appendedSelectionGroups;
        }


        internal static bool AppendFamilyInstanceParameter(ParameterSelectionGroupItem group, Family family, Document familyDocument)
        {
            // Saved settings are read from the family element in the owner document, while the
            // parameters themselves are read from the family document.
            var savedSettings = ParameterPromptExtensibleStorage.GetParameterSelectionSettings(family);
            var selectionItems = ParameterSelectionListSource.LoadFamilyInstanceParameters(familyDocument, group, savedSettings);

            selectionItems.ForEach(x => group.Dependencies.Add(x));

            if (selectionItems == null || !selectionItems.Any())
            {
                // With no items loaded, the group is marked non-checkable and the change is
                // announced explicitly.
                group.IsCheckableItem = false;
                group.RefreshProperty(nameof(group.IsCheckableItem));
            }

            // True only when at least one item was appended to the group.
            return selectionItems?.Any() == true;
        }
        #endregion
    }
}
