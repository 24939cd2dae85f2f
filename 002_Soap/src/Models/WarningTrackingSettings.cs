/*
 * Wraps a list of warning tracking settings with copy and comparison operations. AcquireValues
 * replaces the list from another instance. AreEqual runs a CustomEqualityComparer over two
 * instances. WarningTrackingsOrdered exposes the list sorted by failure definition id and is
 * marked for comparison in sequence, while the metadata class marks WarningTrackings with
 * ComparerIgnore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Soap.DuplicateInterceptor;
using Soap.MVVM;
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.Utils;
using Soap.Extensions;

namespace Soap.Models
{
    [Serializable]
    [MetadataType(typeof (WarningTrackingSettings.WarningTrackingSettingsMetadata))]
    public class WarningTrackingSettings : NotifyPropertyBase
    {
        #region Fields

        private IList<WarningTrackingSetting> _warningTrackings;

        #endregion Fields

        #region Methods

        internal void AcquireValues(WarningTrackingSettings other)
        {
            // Builds a new list, so the setter sees a different instance and notifies; a null
            // other, or a null list on it, sets WarningTrackings to null.
            WarningTrackings = other?.WarningTrackings?.Select(x => x.DeepClone()).WhereNN().ToList();
        }

        public bool AreEqual(WarningTrackingSettings other)
        {
            if (other is { })
            {
                // Creates a fresh comparer on each call and calls Init before Equals; a null other
                // returns false without comparing.
                var comparer = new CustomEqualityComparer();
                comparer.Init();
                return comparer.Equals(this, other);
            }
            return false;
        }

        #endregion Methods

        #region Public Properties

        /// <summary>
        /// Builds a sorted copy on each read: ids "B", "A" give "A", "B", so lists that differ only
        /// in order produce the same sequence; null ids sort first, and a null list gives null.
        /// </summary>
        [JsonIgnore]
        [CanCompareInSequence]//Enumerable but cannot IEquatabe, therefore must use CanCompareInSequence
        public List<WarningTrackingSetting> WarningTrackingsOrdered => WarningTrackings?.OrderBy(x => x.FailureDefiniationId)?.ToList();

        #endregion Public Properties

        #region Constructors

        public WarningTrackingSettings()
        {
        }

        public WarningTrackingSettings(IList<WarningTrackingSetting> warningTrackings = null)
        {
            WarningTrackings = warningTrackings;
        }

        #endregion Constructors

        #region Public Properties

        [JsonProperty(PropertyName = "WarningTrackings")]
        public IList<WarningTrackingSetting> WarningTrackings
        {
            get => _warningTrackings;
            set
            {
                // For a list type without its own Equals this is reference comparison, so changing
                // items inside the same list raises nothing.
                if (Equals(_warningTrackings, value))
                {
                    return;
                }
                _warningTrackings = value;
                RaisePropertyChanged(nameof(WarningTrackingsOrdered));
                RaisePropertyChanged(nameof(WarningTrackings));
            }
        }

        #endregion Public Properties

        internal sealed class WarningTrackingSettingsMetadata
        {
            #region Properties

            [ComparerIgnore]
            public IList<WarningTrackingSetting> WarningTrackings { get; set; }

            #endregion Properties
        }
    }
}
