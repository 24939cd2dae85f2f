/*
 * Defines contracts for recorded changes. A change record carries identity, transform info, change
 * type flags and mapping state, and a changeset groups records with element counts, a user name
 * and local time. A document wrapper hands out either a Revit document or a cloud document, and a
 * change record can take that wrapper to check whether its element is deleted or still exists.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Soap.CloudProperties.Models;
using Soap.GuardianLists;
using Soap.GuardianProperties;
using Soap.Models;
using Soap.NewDocLoader.Explorer;
using System;
using System.Collections.Generic;

namespace Soap.GuardianPropertyContract
{
    public interface IChangeRecord
    {
        PropertyIdentity CurrentPI { get; set; }
        PropertyInstanceIdentityInfo GetOrCreateElementPIII();
        PropertyInstanceTransformInfo PostProcessingPITI { get; set; }

        Nullable<bool> InOriginalScope { get; set; }

        bool IsChangeTypeModified { get; }
        bool IsChangeTypeDeleted { get; }
        bool IsChangeTypeAdded { get; }
        bool IsChangeTypeDeletedOrElementExistsInDoc(IDocumentWrapper documentWrapper);

        int PostProcessingOrOriginalChangeType_int { get; }

        Nullable<int> ChangeType { get; set; }

        Nullable<bool> IsUsed { get; }

        MappingStateV2 MappingState { get; set; }
        Nullable<bool> IsMappingProcessed { get; set; }

        Nullable<int> UsageCount { get; set; }
    }

    public interface IChangeset
    {
        string ChangesetCustomGuid { get; set; }
        bool IsProcessed { get; }
        string TransactionsCSV { get; }
        int AddedExistingElementCount { get; set; }
        int ModifiedExistingElementCount { get; set; }
        int DeletedElementCountIncludingGC { get; set; }

        IList<IChangeRecord> GetChangeRecords();

        Nullable<bool> IsMonitoredTransaction { get; }
        string ChangeFriendlyDate { get; }
        string ChangeDateLocalTime_TimePart { get; }
        Nullable<DateTime> ChangeDateLocalTime { get; }
        IEnumerable<SubFamilyChangeRecord> SubFamilyChangeRecordsWithFamilyPath { get; }
        string Username { get; }
        Nullable<bool> WasGuardianInterceptorUIPresented { get; }
    }

    public interface IDocumentWrapper
    {
        /// <summary>
        /// GetDocumentObject returns object, so callers must cast it; the two typed getters return
        /// a Revit Document or a CloudDocument directly.
        /// </summary>
        object GetDocumentObject();
        Autodesk.Revit.DB.Document GetRevitDocument();
        CloudDocument GetCloudDocument();
    }
}
