/*
 * A tag filter: a list of label guids and a nullable MatchAll flag, with setters that raise change
 * notifications only on a change. GetDefault gives an empty list with MatchAll false. Create and
 * the constructor store the given list as it is, including null.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Models
{
    [Serializable]
    public class CustomTagFilter : NotifyPropertyBase
    {
        private bool? matchAll = null;
        [JsonProperty(PropertyName = nameof(MatchAll))]
        public bool? MatchAll
        {
            get => matchAll;
            set
            {
                if (this.matchAll == value) return;
                this.matchAll = value;
                OnPropertyChanged(nameof(this.MatchAll));
            }
        }

        private IList<string> labelsGuid = null;
        [JsonProperty(PropertyName = nameof(LabelsGuid))]
        public IList<string> LabelsGuid
        {
            get => labelsGuid;
            set
            {
                // object.Equals does not compare items, so assigning a different list with the
                // same guids still counts as a change unless the list type overrides Equals.
                if (object.Equals(this.labelsGuid, value)) return;
                this.labelsGuid = value;
                OnPropertyChanged(nameof(this.LabelsGuid));
            }
        }

        public static CustomTagFilter GetDefault()
        {
            return new CustomTagFilter
            {
                LabelsGuid = new List<string>(),
                MatchAll = false
            };
        }

        public static CustomTagFilter Create(List<string> labelsGuid, bool matchAll = false)
        {
            return new CustomTagFilter
            {
                LabelsGuid = labelsGuid,
                MatchAll = matchAll
            };
        }

        public void SetMatchAll(bool matchAll)
        {
            this.MatchAll = matchAll;
        }

        public void SetLabelsGuid(IList<string> labelsGuid)
        {
            this.LabelsGuid = labelsGuid;
        }

        public void ClearLabelsGuid()
        {
            // Replaces only a non-empty list, so clearing a null or already empty list raises no
            // notification, and a null list stays null.
            if (this.LabelsGuid?.Any() == true)
            {
                this.LabelsGuid = new List<string>();
            }
        }

        public CustomTagFilter() { }
        public CustomTagFilter(bool? matchAll = null, IList<string> labelsGuid = null)
        {
            this.MatchAll = matchAll;
            this.LabelsGuid = labelsGuid;
        }
    }
}
