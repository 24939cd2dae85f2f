/*
 * Orders change sets by date for the analytics code and checks a document's stored cookie against
 * a project guid. A reversing comparer supplies newest-first order.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Soap.Mapping;
using System.Collections;
using Soap.Models;
using Autodesk.Revit.UI;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Soap.Analytics
{
    public class AnalyticsElementsManager
    {

        /// <summary>
        /// Changes its inputs: a change set whose date collides with a key already added gets its
        /// ChangeDate moved later. A missing date uses one timestamp taken at the start of the
        /// call. The increment is shared across the whole call and starts at 0, so the first try of
        /// the first collision changes nothing. For example, two sets at T end up at T and T+1 ms.
        /// </summary>
        public static SortedList<DateTime, ChangesetV2> GetSortedChangesetList(IEnumerable<ChangesetV2> changesetList, bool descending = false)
        {
            SortedList<DateTime, ChangesetV2> sortedChangesetList;
            if (descending)
            {
                sortedChangesetList = new SortedList<DateTime, ChangesetV2>(new DescendingDateComparer());
            }
            else
            {
                sortedChangesetList = new SortedList<DateTime, ChangesetV2>();
            }
            var onceNow = DateTime.Now;
            int increment = 0;
            foreach (var ch in changesetList)
            {
                while (sortedChangesetList.ContainsKey(ch.ChangeDate ?? onceNow))
                {
                    ch.ChangeDate = (ch.ChangeDate ?? onceNow).AddMilliseconds(increment++);
                }
                sortedChangesetList.Add(ch.ChangeDate ?? onceNow, ch);
            }
            return sortedChangesetList;
        }

        /// <summary>
        /// Uses ordinal string equality, so two null values also count as a match.
        /// </summary>
        static private bool DoesDocumentCookieMatch(Document doc1, string projectGuid)
        {
            string cookieItem1 = doc1.GetSoapDocumentCookie();
            return string.Equals(projectGuid, cookieItem1);
        }
    }

    public class DescendingDateComparer : IComparer<DateTime>
    {
        public int Compare(DateTime x, DateTime y)
        {
            // Compare y and x in reverse order.
            return DateTime.Compare(y, x);
        }
    }
}
