/*
 * Stores one nullable on/off flag per protectable element category and serializes each flag with
 * Newtonsoft.Json under its own property name. Every setter stores the value and raises a change
 * notification through NotifyPropertyBase only when the value actually changes. GetDefault turns
 * all eleven flags on. The parameterless constructor leaves every flag null, and the
 * optional-argument constructor copies whatever is passed. AreEqual compares two selections flag
 * by flag.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using System;


namespace Soap.Models
{
    /// <summary>
    /// Contains the Specific Element types that can be protected by Copy Protection.
    /// </summary>
    [Serializable]
    public class CopyProtectionElementSelection : NotifyPropertyBase
    {
        #region default
        /// <summary>
        /// Builds a fresh instance on each call, so callers can change the result without affecting
        /// later defaults.
        /// </summary>
        internal static CopyProtectionElementSelection GetDefault()
        {
            return new CopyProtectionElementSelection()
            {
                PreventAreaBoundaryLine = true,
                PreventCADImports = true,
                PreventCADLinks = true,
                PreventGrids = true,
                PreventElementFromLinks = true,
                PreventInPlaceFamilies = true,
                PreventLevels = true,
                PreventRvtLinks = true,
                PreventRooms = true,
                PreventRoomSeparationLines = true,
                PreventSpaceSeparationLines = true
            };
        }
        #endregion

        #region Equality
        /// <summary>
        /// Returns if two copy protection settings are equal
        /// </summary>
        public static bool AreEqual(CopyProtectionElementSelection one, CopyProtectionElementSelection two)
        {
            // Both sides must be non-null before any flag is compared. A null paired with a
            // non-null selection falls through to false.
            if (one != null && two != null)
            {
                // Each comparison is the lifted nullable equality, so two nulls match but null
                // against false does not. For example, PreventGrids null on one side and false on
                // the other makes the whole result false.
                return one.PreventAreaBoundaryLine == two.PreventAreaBoundaryLine &&
                    one.PreventCADImports == two.PreventCADImports &&
                    one.PreventCADLinks == two.PreventCADLinks &&
                     one.PreventGrids == two.PreventGrids &&
                    one.PreventElementFromLinks == two.PreventElementFromLinks &&
                    one.PreventInPlaceFamilies == two.PreventInPlaceFamilies &&
                    one.PreventLevels == two.PreventLevels &&
                    one.PreventRvtLinks == two.PreventRvtLinks &&
                    one.PreventRooms == two.PreventRooms &&
                        one.PreventRoomSeparationLines == two.PreventRoomSeparationLines &&
                        one.PreventSpaceSeparationLines == two.PreventSpaceSeparationLines;
            }
            else if (one == null && two == null)
            {
                // Two missing selections count as equal.
                return true;
            }
            return false;
        }


        #endregion

        /// <summary>
        /// Leaves every flag null, meaning "not set" rather than false.
        /// </summary>
        public CopyProtectionElementSelection() { }

        /// <summary>
        /// Every argument defaults to null, so callers name only the flags they want. For example,
        /// new CopyProtectionElementSelection(preventGrids: true) sets only PreventGrids and leaves
        /// the other ten null.
        /// </summary>
        public CopyProtectionElementSelection(bool? preventAreaBoundaryLine = null,
            bool? preventCADImports = null,
            bool? preventCADLinks = null,
            bool? preventGrids = null,
            bool? preventElementFromLinks = null,
            bool? preventInPlaceFamilies = null,
            bool? preventLevels = null,
            bool? preventRvtLinks = null,
            bool? preventRooms = null,
            bool? preventRoomSeparationLines = null,
            bool? preventSpaceSeparationLines = null)
        {
            // The assignments go through the property setters. A non-null argument therefore
            // raises a change notification, while a null one matches the initial null field and
            // raises nothing.
            PreventAreaBoundaryLine = preventAreaBoundaryLine;
            PreventCADImports = preventCADImports;
            PreventCADLinks = preventCADLinks;
            PreventGrids = preventGrids;
            PreventElementFromLinks = preventElementFromLinks;
            PreventInPlaceFamilies = preventInPlaceFamilies;
            PreventLevels = preventLevels;
            PreventRvtLinks = preventRvtLinks;
            PreventRooms = preventRooms;
            PreventRoomSeparationLines = preventRoomSeparationLines;
            PreventSpaceSeparationLines = preventSpaceSeparationLines;
        }

        /// <summary>
        /// Backing field; null means the flag was never set, which differs from an explicit false.
        /// </summary>
        private bool? _preventAreaBoundaryLine;
        /// <summary>
        /// The JSON name is fixed to the property name, so the serialized key stays the same across
        /// the serializer's naming settings.
        /// </summary>
        [JsonProperty(PropertyName = nameof(PreventAreaBoundaryLine))]
        public bool? PreventAreaBoundaryLine
        {
            get => _preventAreaBoundaryLine;
            set
            {
                // Skipping equal values avoids redundant notifications. Without this check,
                // assigning the same value would still tell bound views to refresh.
                if (_preventAreaBoundaryLine == value) return;
                _preventAreaBoundaryLine = value;
                // The notification is raised after the field is updated, so handlers that read the
                // property see the new value.
                OnPropertyChanged(nameof(PreventAreaBoundaryLine));

            }
        }
        private bool? _preventCADImports;
        [JsonProperty(PropertyName = nameof(PreventCADImports))]
        public bool? PreventCADImports
        {
            get => _preventCADImports;
            set
            {
                if (_preventCADImports == value) return;
                _preventCADImports = value;
                OnPropertyChanged(nameof(PreventCADImports));

            }
        }
        private bool? _preventCADLinks;
        [JsonProperty(PropertyName = nameof(PreventCADLinks))]
        public bool? PreventCADLinks
        {
            get => _preventCADLinks;
            set
            {
                if (_preventCADLinks == value) return;
                _preventCADLinks = value;
                OnPropertyChanged(nameof(PreventCADLinks));

            }
        }
        private bool? _preventGrids;
        [JsonProperty(PropertyName = nameof(PreventGrids))]
        public bool? PreventGrids
        {
            get => _preventGrids;
            set
            {
                if (_preventGrids == value) return;
                _preventGrids = value;
                OnPropertyChanged(nameof(PreventGrids));

            }
        }
        private bool? _preventElementFromLinks;
        [JsonProperty(PropertyName = nameof(PreventElementFromLinks))]
        public bool? PreventElementFromLinks
        {
            get => _preventElementFromLinks;
            set
            {
                if (_preventElementFromLinks == value) return;
                _preventElementFromLinks = value;
                OnPropertyChanged(nameof(PreventElementFromLinks));

            }
        }
        private bool? _preventInPlaceFamilies;
        [JsonProperty(PropertyName = nameof(PreventInPlaceFamilies))]
        public bool? PreventInPlaceFamilies
        {
            get => _preventInPlaceFamilies;
            set
            {
                if (_preventInPlaceFamilies == value) return;
                _preventInPlaceFamilies = value;
                OnPropertyChanged(nameof(PreventInPlaceFamilies));

            }
        }
        private bool? _preventLevels;
        [JsonProperty(PropertyName = nameof(PreventLevels))]
        public bool? PreventLevels
        {
            get => _preventLevels;
            set
            {
                if (_preventLevels == value) return;
                _preventLevels = value;
                OnPropertyChanged(nameof(PreventLevels));

            }
        }
        /// <summary>
        /// Same pattern as the flags above: a nullable field, a fixed JSON name, and a notification
        /// only on change.
        /// </summary>
        private bool? _preventRvtLinks;
        [JsonProperty(PropertyName = nameof(PreventRvtLinks))]
        public bool? PreventRvtLinks
        {
            get => _preventRvtLinks;
            set
            {
                if (_preventRvtLinks == value) return;
                _preventRvtLinks = value;
                OnPropertyChanged(nameof(PreventRvtLinks));
            }
        }
        private bool? _preventRooms;
        [JsonProperty(PropertyName = nameof(PreventRooms))]
        public bool? PreventRooms
        {
            get => _preventRooms;
            set
            {
                if (_preventRooms == value) return;
                _preventRooms = value;
                OnPropertyChanged(nameof(PreventRooms));

            }
        }
        private bool? _preventRoomSeparationLines;
        [JsonProperty(PropertyName = nameof(PreventRoomSeparationLines))]
        public bool? PreventRoomSeparationLines
        {
            get => _preventRoomSeparationLines;
            set
            {
                if (_preventRoomSeparationLines == value) return;
                _preventRoomSeparationLines = value;
                OnPropertyChanged(nameof(PreventRoomSeparationLines));
            }
        }
        /// <summary>
        /// Last of the eleven flags. A new flag must also be added to GetDefault, AreEqual and the
        /// optional-argument constructor, or it will be skipped by defaults and comparison.
        /// </summary>
        private bool? _preventSpaceSeparationLines;
        [JsonProperty(PropertyName = nameof(PreventSpaceSeparationLines))]
        public bool? PreventSpaceSeparationLines
        {
            get => _preventSpaceSeparationLines;
            set
            {
                if (_preventSpaceSeparationLines == value) return;
                _preventSpaceSeparationLines = value;
                OnPropertyChanged(nameof(PreventSpaceSeparationLines));
            }
        }
    }
}
