/*
 * Abstract view-model base for a suggestion shown while loads are intercepted. It pairs a source
 * explorer context with a cloned one, together with original and cloned lists of related property
 * items. The constructor sets the source side and binds the confirm command. The cloned context,
 * cloned items, owner window and context commands are assigned afterwards. Confirming copies
 * modified mappings from the cloned context's session mapping set back into the source's. Derived
 * classes supply the title and may override the validation, initialization, inflation and
 * tree-expansion hooks.
 */
using Autodesk.Revit.UI;
using MelreNix.Model;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Soap.LoadIntersepter.Suggestions
{
    public abstract class SuggestionInfoBase : ViewModelBase
    {
        public abstract string Title { get; }

        private SuggestionRuleType _SuggestionRuleType;

        public SuggestionRuleType SuggestionRuleType
        {
            get { return _SuggestionRuleType; }
            set
            {
                // The equality check skips the refresh when the same value is assigned again, so
                // bindings see no redundant updates; the other setters follow the same pattern.
                if (_SuggestionRuleType == value)
                    return;
                _SuggestionRuleType = value;
                RefreshProperty(nameof(SuggestionRuleType));
            }
        }

        private ActionRelayCommand? _ConfirmChangesCommand;
        public ActionRelayCommand? ConfirmChangesCommand
        {
            get { return _ConfirmChangesCommand; }
            set
            {
                if (Object.Equals(_ConfirmChangesCommand, value))
                    return;
                _ConfirmChangesCommand = value;
                RefreshProperty(nameof(ConfirmChangesCommand));
            }
        }

        private PropertyType? _PropertyType;

        public PropertyType? PropertyType
        {
            get { return _PropertyType; }
            set 
            {
                // Nullable.Equals treats two nulls as equal and otherwise compares the underlying
                // values.
                if (Nullable.Equals(_PropertyType, value))
                    return;
                _PropertyType = value;
                // Both caption properties are computed from PropertyType, so they are refreshed
                // with it, on the UI thread.
                RefreshPropertiesOnUIThread(nameof(PropertyCaption), nameof(PropertyCaption_lower), nameof(PropertyType));
            }
        }

        public string? PropertyCaption
        {
            // Recomputed on every read from the static helper, so it has no backing field and
            // relies on the PropertyType setter for refreshes.
            get { return SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(PropertyType); }
        }

        public string? PropertyCaption_lower
        {
            get 
            {
                // When the Revit UI language is German the caption is returned with its casing
                // unchanged; for any other language it is lowercased, and a null caption stays
                // null.
                if (Global.REVIT_LANGUAGE == Autodesk.Revit.ApplicationServices.LanguageType.German)
                    return PropertyCaption;
                return PropertyCaption?.ToLower();
            }
        }

        private List<IPropertyItem>? _RelatedEntititesOriginal;
        public List<IPropertyItem>? RelatedEntititesOriginal
        {
            get { return _RelatedEntititesOriginal; }
            set
            {
                if (Object.Equals(_RelatedEntititesOriginal, value))
                    return;
                _RelatedEntititesOriginal = value;
                RefreshProperty(nameof(RelatedEntititesOriginal));
            }
        }

        private List<IPropertyItem>? _RelatedEntititesCloned;
        public List<IPropertyItem>? RelatedEntititesCloned
        {
            get { return _RelatedEntititesCloned; }
            set
            {
                if (Object.Equals(_RelatedEntititesCloned, value))
                    return;
                _RelatedEntititesCloned = value;
                RefreshProperty(nameof(RelatedEntititesCloned));
            }
        }

        /// <summary>
        /// Always false here; derived classes override it and call UserSelectionChanged when their
        /// selection state changes.
        /// </summary>
        public virtual bool HasUserMadeSelection { get; } = false;

        private PropertyExplorerContext? _SourceContext;
        public PropertyExplorerContext? SourceContext
        {
            get 
            { return _SourceContext; }
            set
            {
                if (Object.Equals(_SourceContext, value))
                    return;
                _SourceContext = value;
                RefreshProperty(nameof(SourceContext));
            }
        }

        private PropertyExplorerContext? _ClonedContext;
        public PropertyExplorerContext? ClonedContext
        {
            get { return _ClonedContext; }
            set
            {
                if (Object.Equals(_ClonedContext, value))
                    return;
                _ClonedContext = value;
                // GPM is read through ClonedContext, so it is refreshed together with it.
                RefreshPropertiesOnUIThread(nameof(GPM), nameof(ClonedContext));
            }
        }

        /// <summary>
        /// Null when there is no cloned context or it has no GuardianPropertyManager.
        /// </summary>
        public GuardianPropertyManager? GPM => ClonedContext?.GuardianPropertyManager;

        Window? _OwnerWindow = null;
        public Window? OwnerWindow
        {
            get { return _OwnerWindow; }
            set 
            {
                if (_OwnerWindow == value)
                    return;
                _OwnerWindow = value;
                RefreshProperty(nameof(OwnerWindow));
            }
        }

        /// <summary>
        /// The base accepts every suggestion; derived classes override this to add their own
        /// checks.
        /// </summary>
        public virtual bool IsValid() 
        {
            return true;
        }

        public virtual void ExplandContentView(IPropertyTreeRoot used, bool sortNodes)
        {
            // Delegates to the shared static expansion routine; sortNodes is passed through
            // unchanged.
            LoadIntersepterViewModel.ExpandAll(used, sortNodes);
        }

        ObservableCollection<ContextCommandViewModel>? _LoaderItemsContext;
        public ObservableCollection<ContextCommandViewModel>? LoaderItemsContext
        {
            get { return _LoaderItemsContext; }
            set 
            {
                if (Object.Equals(_LoaderItemsContext, value))
                    return;
                _LoaderItemsContext = value;
                RefreshProperty(nameof(LoaderItemsContext));
            }
        }

        /// <summary>
        /// Empty lifecycle hooks for derived classes; the base does nothing in either.
        /// </summary>
        public virtual void Init() { }

        public virtual void InflateObjects() { }

        /// <summary>
        /// Called by classes derived from <see cref="SuggestionInfoBase"/> when <see cref="HasUserMadeSelection"/> has an update.
        /// </summary>
        public void UserSelectionChanged()
        {
            RefreshProperty(nameof(HasUserMadeSelection));
        }

        /// <summary>
        /// ClonedContext is not set here, so ConfirmChanges has no effect until a cloned context
        /// with a session mapping set is assigned.
        /// </summary>
        public SuggestionInfoBase(PropertyType? propertyType, PropertyExplorerContext context, List<IPropertyItem>? relatedEntitiesOriginal) 
        {
            SourceContext = context;
            PropertyType = propertyType;
            RelatedEntititesOriginal = relatedEntitiesOriginal;

            // The command wraps the virtual ConfirmChanges, so overrides in derived classes run
            // when it executes.
            ConfirmChangesCommand = new ActionRelayCommand(ConfirmChanges);
        }

        protected virtual void ConfirmChanges()
        {
            // Both the cloned and the source session mapping sets must exist; if either is null,
            // confirming silently does nothing.
            if (ClonedContext?.GuardianPropertyManager?.SessionMappingSet != null)
            {
                 if (SourceContext?.GuardianPropertyManager?.SessionMappingSet != null)
                {
                    // Changes flow from clone to source: modified mappings in the cloned set are
                    // taken into the source set, using the call variant without the transitive
                    // check.
                    SourceContext.GuardianPropertyManager.SessionMappingSet.AcquireModifiedMappings_woTransitiveCheck(ClonedContext.GuardianPropertyManager.SessionMappingSet);
                }
            }
        }

    }
}
