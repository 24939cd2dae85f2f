/*
 * Backs a dialog that edits one fill pattern. The constructor swaps the item's pattern for a deep
 * clone, sets a title from the new and duplicate flags and the pattern type, and fills the
 * orientation choices. The grid add and delete commands change the clone's FillGrids list, then
 * raise FillGridCollection and reset the preview. The preview is rendered lazily: reading
 * PreviewImageLarge while it is null starts a background render, whose result is stored and raised
 * once it is ready. OK and Cancel only ask the base class to close the window, with true or false.
 */
using Newtonsoft.Json;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using Soap.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Soap.Preview;
using Autodesk.Revit.DB;
using FillGrid = Soap.Models.FillGrid;


namespace Soap.ProjectProperties
{
    /// <summary>
    /// View model for the single-pattern editor; edits go to a deep clone of the pattern, which
    /// the item is given, and the item is also kept in OriginalPatternPropertyItem.
    /// </summary>
    public class FillPatternEditorViewModel: ViewModelBase
    {

        #region PRIVATE MEMBERS

        // Private Fields
        private string _windowTitle;
        private List<PatternHostOrientation> _orientationHost;
        private PatternHostOrientation _orientationSelected;
        private int _orientationValueSelected;
        private int _windowWidth;
        /// <summary>
        /// Both flags are set once by the constructor; _isNew wins over _isDuplicate when both are
        /// true, both for the title and for the initial preview reset.
        /// </summary>
        private bool _isDuplicate;
        private bool _isNew;

        /// <summary>
        /// Both item fields hold the same object, so a read through either one sees the cloned
        /// pattern.
        /// </summary>
        private IPropertyItem _fillPatternPropertyItem;
        private IPropertyItem _originalPropertyItemForSync;


        // ActionRelay Commands Private Fields
        private ActionRelayParameterCommand _okCommand;
        private ActionRelayCommand _cancelCommand;
        private ActionRelayParameterCommand _deleteFillGridCommand;
        private ActionRelayCommand _addFillGridCommand;
        private int _previewImageWidth;
        private int _previewImageHeight;
        private Bitmap _previewImageLarge;
        /// <summary>
        /// Checked by the PreviewImageLarge getter and by getPreviewImageLargeAsync before a render
        /// starts, and cleared in a finally block even when rendering throws.
        /// </summary>
        private bool _previewLargeBeingRendered;

        #endregion

        #region PUBLIC DATA PROPERTIES

        //XAML Bound

        private const string EditTitle = "Edit Pattern Properties";
        private const string DuplicateTitle = "Duplicate Pattern Properties";
        private const string NewTitle = "New Pattern";

        private const string WindowTitleProperty = "WindowTitle";
        private const string OrientationHostProperty = "OrientationHost";
        private const string OrientationSelectedProperty = "OrientationSelected";
        private const string OrientationValueSelectedProperty = "OrientationValueSelected";

        /// <summary>
        /// An unchanged value returns early; otherwise the change is raised twice, once through
        /// OnPropertyChanged and once through RefreshProperty with the named constant.
        /// OrientationHost, OrientationSelected, OrientationValueSelected, WindowWidth and the
        /// preview size properties follow the same pattern.
        /// </summary>
        public string WindowTitle
        {
            get => _windowTitle; set
            {
                if (Equals(_windowTitle, value))
                {
                    return;
                }

                _windowTitle = value;
                OnPropertyChanged();
                RefreshProperty(WindowTitleProperty);
            }
        }

        /// <summary>
        /// Has no setter; the commands and the preview render reach the cloned pattern through this
        /// property.
        /// </summary>
        public IPropertyItem PatternPropertyItem
        {
            get => _fillPatternPropertyItem;
        }

        public IPropertyItem OriginalPatternPropertyItem
        {
            get => _originalPropertyItemForSync; set
            {
                if (Equals(_originalPropertyItemForSync, value))
                {
                    return;
                }

                _originalPropertyItemForSync = value;
                OnPropertyChanged();
            }
        }

        public List<PatternHostOrientation> OrientationHost
        {
            get => _orientationHost; set
            {
                if (Equals(_orientationHost, value))
                {
                    return;
                }

                _orientationHost = value;
                OnPropertyChanged();
                RefreshProperty(OrientationHostProperty);
            }
        }

        public PatternHostOrientation OrientationSelected
        {
            get => _orientationSelected; set
            {
                if (Equals(_orientationSelected, value))
                {
                    return;
                }

                _orientationSelected = value;
                OnPropertyChanged();
                RefreshProperty(OrientationSelectedProperty);
            }
        }

        public int OrientationValueSelected
        {
            get => _orientationValueSelected; set
            {
                if (_orientationValueSelected == value)
                {
                    return;
                }

                _orientationValueSelected = value;
                OnPropertyChanged();
                RefreshProperty(OrientationValueSelectedProperty);
            }
        }

        /// <summary>
        /// Maps FillPatternType to the target name used in the title: 0 gives Drafting, 1 gives
        /// Model, and any other value is cast to enum value 2.
        /// </summary>
        private FillPatternTarget FillPatternTargetType
        {
            get
            {
                return PatternPropertyItem.GuardianPropertyRepresentation.FillPatternDetails.FillPatternType switch
                {
                    0 => FillPatternTarget.Drafting,
                    1 => FillPatternTarget.Model,
                    _ => (FillPatternTarget)2
                };

            }
        }


        /// <summary>
        /// Copies FillGrids into a fresh ObservableCollection on every read, so adding to or
        /// removing from the returned collection does not change the pattern. The commands edit
        /// FillGrids directly and then raise this property, so the view reads a new copy.
        /// </summary>
        public ObservableCollection<FillGrid> FillGridCollection
        {
            get
            {
                return new ObservableCollection<FillGrid>(PatternPropertyItem.GuardianPropertyRepresentation.FillPatternDetails.FillGrids.ToList());

            }
        }

        public int WindowWidth
        {
            get => _windowWidth;
            set
            {
                if (_windowWidth == value)
                {
                    return;
                }

                _windowWidth = value;
                OnPropertyChanged();
                RefreshProperty(nameof(WindowWidth));
            }
        }

        private const string ImageWidthProperty = "PreviewImageWidth";
        public int PreviewImageWidth
        {
            get => _previewImageWidth; set
            {
                if (_previewImageWidth == value)
                {
                    return;
                }

                _previewImageWidth = value;
                OnPropertyChanged();
                RefreshProperty(ImageWidthProperty);
            }
        }

        private const string ImageHeightProperty = "PreviewImageHeight";
        public int PreviewImageHeight
        {
            get => _previewImageHeight; set
            {
                if (_previewImageHeight == value)
                {
                    return;
                }

                _previewImageHeight = value;
                OnPropertyChanged();
                RefreshProperty(ImageHeightProperty);
            }

        }

        /// <summary>
        /// Reading while no image exists and no render is running starts getPreviewImageLargeAsync
        /// without awaiting it and returns null at once; the finished image arrives later through
        /// RefreshProperty. The setter raises only OnPropertyChanged.
        /// </summary>
        public Bitmap PreviewImageLarge
        {
            get
            {
                if (_previewImageLarge == null && !_previewLargeBeingRendered)
                {
                    _ = getPreviewImageLargeAsync().ConfigureAwait(false);
                }
                return _previewImageLarge;
            }
            set
            {
                if (Equals(_previewImageLarge, value))
                {
                    return;
                }

                _previewImageLarge = value;
                OnPropertyChanged();

            }
        }

        #endregion

        #region CONSTRUCTOR

        public FillPatternEditorViewModel(IPropertyItem fillPatternProperty, bool isDuplicate = false, bool isNew = false)
        {
            _isDuplicate = isDuplicate;
            _isNew = isNew;
            OriginalPatternPropertyItem = fillPatternProperty;
            _fillPatternPropertyItem = fillPatternProperty;
            // The item is given a deep clone of its pattern, so grid adds and deletes do not
            // reach the pattern object it held before.
            _fillPatternPropertyItem.GuardianPropertyRepresentation = SoapCommonUtils.DeepClone(fillPatternProperty.GuardianPropertyRepresentation);





            // Runs after the clone is assigned, so the title and any preview read from the cloned
            // pattern.
            OnViewModelLoad();
        }


        #endregion

        #region PRIVATE MEMBERS


        private void OnViewModelLoad()
        {
            WindowWidth = 270;


            string windowTitle = string.Empty;
            // A new pattern gets a title with no type suffix and a preview reset; an existing
            // pattern gets the Edit or Duplicate title with the target type appended.
            if (_isNew)
            {
                 windowTitle = SetWindowTitle(NewTitle);
                RefreshPreview();
            }
            else if (!(_isDuplicate))
            {
                windowTitle = SetWindowTitle(EditTitle);
            }
            else
            {
                windowTitle = SetWindowTitle(DuplicateTitle);
            }

            WindowTitle = windowTitle;

            PreviewImageHeight = 500;
            PreviewImageWidth = 270;


            // IDs 0 to 2 pair each orientation option with its display name; the list is rebuilt
            // on every load and no selection is made here.
            OrientationHost = new List<PatternHostOrientation>(new List<PatternHostOrientation>() { new PatternHostOrientation() { OrientationID = 0, OrientationName = "Orient To View" },
                                                                                                    new PatternHostOrientation() { OrientationID = 1, OrientationName = "Keep Readable" },
                                                                                                    new PatternHostOrientation() { OrientationID = 2, OrientationName = "Align with element"} });

        }

        /// <summary>
        /// Clearing the image and raising the property makes a bound view read the getter again,
        /// which starts a new render because the image is now null. The explicit raise is needed
        /// because setting null when the image is already null returns early in the setter.
        /// </summary>
        public void RefreshPreview()
        {
            PreviewImageLarge = null;
            RefreshProperty(nameof(PreviewImageLarge));
        }
        /// <summary>
        /// Returns the title alone for a new pattern; otherwise it appends the target name, so an
        /// edit of a pattern with type 1 gives "Edit Pattern Properties - Model".
        /// </summary>
        private string SetWindowTitle(string title)
        {
            if(_isNew)
            {
                return title;
            }
            return $"{title} - {FillPatternTargetType.ToString()}";


        }
        /// <summary>
        /// Repeats the getter's checks, then runs the synchronous render on a task started by
        /// Task.Factory.StartNew, with ConfigureAwait(false) so the continuation does not return to
        /// the calling context.
        /// </summary>
        private async Task getPreviewImageLargeAsync()
        {
            if (_previewImageLarge == null && !_previewLargeBeingRendered)
            {
                await Task.Factory.StartNew(() => getPreviewImageLarge()).ConfigureAwait(false);
            }

        }

        /// <summary>
        /// Runs on the background task and blocks on PropertyPreviewManager's render at the current
        /// preview width and height. It stores the bitmap in the field, bypassing the setter, and
        /// raises PreviewImageLarge itself.
        /// </summary>
        private void getPreviewImageLarge()
        {
            _previewLargeBeingRendered = true;
            try
            {
                var image = PropertyPreviewManager.GetPropertyPreviewImage(PatternPropertyItem.GuardianPropertyRepresentation, PreviewImageWidth, PreviewImageHeight).ConfigureAwait(false).GetAwaiter().GetResult();
                _previewImageLarge = image;
                RefreshProperty(nameof(PreviewImageLarge));
            }
            finally
            {
                _previewLargeBeingRendered = false;
            }
        }
        #endregion
        #region ACTIONRELAYCOMMANDS

        /// <summary>
        /// A new command object is created on every read of this property, and the same is true of
        /// the other three commands.
        /// </summary>
        public ActionRelayParameterCommand OkCommand
        {
            get
            {
                _okCommand = new ActionRelayParameterCommand(p =>
                {
                    AttemptCloseAssociatedWindow(true);
                });
                return _okCommand;
            }
        }

        public ActionRelayCommand CancelCommand
        {
            get
            {
                _cancelCommand = new ActionRelayCommand(() =>
                {
                    AttemptCloseAssociatedWindow(false);
                });
                return _cancelCommand;
            }
        }

        public ActionRelayParameterCommand DeleteFillGridCommand
        {
            get
            {
                // The parameter is cast with as, so a parameter that is not a FillGrid reaches
                // Remove as null. After the removal the grid list and the preview are refreshed.
                _deleteFillGridCommand = new ActionRelayParameterCommand(p =>
                {
                    PatternPropertyItem.GuardianPropertyRepresentation.FillPatternDetails.FillGrids.Remove(p as FillGrid);
                    RefreshProperty(nameof(FillGridCollection));
                    RefreshPreview();
                });
                return _deleteFillGridCommand;
            }
        }
        public ActionRelayCommand AddFillGridCommand
        {
            get
            {
                _addFillGridCommand = new ActionRelayCommand(() =>
                {
                    // A new grid starts at the origin with angle 0 and an empty segment list;
                    // after it is added, the grid list and the preview are refreshed.
                    var fillGrid = new FillGrid
                    {
                        FillGridAngle = 0,
                        FillGridOffset = 0.00328084,  // Default of 1 mm converted to ft
                        FillGridShift = 0.00328084,  // Default of 1 mm converted to ft
                        FillGridOrigin = new UVOrigin(0, 0),
                        FillGridSegments = new List<double?>()

                    };
                    PatternPropertyItem.GuardianPropertyRepresentation.FillPatternDetails.FillGrids.Add(fillGrid);
                    RefreshProperty(nameof(FillGridCollection));
                    RefreshPreview();
                });
                return _addFillGridCommand;
            }
        }
        #endregion

    }
    /// <summary>
    /// Pairs an orientation ID with the name shown for it in the OrientationHost list.
    /// </summary>
    public class PatternHostOrientation

    {
        public int OrientationID { get; set; }
        public string OrientationName { get; set; }
    }

}
