/*
 * Holds project settings shared across projects: a list of administrators and an optional override
 * flag, both saved to JSON under their property names. Each setter raises a change notification
 * only when the new value differs from the stored one. Callers that need a non-null list run
 * Initialize after construction or deserialization.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using System;
using System.Collections.Generic;

namespace Soap.Models
{
    [Serializable]
    public class ProjectSettingsAbstract : NotifyPropertyBase
    {
        /// <summary>
        /// Replaces a null administrator list with an empty one and keeps an existing list, even an
        /// empty one.
        /// </summary>
        public void Initialize()
        {
            if (Administrators == null)
            {
                Administrators = new List<ProjectAdministrator>();
            }
        }

        public ProjectSettingsAbstract(){ }
        /// <summary>
        /// Both arguments default to null, so calling this with no arguments leaves Administrators
        /// null until Initialize runs.
        /// </summary>
        public ProjectSettingsAbstract(IList<ProjectAdministrator> administrators = null, bool? hasProjectOverride = null)
        {
            Administrators = administrators;
            HasProjectOverride = hasProjectOverride;
        }

        IList<ProjectAdministrator> _administrators;
        [JsonProperty(PropertyName = "Administrators")]
        public IList<ProjectAdministrator> Administrators { get => _administrators; set { if (Equals(_administrators, value)) { return; } _administrators = value; OnPropertyChanged(nameof(Administrators)); } }
        /// <summary>
        /// Null, true and false are three distinct states; Nullable.Equals treats two nulls as
        /// equal, so setting null over null raises nothing.
        /// </summary>
        bool? _hasProjectOverride;
        [JsonProperty(PropertyName = "HasProjectOverride")]
        public bool? HasProjectOverride { get => _hasProjectOverride; set { if (Nullable.Equals(_hasProjectOverride, value)) { return; } _hasProjectOverride = value; OnPropertyChanged(nameof(HasProjectOverride)); } }
    }
}
