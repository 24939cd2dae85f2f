/*
 * Holds settings for showing a property hierarchy: whether filtered items are shown, an item
 * filter, a parent filter, and flags for duplicate parents, mapped parents and hidden leaf-level
 * items. Each setter returns early when the new value equals the stored one, so change
 * notifications are raised only when a value actually changes.
 */
using System;
using Soap.GuardianPropertyContract;
using Soap.MVVM;

namespace Soap.VisualHierarchy
{
    public class PropertyDisplayContext : NotifyPropertyBase
    {
        /// <summary>
        /// Funnels every setter's change notification through OnPropertyChanged; callers pass the
        /// name with nameof, so a rename keeps the notified name in step.
        /// </summary>
        private void SoapProperty(string propertyName) => OnPropertyChanged(propertyName);

        private bool showFilteredItems;

        public bool ShowFilteredItems
        {
            get => showFilteredItems;
            set
            {
                if (showFilteredItems == value)
                {
                    return; 
                }
                showFilteredItems = value;
                SoapProperty(nameof(ShowFilteredItems));
                // Unlike the other setters, this one also calls RefreshProperty with the same
                // name, after the change notification has been raised.
                RefreshProperty(nameof(ShowFilteredItems));
            }
        }


        private Func<IPropertyBaseItem, bool> _filterFunc;

        public Func<IPropertyBaseItem, bool> FilterFunc
        {
            get => _filterFunc;
            set
            {
                // Equals on delegates compares their method and target, so assigning a delegate
                // for the same method and target, or null again, raises no notification.
                if (Equals(_filterFunc, value))
                {
                    return; 
                }
                _filterFunc = value;
                SoapProperty(nameof(FilterFunc));
            }
        }

        private Func<IPropertyBaseItem, bool> _parentFilterFunc;


        public Func<IPropertyBaseItem, bool> ParentFilterFunc
        {
            get => _parentFilterFunc;
            set
            {
                if (Equals(_parentFilterFunc, value))
                {
                    return;
                }

                _parentFilterFunc = value;
                SoapProperty(nameof(ParentFilterFunc));
            }
        }


        private bool allowDuplicateParents;

        public bool AllowDuplicateParents
        {
            get => allowDuplicateParents;
            set
            {
                if (allowDuplicateParents == value)
                {
                    return;
                }
                allowDuplicateParents = value;
                SoapProperty(nameof(AllowDuplicateParents));
            }
        }

        private bool allowMappedParents;

        public bool AllowMappedParents
        {
            get => allowMappedParents;
            set
            {
                if (allowMappedParents == value)
                {
                    return;
                }
                allowMappedParents = value;
                SoapProperty(nameof(AllowMappedParents));
            }
        }

        private bool hideLeafLevelItems;

        public bool HideLeafLevelItems
        {
            get => hideLeafLevelItems;
            set
            {
                if (hideLeafLevelItems == value)
                {
                    return;
                }
                hideLeafLevelItems = value;
                SoapProperty(nameof(HideLeafLevelItems));
            }
        }
    }
}
