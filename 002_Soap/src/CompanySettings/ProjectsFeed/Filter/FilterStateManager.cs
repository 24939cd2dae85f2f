using Soap.Models;

namespace Soap.CompanySettings.ProjectsFeed.Filter
{
    /// <summary>
    /// Manages filter state, dirty tracking, and comparison logic
    /// </summary>
    public class FilterStateManager
    {
        private static FilterStateManager _instance;
        private readonly FilterCompareContext _compareContext;

        /// <summary>
        /// Lazy creation without locking assumes the first access happens on a single thread, such
        /// as the UI thread; concurrent first calls could each build an instance.
        /// </summary>
        public static FilterStateManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new FilterStateManager();
                return _instance;
            }
        }

        private FilterStateManager()
        {
            _compareContext = FilterCompareContext.Instance;
        }

        /// <summary>
        /// Updates the dirty state of current filter settings by comparing against original
        /// </summary>
        public void UpdateDirtyState(FilterViewModel filterViewModel)
        {
            UpdateDirtyState(filterViewModel.CustomSetting, filterViewModel.OriginalSetting);
        }

        /// <summary>
        /// Updates the dirty state of the current settings and returns whether they differ from the original
        /// </summary>
        public bool UpdateDirtyState(CustomTabSettings currentSetting, CustomTabSettings originalSetting)
        {
            // With no current setting there is nothing to mark, so this reports clean; the
            // original may still be null and is passed on to the comparer as it is.
            if (currentSetting == null)
                return false;

            bool isDirty = !_compareContext.AreCustomTabSettingsEqual(currentSetting, originalSetting);
            currentSetting.MarkAsDirty(isDirty);
            return isDirty;
        }

        /// <summary>
        /// Checks if two settings are different
        /// </summary>
        public bool AreSettingsDifferent(CustomTabSettings currentSetting, CustomTabSettings originalSetting)
        {
            // Two nulls count as equal and a single null as different, so the comparer is only
            // ever called with both settings present.
            if (currentSetting == null || originalSetting == null)
                return !ReferenceEquals(currentSetting, originalSetting);

            return !_compareContext.AreCustomTabSettingsEqual(currentSetting, originalSetting);
        }

        /// <summary>
        /// Marks settings as clean (not dirty)
        /// </summary>
        public void MarkAsClean(CustomTabSettings customSetting)
        {
            customSetting?.MarkAsDirty(false);
        }

        /// <summary>
        /// Marks settings as dirty
        /// </summary>
        public void MarkAsDirty(CustomTabSettings customSetting)
        {
            customSetting?.MarkAsDirty(true);
        }

        /// <summary>
        /// Determines if Save/Discard buttons should be enabled
        /// </summary>
        public bool ShouldEnableSaveDiscardButtons(CustomTabSettings customSetting)
        {
            if (customSetting == null)
                return false;

            // Prevent button visibility for default and prebuild tabs
            if (customSetting.IsDefault || customSetting.IsPrebuild)
                return false;

            return customSetting.IsDirty;
        }
    }
}
