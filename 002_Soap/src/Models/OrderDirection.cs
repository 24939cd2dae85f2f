/*
 * A sort key: a member path with a nullable ascending flag, held in change-notifying setters.
 * GetOrderDirections maps sort profiles one to one and keeps their order. When there are no
 * profiles it falls back to the default of RegisteredDate descending.
 */
using Newtonsoft.Json;
using Soap.CompanySettings.ProjectsFeed;
using Soap.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Models
{
    [Serializable]
    public class OrderDirection : NotifyPropertyBase
    {
        private string memberPath = null;
        [JsonProperty(PropertyName = nameof(MemberPath))]
        public string MemberPath
        {
            get => memberPath;
            set
            {
                if (string.Equals(this.memberPath, value)) return;
                this.memberPath = value;
                OnPropertyChanged(nameof(this.MemberPath));
            }
        }

        private bool? isAscending = null;
        [JsonProperty(PropertyName = nameof(IsAscending))]
        public bool? IsAscending
        {
            get => isAscending;
            set
            {
                if (this.isAscending == value) return;
                this.isAscending = value;
                OnPropertyChanged(nameof(this.IsAscending));
            }
        }

        /// <summary>
        /// Ascending unless told otherwise, so Create("Name") sorts ascending.
        /// </summary>
        public static OrderDirection Create(string memberPath, bool isAscending = true)
        {
            return new OrderDirection
            {
                MemberPath = memberPath,
                IsAscending = isAscending,
            };
        }

        public static List<OrderDirection> GetDefaultOrderDirections()
        {
            // A new list on each call, so callers may change it without affecting later defaults.
            return new List<OrderDirection>
            {
                Create("RegisteredDate", false)
            };
        }

        public static List<OrderDirection> GetOrderDirections(List<SortProfile> sortProfiles)
        {
            List<OrderDirection> result = new List<OrderDirection>();
            // Null and empty input both take the default branch; e.g. an empty list yields one
            // entry, RegisteredDate with IsAscending false.
            if (sortProfiles != null && sortProfiles.Any())
            {
                foreach (var item in sortProfiles)
                {
                    var orderDirection = OrderDirection.Create(item.MemberPath, item.IsAscending);
                    result.Add(orderDirection);
                }
            }
            else
            {
                // Replaces the empty list made above rather than adding to it.
                result = GetDefaultOrderDirections();
            }
            return result;
        }

        public OrderDirection() { }
        /// <summary>
        /// Leaves IsAscending null when it is not given, unlike Create, which defaults to true.
        /// </summary>
        public OrderDirection(string memberPath = null, bool? isAscending = null)
        {
            this.MemberPath = memberPath;
            this.IsAscending = isAscending;
        }
    }
}
