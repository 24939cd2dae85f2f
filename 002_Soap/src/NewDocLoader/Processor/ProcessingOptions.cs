/*
 * Holds the settings of one processing run as a bindable object. Each setter returns early when
 * the value is unchanged; otherwise it stores the value and raises a change notification under the
 * property's name. The constructor is private, so instances come only from the static factories.
 * Each factory sets just TransactionGroupName and leaves the rest at their defaults: SaveMappings
 * and CleanupNamesakes true, the other flags false, and the zip location and ProgressHelper null.
 */
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.ProgressDialogs;
using System;

namespace Soap.NewDocLoader.Processor
{
    public class ProcessingOptions : NotifyPropertyBase
    {

        //..........Property Declarations........................

        private bool _exportAffectedFamiliesToZip;
        public bool ExportAffectedFamiliesToZip
        {
            get => _exportAffectedFamiliesToZip;
            set
            {
                // The guard keeps repeated assignments silent: setting true twice raises one
                // notification, not two.
                if (_exportAffectedFamiliesToZip == value) return;
                _exportAffectedFamiliesToZip = value;
                this.NotifyPropertyChanged(nameof(ExportAffectedFamiliesToZip));
            }
        }


        private string _exportFamiliesZipLocation;
        public string ExportFamiliesZipLocation
        {
            get => _exportFamiliesZipLocation;
            set
            {
                // The comparison is ordinal, so a change in letter case alone counts as a change
                // and is announced.
                if (String.Equals(_exportFamiliesZipLocation, value, StringComparison.Ordinal)) return;
                _exportFamiliesZipLocation = value;
                this.NotifyPropertyChanged(nameof(ExportFamiliesZipLocation));
            }
        }




        private bool _updateFamilyFiles;
        public bool UpdateFamilyFiles
        {
            get => _updateFamilyFiles;
            set
            {
                if (_updateFamilyFiles == value) return;
                _updateFamilyFiles = value;
                this.NotifyPropertyChanged(nameof(UpdateFamilyFiles));
            }
        }

        private bool _includeIndirectFamiliesWhileSaving;
        public bool IncludeIndirectFamiliesWhileSaving
        {
            get => _includeIndirectFamiliesWhileSaving;
            set
            {
                if (_includeIndirectFamiliesWhileSaving == value) return;
                _includeIndirectFamiliesWhileSaving = value;
                this.NotifyPropertyChanged(nameof(IncludeIndirectFamiliesWhileSaving));
            }
        }


        private bool _updateOrExportAllFiles;
        public bool UpdateOrExportAllFiles
        {
            get => _updateOrExportAllFiles;
            set
            {
                if (_updateOrExportAllFiles == value) return;
                _updateOrExportAllFiles = value;
                this.NotifyPropertyChanged(nameof(UpdateOrExportAllFiles));
            }
        }

        /// <summary>
        /// Starts true, unlike the other flags except CleanupNamesakes, whose field initializer
        /// also sets true.
        /// </summary>
        private bool _saveMappings = true;
        public bool SaveMappings
        {
            get => _saveMappings;
            set
            {
                if (_saveMappings == value) return;
                _saveMappings = value;
                this.NotifyPropertyChanged(nameof(SaveMappings));
            }
        }

        private string _transactionGroupName;
        public string TransactionGroupName
        {
            get => _transactionGroupName;
            set
            {
                // A null name compared with a null field counts as equal, so Create_Sync(null)
                // raises no notification and leaves the name null.
                if (String.Equals(_transactionGroupName, value, StringComparison.Ordinal)) return;
                _transactionGroupName = value;
                this.NotifyPropertyChanged(nameof(TransactionGroupName));
            }
        }
        //............................................................
        private bool _cleanupNamesakes=true;
        public bool CleanupNamesakes
        {
            get => _cleanupNamesakes;
            set
            {
                if (_cleanupNamesakes == value) return;
                _cleanupNamesakes = value;
                this.NotifyPropertyChanged(nameof(CleanupNamesakes));
            }
        }

        private ProgressViewHelper _progressHelper;
        public ProgressViewHelper ProgressHelper
        {
            get => _progressHelper;
            set
            {
                // Static object.Equals handles null on either side before it calls the helper's
                // own Equals, so assigning null to an already null helper is silent.
                if (Equals(_progressHelper, value)) return;
                _progressHelper = value;
                this.NotifyPropertyChanged(nameof(ProgressHelper));
            }
        }




        //..........constructors........................

        private ProcessingOptions() 
        {
        }


        //..........Factory Methods........................
        public static ProcessingOptions Create_ProjectProperties()
        {
            // Create_ProjectProperties, Create_Incoming and Create_CloudProperties build identical
            // options, all with this fixed group name and every other setting at its default.
            return new ProcessingOptions
            {
                TransactionGroupName = "Guardian Cleanup",
            };
        }

        public static ProcessingOptions Create_Incoming()
        {
            return new ProcessingOptions
            {
                TransactionGroupName = "Guardian Cleanup",
            };
        }

        public static ProcessingOptions Create_CloudProperties()
        {
            return new ProcessingOptions
            {
                TransactionGroupName = "Guardian Cleanup"
            };
        }

        /// <summary>
        /// Create_Sync and Create_DuplicateDetector take the group name from the caller and are
        /// otherwise identical to each other.
        /// </summary>
        public static ProcessingOptions Create_Sync(string transactionName)
        {
            return new ProcessingOptions
            {
                TransactionGroupName = transactionName
            };
        }

        public static ProcessingOptions Create_DuplicateDetector(string transactionName)
        {
            return new ProcessingOptions
            {
                TransactionGroupName = transactionName
            };
        }
    }
}
