/*
 * Describes a history item that can match itself against a change record and keeps the changesets
 * for its element, with flags for a fetch in progress and for in-memory acquisition. The interface
 * is declared partial, so its members may be split across several declarations.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Soap.GuardianLists;
using Soap.GuardianProperties;
using Soap.Models;
using Soap.NewDocLoader.Explorer;
using System.Collections.Generic;
using System.Xml.Serialization;
using Soap.CustomControls;
using Soap.MVVM.Converters;
using Soap.GuardianDTOContract;
using Soap.GuardianProperties.TaskDialogs;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.MVVM;
using Soap.VisualHierarchy;
using Soap.NewDocLoader.Processor;
using System.ComponentModel.DataAnnotations;
using System.Windows;

namespace Soap.GuardianPropertyContract
{
    public partial interface IHistoryItem
    {
        bool MatchesWithChangeRecord(IChangeRecord cr);

        bool IsElementChangesetsBeingFetched { get; set; }
        bool InMemoryCHAcquired { get; set; }
        /// <summary>
        /// Read-only here; SetElementChangesets and AcquireElementHistoryFromChangesetList are the
        /// members on this interface that take changeset lists.
        /// </summary>
        List<IChangeset> ElementChangesets { get; }

        IChangeRecord ChangeRecord { get; set; }

        void SetElementChangesets(List<IChangeset> changesets);

        void AcquireElementHistoryFromChangesetList(List<IChangeset> changesetList);
    }


}
