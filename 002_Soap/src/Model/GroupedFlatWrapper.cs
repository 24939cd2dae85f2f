using System.Collections.Generic;
using System.Linq;
using Soap.MVVM;

namespace Soap.Model
{
    /// <summary>
    /// One row of a grouped list shown flat: a group's caption row (no Data) followed by a row for
    /// each item of the group.
    /// </summary>
    public class GroupedFlatWrapper<T> : NotifyPropertyBase where T : class, IGroupableItem
    {
        public GroupedFlatWrapper(string groupCaption, T data)
        {
            GroupCaption = groupCaption;
            Data = data;
        }

        public string GroupCaption { get; }

        public T Data { get; }

        /// <summary>
        /// Groups follow the order in which each group first appears; items keep their order within
        /// their group. No list gives none.
        /// </summary>
        public static List<GroupedFlatWrapper<T>> CreateFlatList(List<T> items)
        {
            if (items == null)
            {
                return null;
            }

            var flatList = new List<GroupedFlatWrapper<T>>();
            foreach (var group in items.Where(x => x != null).GroupBy(x => x.GroupDescription))
            {
                flatList.Add(new GroupedFlatWrapper<T>(group.Key, null));
                flatList.AddRange(group.Select(x => new GroupedFlatWrapper<T>(group.Key, x)));
            }

            return flatList;
        }
    }
}
