/*
 * Holds a view filter's categories, its filter rule set and a list of property associations. Each
 * value sits behind a setter that reports a change only when the new value differs by Equals from
 * the stored one. GetCustomHashCode combines the category count with the rule set's own custom
 * hash.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using System;
using System.Collections.Generic;

namespace Soap.Models
{
    [Serializable]
    public class ViewFilterPropertyDetails :
        NotifyPropertyBase
    {
        /// <summary>
        /// Only the number of categories enters the hash, not their contents, and
        /// PropertyAssociations is left out. With three categories and no rule set: 17*31=527,
        /// +3=530, *31=16430, +19=16449. A null list counts as 0 and gives 16356.
        /// </summary>
        public int GetCustomHashCode() =>
            unchecked(17 * 31 + (Categories?.Count ?? 0).GetHashCode()) * 31
            + (FilterRuleSet == null ? 19 : FilterRuleSet.GetCustomHashCode());

        private IList<Soap.GuardianDTOContract.IPropertyAssociation> _PropertyAssociations;
        public IList<Soap.GuardianDTOContract.IPropertyAssociation> PropertyAssociations
        {
            get => _PropertyAssociations;
            set
            {
                // Unless the list type overrides Equals, two lists compare by reference. Setting
                // the same instance again does nothing, and adding or removing items in the held
                // list raises no notification.
                if (Equals(_PropertyAssociations, value))
                    return;
                _PropertyAssociations = value;
                RaisePropertyChanged(nameof(PropertyAssociations));
            }
        }
        /// <summary>
        /// Constructs a new <see cref="Soap.Models.ViewFilterPropertyDetails"/>.
        /// </summary>
        public ViewFilterPropertyDetails()
        {

        }
        /// <summary>
        /// Constructs a new <see cref="Soap.Models.ViewFilterPropertyDetails"/>.
        /// </summary>
        /// <param name="categories"></param>
        /// <param name="filterRuleSet"></param>
        public ViewFilterPropertyDetails(IList<GuardianCategory> categories = default, GuardianFilterRuleSet filterRuleSet = default)
        {
            // Assigning through the properties rather than the fields means a non-null argument
            // raises its change notification during construction.
            Categories = categories;
            FilterRuleSet = filterRuleSet;
        }
        private IList<GuardianCategory> _Categories;
        /// <summary>
        /// The Categories.
        /// </summary>
        [JsonProperty(PropertyName = "Categories")]
        public IList<GuardianCategory> Categories
        {
            get { return _Categories; }
            set
            {
                if (!Equals(_Categories, value))
                {
                    _Categories = value;
                    RaisePropertyChanged(nameof(Categories));
                }
            }
        }
        private GuardianFilterRuleSet _FilterRuleSet;
        /// <summary>
        /// The FilterRuleSet.
        /// </summary>
        [JsonProperty(PropertyName = "FilterRuleSet")]
        public GuardianFilterRuleSet FilterRuleSet
        {
            get { return _FilterRuleSet; }
            set
            {
                if (!Equals(_FilterRuleSet, value))
                {
                    _FilterRuleSet = value;
                    RaisePropertyChanged(nameof(FilterRuleSet));
                }
            }
        }
    }
}
