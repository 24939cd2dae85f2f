/**********************************************************************************************************************/
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.CustomEqualityComparison;
using Soap.CustomEqualityComparison.Attributes;
using Soap.MVVM;

namespace Soap.Models
{
    /// <summary>
    /// Holds one reminder entry with an interval and a sort position. The First, Last and
    /// SecondLast flags are excluded from JSON and from the custom comparer, so only Interval and
    /// OrderNo are persisted and compared.
    /// </summary>
    [System.Serializable]
    public class SyncReminderSettings : NotifyPropertyBase
    {
        /// <summary>Whether both lists hold the same reminders: the same intervals in the same order.</summary>
        public static bool AreEqual(IList<SyncReminderSettings> one, IList<SyncReminderSettings> two)
        {
            // Two null lists count as equal; a null list against a non-null one does not.
            if (one == null || two == null)
                return one == two;
            // The count check is needed because Zip stops at the end of the shorter list and would
            // otherwise accept a list that merely extends the other.
            if (one.Count != two.Count)
                return false;
            // Sorting by OrderNo makes input order irrelevant: [(60000, 2), (30000, 1)] and
            // [(30000, 1), (60000, 2)] compare equal. Null entries and entries with a null OrderNo
            // sort last through int.MaxValue, and OrderBy keeps ties in their input order.
            var orderedOne = one.OrderBy(x => x?.OrderNo ?? int.MaxValue).ToList();
            var orderedTwo = two.OrderBy(x => x?.OrderNo ?? int.MaxValue).ToList();
            // A null entry compares equal to another null entry, or to an entry whose Interval and
            // OrderNo are both null, because the ?. access yields null on both sides.
            return orderedOne.Zip(orderedTwo, (a, b) => a?.Interval == b?.Interval && a?.OrderNo == b?.OrderNo).All(x => x);
        }

        /// -------------------------------------------------------------------------------------------------------
        public SyncReminderSettings()
        {
        }

        public SyncReminderSettings(int? interval = null, int? orderNo = null)
        {
            Interval = interval;
            OrderNo = orderNo;
        }


        #region Fields
        /// -------------------------------------------------------------------------------------------------------
        private bool _First;
        private bool _Last;
        private bool _SecondLast;
        private int? _Interval;
        private int? _OrderNo;
        #endregion


        #region Properties
        /// -------------------------------------------------------------------------------------------------------
        [JsonProperty(PropertyName = "Interval")]
        public int? Interval
        {
            get => _Interval;
            set
            {
                // int? == int? is true for two nulls, so clearing an interval that is already null
                // causes no refresh.
                if (_Interval == value) return;

                _Interval = value;
                // IntervalInMins is derived from Interval, so it is refreshed together with it.
                RefreshProperty(nameof(IntervalInMins));
                RefreshProperty(nameof(Interval));
            }
        }

        [JsonProperty(PropertyName = "OrderNo")]
        public int? OrderNo
        {
            get => _OrderNo;
            set
            {
                if (_OrderNo == value) return;

                _OrderNo = value;
                RefreshProperty(nameof(OrderNo));
            }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public bool First
        {
            get => _First;
            set
            {
                if (_First == value) return;

                _First = value;
                RefreshProperty(nameof(First));
            }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public bool Last
        {
            get => _Last;
            set
            {
                if (_Last == value) return;

                _Last = value;
                RefreshProperty(nameof(Last));
            }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public bool SecondLast
        {
            get => _SecondLast;
            set
            {
                if (_SecondLast == value) return;

                _SecondLast = value;
                RefreshProperty(nameof(SecondLast));
            }
        }

        /// <summary>
        /// Divides by 60000, treating Interval as milliseconds: 300000 gives 5.0, 90000 gives 1.5,
        /// and a null interval gives 0.
        /// </summary>
        [JsonIgnore]
        public double IntervalInMins => (Interval ?? 0) / 60000.0;
        #endregion
    }
}
/**********************************************************************************************************************/
