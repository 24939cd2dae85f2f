/*
 * Bindable counters and flags that summarize a property scan: the mapped item count and
 * non-deletable element count, plus whether any dirty mappings, unchanged existing mappings,
 * unused properties or duplicate properties exist. Every property follows one pattern. The setter
 * returns early when the value is unchanged; otherwise it stores the value and raises
 * PropertyChanged through NotifyPropertyBase under its own name, so bound views refresh only on
 * real changes. Nothing here computes the values. They start at 0 or false and change only through
 * the public setters.
 */
using Soap.MVVM;

namespace Soap.NewDocLoader.Explorer
{
    public class PropertySummaries : NotifyPropertyBase
    {
        /// <summary>
        /// No range check is applied, so any int is stored as given, including a negative one.
        /// </summary>
        private int _MappedItemsCount;
        public int MappedItemsCount
        {
            get => _MappedItemsCount;
            set
            {
                if (_MappedItemsCount == value)
                    return;
                _MappedItemsCount = value;
                OnPropertyChanged(nameof(MappedItemsCount));
            }
        }

        private bool _HasAnyDirtyMappings;
        public bool HasAnyDirtyMappings
        {
            get => _HasAnyDirtyMappings;
            set
            {
                if (_HasAnyDirtyMappings == value)
                    return;
                _HasAnyDirtyMappings = value;
                OnPropertyChanged(nameof(HasAnyDirtyMappings));
            }
        }

        private bool _HasAnyExistingUnchangedMapping;
        public bool HasAnyExistingUnchangedMapping
        {
            get => _HasAnyExistingUnchangedMapping;
            set
            {
                if (_HasAnyExistingUnchangedMapping == value)
                    return;
                _HasAnyExistingUnchangedMapping = value;
                OnPropertyChanged(nameof(HasAnyExistingUnchangedMapping));
            }
        }

        private int _NonDeletableElementCount;
        public int NonDeletableElementCount
        {
            get => _NonDeletableElementCount;
            set
            {
                if (_NonDeletableElementCount == value)
                    return;
                _NonDeletableElementCount = value;
                OnPropertyChanged(nameof(NonDeletableElementCount));
            }
        }

        private bool _HasUnusedProperties;
        public bool HasUnusedProperties
        {
            get => _HasUnusedProperties;
            set
            {
                if (_HasUnusedProperties == value)
                    return;
                _HasUnusedProperties = value;
                OnPropertyChanged(nameof(HasUnusedProperties));
            }
        }

        private bool _HasDuplicateProperties;
        public bool HasDuplicateProperties
        {
            get => _HasDuplicateProperties;
            set
            {
                if (_HasDuplicateProperties == value)
                    return;
                _HasDuplicateProperties = value;
                OnPropertyChanged(nameof(HasDuplicateProperties));
            }
        }

    }
}
