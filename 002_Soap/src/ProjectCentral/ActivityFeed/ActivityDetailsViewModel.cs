/*
 * View model behind the activity details window for one activity feed entry. LoadDataAsync fetches
 * the entry's details and, for user-event and warning entries, fills in the title, the user
 * comment, and whether the element list and the before/after screenshots are shown. The element
 * and view commands look targets up in the Revit document and pass them to Revit through the
 * shared external-event arguments. The filter command publishes a user filter tagged with this
 * feed's instance id. Window sizing runs once, when the screenshot area reports a height. Disposal
 * clears the entry's back-reference to this view model.
 */
using Soap.Events.ProjectCentral;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.ProjectCentral.Dialogs;
using Soap.Revit.Applications;
using Soap.Revit.ExternalEvents;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using MVVM = Soap.MVVM;

namespace Soap.ProjectCentral.ActivityFeed
{
    public class ActivityDetailsViewModel : ViewModelBase
    {
        #region Private Fields
        /// <summary>
        /// Captured by the open-element and open-view can-execute checks, so a null document
        /// disables both commands for the life of the view model.
        /// </summary>
        private readonly Autodesk.Revit.DB.Document document;
        private readonly Autodesk.Revit.UI.UIApplication uIApplication;
        /// <summary>
        /// Copied into every filter event this view model publishes, as InstanceId.
        /// </summary>
        private readonly string instanceId;
        private MVVM.ActionRelayParameterCommand _openElementCommand;
        private ActionRelayCommand _openViewCommand;
        private MVVM.ActionRelayParameterCommand _applyUserFilterCommand;
        /// <summary>
        /// Shown until LoadDataAsync replaces it for a user-event or warning entry.
        /// </summary>
        private string _title = "Activity Details";
        private Soap.Models.ActivityFeed activityFeed;
        private ActivityFeedDetails _activityFeedDetails;
        private int _referredDocumentType;
        private bool isLoading;
        private bool isElementScrollViewerVisible;
        private bool isImageSectionVisible;
        private ScreenshotsViewModel _screenshotsViewModel;
        private bool disposedValue;
        private string _contentTitle;
        private double _screenshotsViewActualHeight;
        /// <summary>
        /// Set once AssignInitialWindowHeight has sized a SoapWindow, so later screenshot height
        /// changes do not resize the window again.
        /// </summary>
        private bool isInitialHeightAssigned;
        #endregion Private Fields

        #region Constructor
        public ActivityDetailsViewModel(Soap.Models.ActivityFeed activityFeed, Autodesk.Revit.DB.Document document, Autodesk.Revit.UI.UIApplication uIApplication, string instanceId)
        {
            this.activityFeed = activityFeed;
            this.document = document;
            this.uIApplication = uIApplication;
            this.instanceId = instanceId;
            // With no document type on the entry, ReferredDocumentType stays 0 and no case in the
            // template selector matches it.
            if (activityFeed.ReferredDocumentType.HasValue)
                ReferredDocumentType = (int)activityFeed.ReferredDocumentType;
            OpenElementCommand = new MVVM.ActionRelayParameterCommand(OpenElement, (obj) => document != null);
            OpenViewCommand = new ActionRelayCommand(OpenView, () => document != null);
            ApplyUserFilterCommand = new ActionRelayParameterCommand(ApplyUserFilter);
        }
        #endregion Constructor

        #region Public Properties
        public MVVM.ActionRelayParameterCommand OpenElementCommand
        {
            get => _openElementCommand;
            set
            {
                if (Equals(_openElementCommand, value)) return;
                _openElementCommand = value;
                OnPropertyChanged(nameof(OpenElementCommand));
            }
        }

        public ActionRelayCommand OpenViewCommand
        {
            get => _openViewCommand;
            set
            {
                if (Equals(_openViewCommand, value)) return;
                _openViewCommand = value;
                OnPropertyChanged(nameof(OpenViewCommand));
            }
        }

        public ActionRelayParameterCommand ApplyUserFilterCommand
        {
            get => _applyUserFilterCommand;
            set
            {
                if (Equals(_applyUserFilterCommand, value)) return;
                _applyUserFilterCommand = value;
                OnPropertyChanged(nameof(ApplyUserFilterCommand));
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal)) return;
                _title = value;
                OnPropertyChanged(nameof(Title));
                RefreshProperty(nameof(Title));
            }
        }

        public string ContentTitle
        {
            get => _contentTitle;
            set
            {
                if (string.Equals(_contentTitle, value, StringComparison.Ordinal)) return;
                SetProperty(ref _contentTitle, value);
            }
        }

        public int ReferredDocumentType
        {
            get => _referredDocumentType;
            set
            {
                if (_referredDocumentType == value) return;
                _referredDocumentType = value;
                OnPropertyChanged(nameof(ReferredDocumentType));
                RefreshProperty(nameof(ReferredDocumentType));
            }
        }

        public ActivityFeedDetails ActivityFeedDetails
        {
            get => _activityFeedDetails;
            set
            {
                if (Equals(_activityFeedDetails, value)) return;
                _activityFeedDetails = value;
                OnPropertyChanged(nameof(ActivityFeedDetails));
                RefreshProperty(nameof(ActivityFeedDetails));
            }
        }

        public bool IsLoading
        {
            get => isLoading;
            set
            {
                if (isLoading == value) return;
                isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
                RefreshProperty(nameof(IsLoading));
            }
        }

        public bool IsElementScrollViewerVisible
        {
            get => isElementScrollViewerVisible;
            set
            {
                if (isElementScrollViewerVisible == value) return;
                isElementScrollViewerVisible = value;
                OnPropertyChanged(nameof(IsElementScrollViewerVisible));
                RefreshProperty(nameof(IsElementScrollViewerVisible));
            }
        }

        public bool IsImageSectionVisible
        {
            get => isImageSectionVisible;
            set
            {
                if (isImageSectionVisible == value) return;
                isImageSectionVisible = value;
                OnPropertyChanged(nameof(IsImageSectionVisible));
                RefreshProperty(nameof(IsImageSectionVisible));
            }
        }

        public ScreenshotsViewModel ScreenshotsViewModel
        {
            get
            {
                // Created on first read, so the getter never returns null, even after null is
                // assigned through the setter.
                if (_screenshotsViewModel == null)
                {
                    _screenshotsViewModel = new ScreenshotsViewModel();
                }
                return _screenshotsViewModel;
            }
            set
            {
                if (Equals(_screenshotsViewModel, value)) return;
                SetProperty(ref _screenshotsViewModel, value);
            }
        }

        public double ScreenshotsViewActualHeight
        {
            get => _screenshotsViewActualHeight;
            set
            {
                // Exact double comparison: only an unchanged height is skipped, and every other
                // change re-runs the sizing check below.
                if (_screenshotsViewActualHeight == value) return;

                _screenshotsViewActualHeight = value;
                OnPropertyChanged(nameof(ScreenshotsViewActualHeight));

                // Called on every height change, but AssignInitialWindowHeight does nothing once
                // it has sized the window, or while no screenshot image is loaded.
                AssignInitialWindowHeight();
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Turns IsLoading on for the fetch and off in the finally block. It always returns true,
        /// whether the fetch succeeded, threw, or the entry was null, so the result does not report
        /// success. Failures only reach the diagnostic log.
        /// </summary>
        public async Task<bool> LoadDataAsync()
        {
            try
            {
                IsLoading = true;
                if (activityFeed != null)
                {
                    // Fetches the details by the entry's referred id, sub-id and document type.
                    // Only the two cases below change anything else, and the fetched details are
                    // set for every type.
                    ActivityFeedDetails = await MelreNixAppHelper.Instance.GetActivityFeedDetailsAsync(activityFeed.ReferredId, activityFeed.ReferredSubId, (int)activityFeed.ReferredDocumentType);
                    // True for both user events and warnings, because both carry a UserEvent
                    // payload with screenshot links. Every other type leaves the screenshot
                    // section hidden.
                    bool isUserEventType = false;
                    if (ActivityFeedDetails != null && activityFeed.ReferredDocumentType.HasValue)
                    {
                        switch ((int)activityFeed.ReferredDocumentType)
                        {
                            case (int)Soap.Models.ReferredDocumentType.UserEvent:
                                {
                                    isUserEventType = true;
                                    if (ActivityFeedDetails.UserEvent != null)
                                    {
                                        // For example, command name "Move" and user "user1" give
                                        // the title "Move, user1" and the content title "Move".
                                        Title = $"{ActivityFeedDetails.UserEvent.InfoCommandName}, {ActivityFeedDetails.UserEvent.Username}";
                                        ContentTitle = ActivityFeedDetails.UserEvent.InfoCommandName;

                                        // A null, empty or whitespace-only comment is replaced
                                        // with the resource text, so UserComment is never blank
                                        // for this type.
                                        if (string.IsNullOrWhiteSpace(ActivityFeedDetails.UserEvent.InfoUserComment))
                                        {
                                            ActivityFeedDetails.UserComment = Soap.Properties.Resources.Common_No_Message_Submitted;
                                        }
                                        else
                                        {
                                            ActivityFeedDetails.UserComment = ActivityFeedDetails.UserEvent.InfoUserComment;
                                        }
                                        // The element list is shown if any one of the added,
                                        // deleted or selected lists has an entry. Otherwise it
                                        // stays hidden.
                                        if (ActivityFeedDetails.UserEvent.AddedElementInfoList.Count > 0 ||
                                            ActivityFeedDetails.UserEvent.DeletedElementInfoList.Count > 0 ||
                                            ActivityFeedDetails.UserEvent.SelectedElementInfoList.Count > 0)
                                        {
                                            IsElementScrollViewerVisible = true;
                                        }
                                    }
                                    break;
                                }
                            case (int)Soap.Models.ReferredDocumentType.Warning:
                                {
                                    isUserEventType = true;
                                    if (ActivityFeedDetails.UserEvent != null)
                                    {
                                        // Warnings get a fixed title and never turn on the element
                                        // list.
                                        Title = $"Revit Warning, {ActivityFeedDetails.UserEvent.Username}";
                                        ContentTitle = "Revit Warning";
                                        if (string.IsNullOrWhiteSpace(ActivityFeedDetails.UserEvent.InfoUserComment))
                                        {
                                            ActivityFeedDetails.UserComment = Soap.Properties.Resources.Common_No_Message_Submitted;
                                        }
                                        else
                                        {
                                            ActivityFeedDetails.UserComment = ActivityFeedDetails.UserEvent.InfoUserComment;
                                        }
                                    }
                                    break;
                                }
                        }
                        // Each screenshot link is handled on its own: either one being present
                        // shows the image section, and only the matching side becomes visible.
                        if (isUserEventType && ActivityFeedDetails.UserEvent != null)
                        {
                            if (!string.IsNullOrWhiteSpace(ActivityFeedDetails.UserEvent.ScreenshotLinkAfter))
                            {
                                ScreenshotsViewModel.ScreenshotLinkAfter = ActivityFeedDetails.UserEvent.ScreenshotLinkAfter;
                                ScreenshotsViewModel.IsAfterScreenshotVisible = true;
                                IsImageSectionVisible = true;
                            }
                            if (!string.IsNullOrWhiteSpace(ActivityFeedDetails.UserEvent.ScreenshotLinkBefore))
                            {
                                ScreenshotsViewModel.ScreenshotLinkBefore = ActivityFeedDetails.UserEvent.ScreenshotLinkBefore;
                                ScreenshotsViewModel.IsBeforeScreenshotVisible = true;
                                IsImageSectionVisible = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so callers are never told that loading
                // failed.
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                IsLoading = false;
            }

            return true;
        }

        #endregion Public Methods

        #region Command Methods

        /// <summary>
        /// Accepts an ElementInfo, which provides both a unique id and a numeric id, or a string
        /// used as the unique id. For the string form, and for any other parameter type, elementId
        /// stays empty, so a not-found message shows no id.
        /// </summary>
        private void OpenElement(object obj)
        {
            try
            {
                string elementUniqueId = string.Empty;
                string elementId = string.Empty;
                if (obj is ElementInfo elementInfo)
                {
                    elementUniqueId = elementInfo.UniqueId;
                    elementId = elementInfo.Id.ToString();
                }
                else if (obj is string uniqueIdOrId)
                {
                    elementUniqueId = uniqueIdOrId;
                }
                if (!string.IsNullOrWhiteSpace(elementUniqueId))
                {
                    // The lookup is by unique id only, even when an ElementInfo also supplies a
                    // numeric id.
                    Autodesk.Revit.DB.Element element = document.GetElement(elementUniqueId);
                    if (element != null)
                    {
                        // The arguments must be stored on the shared singleton before
                        // RaiseCommonEvent, because the raised event works from whatever request
                        // the singleton last held.
                        ProjectCentralCommonExternalEventArgs.Instance.SetArgsForShowProjectElements(document, element.Id);
                        ProjectCentralCommonExternalEventArgs.Instance.RaiseCommonEvent();
                    }
                    else
                    {
                        ProjectCentralMessageDialog.ShowMessage(string.Format(Soap.Properties.Resources.Common_The_Element_Id_Cannot_Be_Found, elementId), AssociatedWindow.GetWindow());
                    }
                }
                else
                {
                    // A missing or whitespace-only id gives the same not-found message as an
                    // element missing from the document.
                    ProjectCentralMessageDialog.ShowMessage(string.Format(Soap.Properties.Resources.Common_The_Element_Id_Cannot_Be_Found, elementId), AssociatedWindow.GetWindow());
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
            }
        }

        private void OpenView()
        {
            try
            {
                // The view to open is the one active when the event was recorded, found by unique
                // id in this document.
                Autodesk.Revit.DB.Element view = document.GetElement(ActivityFeedDetails.UserEvent.ActiveViewInfo.UniqueId);
                if (view != null)
                {
                    ProjectCentralCommonExternalEventArgs.Instance.SetArgsForOpenProjectView(document, view.Id);
                    ProjectCentralCommonExternalEventArgs.Instance.RaiseCommonEvent();
                }
                else
                {
                    // The not-found message shows the view's Id, while the lookup used its
                    // UniqueId.
                    ProjectCentralMessageDialog.ShowMessage(string.Format(Soap.Properties.Resources.Common_The_View_With_The_Id_Cannot_Be_Found, ActivityFeedDetails.UserEvent.ActiveViewInfo.Id), AssociatedWindow.GetWindow());
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
            }
        }

        /// <summary>
        /// Ignores any parameter that is not a string. A user name publishes a filter with that
        /// user as its only criterion and no request options, tagged with this view model's
        /// instance id.
        /// </summary>
        private void ApplyUserFilter(object obj)
        {
            try
            {
                if (obj is string user)
                {
                    Dictionary<ActivityFeedFilterOption, string> filters = new Dictionary<ActivityFeedFilterOption, string>
                    {
                        { ActivityFeedFilterOption.User, user }
                    };
                    SoapApplication.EventAggregator.GetEvent<ActivityFeedApplyFilterEvent>().Publish(new ActivityFeedFilterEventArgs { InstanceId = instanceId, Filters = filters, RequestOptions = null });
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
            }
        }

        /// <summary>
        /// Sizes the owning window once, only after a screenshot is both visible and has an image
        /// source. A window taller than 800 is capped at 800, unless the screenshot area is shorter
        /// than 336, in which case the window keeps its height minus that area plus 336. For
        /// example, a 1000-high window with a 200-high area gets 1000 - 200 + 336 = 1136, while a
        /// 500-high area gives 800. A window of 800 or less just has its current height locked as
        /// MinHeight.
        /// </summary>
        private void AssignInitialWindowHeight()
        {
            if (!isInitialHeightAssigned && this.ScreenshotsViewModel != null &&
                (this.ScreenshotsViewModel.IsAfterScreenshotVisible || this.ScreenshotsViewModel.IsBeforeScreenshotVisible) &&
                (this.ScreenshotsViewModel.ScreenshotBeforeImageSource != null || this.ScreenshotsViewModel.ScreenshotAfterImageSource != null))
            {
                double maxHeight = 800d;
                Soap.Windows.SoapWindow soapWindow = AssociatedWindow as Soap.Windows.SoapWindow;
                if (soapWindow != null)
                {
                    if (soapWindow.ActualHeight > maxHeight)
                    {
                        double heightForBeforeAfterImages = ScreenshotsViewActualHeight;
                        double placeForDoneButton = 336;
                        if (heightForBeforeAfterImages < placeForDoneButton)
                        {
                            maxHeight = soapWindow.ActualHeight - heightForBeforeAfterImages + placeForDoneButton;
                        }
                        // Turns off content sizing so the explicit Height set next is the one the
                        // window uses.
                        soapWindow.SizeToContent = SizeToContent.Manual;
                        soapWindow.Height = maxHeight;
                        soapWindow.MinHeight = maxHeight;
                    }
                    else
                    {
                        soapWindow.MinHeight = soapWindow.ActualHeight;
                    }
                    // Only set when the associated window is a SoapWindow, so for any other window
                    // the check runs again on the next height change.
                    isInitialHeightAssigned = true;
                }
            }
        }
        #endregion Command Methods

        #region Protected Methods   
        /// <summary>
        /// On the first disposing call it clears the entry's DetailsViewModel and drops the entry.
        /// disposedValue makes repeat calls skip this, and the base Dispose runs every time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    activityFeed.DetailsViewModel = null;
                    activityFeed = null;
                }
                disposedValue = true;
            }

            base.Dispose(disposing);
        }
        #endregion Protected Methods
    }
}
