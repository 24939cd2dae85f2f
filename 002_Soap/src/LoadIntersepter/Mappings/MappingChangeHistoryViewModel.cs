using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Collections.ObjectModel;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using Soap.Revit.Applications;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// Lists a mapping's saved history plus, when it differs, an unsaved current record, and builds
    /// at most one restore record that reuses a single version number across repeated restores.
    /// </summary>
    public class MappingChangeHistoryViewModel : ViewModelBase
    {
        private string _mappingHistoryTitle;
        private MappingInfo _selectedMappingInfo;
        private MappingChangeHistoryDetailInfo _selectedMappingChangeHistoryDetailInfo;
        private ObservableCollection<MappingChangeHistoryDetailInfo> _mappingChangeHistoyDetailWithRestoredList;
        private List<MappingChangeHistoryDetailInfo> _originalMappingChangeHistoyDetailList;

        #region Constructor 

        public MappingChangeHistoryViewModel(MappingInfo mappingInfo, bool isMappingConfigLockedForCurrentProjectAdmin)
        {
            if (mappingInfo != null)
            {
                this.SelectedMappingInfo = mappingInfo;
                this.MappingHistoryTitle = $"{Resources.MappingChangeHistoryView_Title} {mappingInfo.SourcePropertyIdentifier?.ItemName}";
                // The original list is kept separately so the displayed collection can gain and
                // lose restore records without altering it.
                this.OriginalMappingChangeHistoyDetailList = this.GetMappingChangeHistoryDetails(mappingInfo);
                this.MappingChangeHistoyDetailWithRestoredList = new ObservableCollection<MappingChangeHistoryDetailInfo>(this.OriginalMappingChangeHistoyDetailList);
                this.ProceedWithActionCommand = new ActionRelayCommand(ProceedWithAction, () => this.HasUserCreatedRestoreRecord);
                // Restore is blocked when the config is locked, when nothing is selected, when the
                // restore record itself is selected, or when the selection matches the latest
                // entry in effect.
                this.RestoreMappingCommand = new ActionRelayCommand(this.RestoreMapping, 
                    () => !isMappingConfigLockedForCurrentProjectAdmin && this.IsHistorySelected && this.SelectedMappingChangeHistoryDetailInfo != this.RestoreRecord && !this.IsLatestAndSelectConceptuallySame());

                // A record with no HistoryCreatedDate is treated as the restore record, which
                // means an unsaved current record added by GetMappingChangeHistoryDetails is
                // picked up here as well.
                this.RestoreRecord = this.MappingChangeHistoyDetailWithRestoredList.FirstOrDefault(x => x.HistoryCreatedDate == null);
            }
        }
        #endregion

        #region Private Helper Methods
        /// <summary>
        /// Returns the saved history plus a record for the current mapping when its version differs
        /// from the highest saved version; with no history the comparison is against 0.
        /// </summary>
        private List<MappingChangeHistoryDetailInfo> GetMappingChangeHistoryDetails(MappingInfo mapping)
        {
            //Note: In order to Create MappingChangeHistoryDetailInfo we need User Information.. so we can't create at Model Level..
            List<MappingChangeHistoryDetailInfo> history = new List<MappingChangeHistoryDetailInfo>();
            List<MappingChangeHistoryDetailInfo> currentHistory = mapping.History?.ToList();
            if (currentHistory != null)
            {
                history.AddRange(currentHistory);
            }

            //because we want to show current mapping item if it has changed... 
            if (mapping.VersionNo != (mapping.History?.Max(x => x.VersionNo) ?? 0))
            {
                this.CurrentMappingRecord = MappingChangeHistoryDetailInfo.CreateMappingChangeHistoryDetailInfo(mapping);
                history.Add(this.CurrentMappingRecord);
            }

            return history;
        }
        #endregion

        #region Properties

        public bool IsAdminUser
        {
            get
            {
                return SoapApplication.LicenseInfo?.HasAdminPriviledges ?? false;
            }
        }
        public string MappingHistoryTitle
        {
            get => _mappingHistoryTitle;
            set
            {
                if (string.Equals(_mappingHistoryTitle, value))
                {
                    return;
                }

                _mappingHistoryTitle = value;
                this.OnPropertyChanged(nameof(this.MappingHistoryTitle));
                this.RefreshProperty(nameof(this.MappingHistoryTitle));
            }
        }

        public MappingInfo SelectedMappingInfo
        {
            get => _selectedMappingInfo;
            set
            {
                if (Equals(_selectedMappingInfo, value))
                {
                    return;
                }

                _selectedMappingInfo = value;
                this.OnPropertyChanged(nameof(this.SelectedMappingInfo));
                this.RefreshProperty(nameof(this.SelectedMappingInfo));
            }
        }

        public MappingChangeHistoryDetailInfo SelectedMappingChangeHistoryDetailInfo
        {
            get => _selectedMappingChangeHistoryDetailInfo;
            set
            {
                if (Equals(_selectedMappingChangeHistoryDetailInfo, value))
                {
                    return;
                }

                _selectedMappingChangeHistoryDetailInfo = value;
                this.OnPropertyChanged(nameof(this.IsHistoryItemSelected));
                this.OnPropertyChanged(nameof(this.IsHistorySelected));
                this.OnPropertyChanged(nameof(this.SelectedMappingChangeHistoryDetailInfo));
                this.RefreshProperty(nameof(this.SelectedMappingChangeHistoryDetailInfo));
            }
        }

        [DependsOn(nameof(SelectedMappingChangeHistoryDetailInfo))]
        public bool IsHistoryItemSelected => this.SelectedMappingChangeHistoryDetailInfo != null;
        public System.Collections.ObjectModel.ObservableCollection<MappingChangeHistoryDetailInfo> MappingChangeHistoyDetailWithRestoredList
        {
            get => _mappingChangeHistoyDetailWithRestoredList;
            set
            {
                if (Equals(_mappingChangeHistoyDetailWithRestoredList, value))
                {
                    return;
                }

                _mappingChangeHistoyDetailWithRestoredList = value;
                this.OnPropertyChanged(nameof(this.LastestMappingDetailInEffect));
                this.OnPropertyChanged(nameof(this.LastestMappingDetailSaved));
                this.OnPropertyChanged(nameof(this.MappingChangeHistoyDetailWithRestoredList));
                this.RefreshProperty(nameof(this.MappingChangeHistoyDetailWithRestoredList));
            }
        }

        public List<MappingChangeHistoryDetailInfo> OriginalMappingChangeHistoyDetailList
        {
            get => _originalMappingChangeHistoyDetailList;
            set
            {
                if (Equals(_originalMappingChangeHistoyDetailList, value))
                {
                    return;
                }

                _originalMappingChangeHistoyDetailList = value;
                this.OnPropertyChanged(nameof(this.OriginalMappingChangeHistoyDetailList));
                this.RefreshProperty(nameof(this.OriginalMappingChangeHistoyDetailList));
            }
        }

        [DependsOn(nameof(SelectedMappingChangeHistoryDetailInfo))]
        public bool IsHistorySelected => this.SelectedMappingChangeHistoryDetailInfo != null;

        public ActionRelayCommand RestoreMappingCommand { get; }

        private bool CanRestoreMapping(object selectedHistoryObj)
        {
            return this.SelectedMappingChangeHistoryDetailInfo != null;
        }

        /// <summary>
        /// The maximum is taken over every displayed entry, including unsaved current and restore
        /// records, so this can be newer than the latest saved version.
        /// </summary>
        public MappingChangeHistoryDetailInfo LastestMappingDetailInEffect => this.MappingChangeHistoyDetailWithRestoredList.FirstOrDefault(x => x.VersionNo == this.MappingChangeHistoyDetailWithRestoredList.Max(y => y.VersionNo));
        
        /// <summary>
        /// Note: Lastest Mapping Detail may not be the same as LastestMappingDetailSaved (because current mapping item may be considered a newer version)
        /// </summary>
        public MappingChangeHistoryDetailInfo LastestMappingDetailSaved => this.MappingChangeHistoyDetailWithRestoredList?.FirstOrDefault(x => x.HistoryCreatedDate != null && x.VersionNo == this.MappingChangeHistoyDetailWithRestoredList.Where(y =>y.HistoryCreatedDate != null).Max(y => y.VersionNo));

        public bool IsLatestAndSelectConceptuallySame()
        {
            return Soap.Models.MappingChangeHistoryDetailInfo.AreSame(this.LastestMappingDetailInEffect, this.SelectedMappingChangeHistoryDetailInfo);
        }

        /// <summary>
        /// This handles a situation where user restores a detail on top of text detail where the detail being restored is conceptually same as the latest detail... 
        /// Restored and lastest saved will be conceptually same if....
        /// 1. It is is not the current mappingdetail unsaved
        /// 2 .No changes were made to the Load Intersepter level properties in the current mapping item... for instance... if current mapping item was not changed after user restored it from version backup 
        /// </summary>
        public bool IsRestoredAndLastestMappingDetailSavedConceptuallySame()
        {
           return Soap.Models.MappingChangeHistoryDetailInfo.AreSame(this.LastestMappingDetailSaved, this.RestoreRecord);
        }

        public bool HasUserCreatedRestoreRecord { get => _hasUserCreatedRestoreRecord; set { if (_hasUserCreatedRestoreRecord == value) return; _hasUserCreatedRestoreRecord = value; this.OnPropertyChanged(nameof(this.HasUserCreatedRestoreRecord)); } }
        private bool _hasUserCreatedRestoreRecord;

        public MappingChangeHistoryDetailInfo RestoreRecord { get => _restoreRecord; set { if (Equals(_restoreRecord, value)) return; _restoreRecord = value; this.OnPropertyChanged(nameof(this.RestoreRecord)); } }
        private MappingChangeHistoryDetailInfo _restoreRecord;
        private int? _restoreVersionNo;
        public MappingChangeHistoryDetailInfo CurrentMappingRecord { get => _currentMappingRecord; set { if (Equals(_currentMappingRecord, value)) return; _currentMappingRecord = value; this.OnPropertyChanged(nameof(this.CurrentMappingRecord)); } }
        private MappingChangeHistoryDetailInfo _currentMappingRecord;

        #endregion

        #region Command Actions
        private void RestoreMapping()
        {
            if (this.SelectedMappingChangeHistoryDetailInfo != null)
            {
                MappingChangeHistoryDetailInfo prevRestorePoint = this.RestoreRecord;
                // With no restore record the new version is one above the highest displayed
                // version, treating a null version as 0; for versions 1..4 that gives 5. Otherwise
                // the existing restore record's version is reused.
                int newVersionNo = this.RestoreRecord == null ? (prevRestorePoint?.VersionNo ?? (this.MappingChangeHistoyDetailWithRestoredList.Max(x => x.VersionNo ?? 0) + 1)) : this.RestoreRecord.VersionNo.Value;
                if (this.RestoreRecord == null)
                {
                    this.RestoreRecord = MappingChangeHistoryDetailInfo.CreateMappingChangeHistoryDetailInfo(this.SelectedMappingChangeHistoryDetailInfo, newVersionNo);
                    this.MappingChangeHistoyDetailWithRestoredList.Add(this.RestoreRecord);
                }
                else
                {
                    // The restore record is rebuilt from the new selection but keeps the version
                    // number it was first given.
                    this.RestoreRecord = MappingChangeHistoryDetailInfo.CreateMappingChangeHistoryDetailInfo(this.SelectedMappingChangeHistoryDetailInfo, _restoreVersionNo ?? this.RestoreRecord.VersionNo.Value); // only thing that should change... is the mapping value... we want to hang on for when the version number was assigned so that we are consistent with the view we created when we created the mapping view.... 

                    if (prevRestorePoint != null && prevRestorePoint.HistoryCreatedDate == null) //remove restore if it exists...
                    {
                        this.MappingChangeHistoyDetailWithRestoredList.Remove(prevRestorePoint);
                        // The previous restore record is also taken out of the mapping's own
                        // history in case it was added there.
                        if (this.SelectedMappingInfo.History?.Contains(prevRestorePoint) ?? false)
                        {
                            this.SelectedMappingInfo.History.Remove(prevRestorePoint);
                        }
                    }
                    this.MappingChangeHistoyDetailWithRestoredList.Add(this.RestoreRecord);
                    // When the rebuilt restore record matches the latest saved version, the rebuilt
                    // duplicate is removed and that saved entry becomes the restore record instead.
                    // A later restore keeps the saved entry and reuses the rebuilt record's version.
                    if (this.LastestMappingDetailSaved != null && this.IsRestoredAndLastestMappingDetailSavedConceptuallySame()) // this is how we handle a version settiong whose text value is the same as a detail alredy saved... by making sure a preexisting vesrion is not removeds by the next spot if we restore from the pre existing version
                    {
                        this.MappingChangeHistoyDetailWithRestoredList.Remove(this.RestoreRecord);
                        _restoreVersionNo = this.RestoreRecord.VersionNo;
                        this.RestoreRecord = this.LastestMappingDetailSaved;
                    }
                }
                
                if (this.RestoreRecord != null)
                {
                    // Once set this flag is never cleared here, so OK stays enabled even if the
                    // restore ends up matching the latest version.
                    this.HasUserCreatedRestoreRecord = true; //this is to force the ok button to be clickable... but in case it was changed restored... .then changed back to latest chosen...cocneptually nochanges were done...
                }
                // Refreshed explicitly so the command's CanExecute and the grid pick up the
                // changed state.
                this.RefreshProperty(nameof(this.HasUserCreatedRestoreRecord));
                this.RefreshProperty(nameof(this.MappingChangeHistoyDetailWithRestoredList));

            }
        }


        #endregion

        #region Action Methods
        private void ProceedWithAction()
        {
            // Only records the result on the view model; closing the window is done by the view.
            this.DialogResult = true;
        }
        #endregion

        public ActionRelayCommand ProceedWithActionCommand { get; }
    }


}
