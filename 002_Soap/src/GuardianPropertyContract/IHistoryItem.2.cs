namespace Soap.GuardianPropertyContract
{
    using Soap.Models;
    using Soap.NewDocLoader.Explorer;
    using Soap.RevitKnowledgebase;
    using System;
    using System.Drawing;
    using System.Threading.Tasks;

    public partial interface IHistoryItem
    {      
        /// <summary>
        /// Acquires element history for the element or category entity
        /// 
        /// This is a two-step process
        /// 1.) Element entities have one history/serach-result per 
        /// ElementIdInt, CustomIdInt is a no-use case, result should be -null-
        /// for this case. But this method can still produce a RevitFamilyWrapper entry
        /// according to entity.RevitFamilyWrapper != null property.
        /// 
        /// 2.) Category(subcategory) can have multiple element query(results) lumped together.
        /// 
        /// Some of the historyHandler can identify RevitFamilyWrapper based on CustomIdInt,
        /// hence that query must be isseud in projectElementsAll and not in projectElementsVisible
        /// 
        /// Only use a empty/null container if the call is meant to produce
        /// entry in the RevitFamilyWrapper field.
        /// </summary>
        Task<ElementUsageData> AcquireUsageDataForProperty(ISearchQuery searchQuery, Func<int, string, string> historyLogbackFilter);

        /// <summary>
        /// Can work -only- if a guid is populated in cp or CsyncCode.
        /// </summary>
        void RefreshHistory();

        /// <summary>
        /// With clearHistory set, the loaded history is dropped as well as frozen.
        /// </summary>
        void FreezeHistoryVisuals(bool clearHistory);

        void ReInitializeHistoryAndVisuals();

        /// <summary>
        /// Must be called only for item with valid history.
        /// Assert if item has no history
        /// </summary>
        Bitmap GetHistoryThumbnail(bool isSelected, Autodesk.Revit.DB.Document forDocument);
        /// <summary>
        /// Tells whether history visuals are shown for this item.
        /// </summary>
        bool IsHistoryVisible {get; }
    }
}
