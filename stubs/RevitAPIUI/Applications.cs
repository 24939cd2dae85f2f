// Stand-in for the application classes of Revit's RevitAPIUI.dll (Autodesk.Revit.UI
// IExternalApplication, IExternalCommand, IExternalCommandAvailability, ExternalCommandData, Result, UIControlledApplication,
// UIApplication, UIDocument, UIView). The host starts an add-in with a UIControlledApplication made
// for its Application. The active document is the one the application opened last.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1,
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }

    public class UIControlledApplication
    {
        private readonly Application application;

        public UIControlledApplication(Application application)
        {
            this.application = application;
            ControlledApplication = new ControlledApplication(application);
            UIApplication.Current = application;
        }

        public ControlledApplication ControlledApplication { get; }
        /// <summary>The id of the add-in being started, as its manifest names it; the host sets it.</summary>
        public AddInId ActiveAddInId { get; set; }
        public IList<IExternalApplication> LoadedApplications { get; } = new List<IExternalApplication>();
        public IntPtr MainWindowHandle => IntPtr.Zero;

        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;
        public event EventHandler<DisplayingOptionsDialogEventArgs> DisplayingOptionsDialog;
        public event EventHandler<ViewActivatedEventArgs> ViewActivated;
        public event EventHandler<ThemeChangedEventArgs> ThemeChanged;

        /// <summary>Makes a panel on the add-ins tab of ComponentManager.Ribbon.</summary>
        public RibbonPanel CreateRibbonPanel(string panelName)
        {
            var panel = new RibbonPanel(panelName);
            Autodesk.Windows.ComponentManager.Ribbon.FindTab("Add-Ins").Panels.Add(panel.Panel);
            return panel;
        }

        public AddInCommandBinding CreateAddInCommandBinding(RevitCommandId revitCommandId) => AddInCommandBinding.Create(revitCommandId);
        public void RemoveAddInCommandBinding(RevitCommandId revitCommandId) => AddInCommandBinding.Remove(revitCommandId);
    }

    public class UIApplication
    {
        /// <summary>The application the host made the last UI application for; external events run with it.</summary>
        internal static Application Current { get; set; }

        public UIApplication(Application application)
        {
            Application = application;
            if (application != null) Current = application;
        }

        public Application Application { get; }
        public IntPtr MainWindowHandle => IntPtr.Zero;
        public UIDocument ActiveUIDocument => ActiveDocument == null ? null : new UIDocument(ActiveDocument);
        private Document ActiveDocument => Application?.Documents.LastOrDefault();

        public bool CanPostCommand(RevitCommandId commandId) => commandId != null;

        /// <summary>Runs the command's add-in binding, if there is one: BeforeExecuted, then Executed unless cancelled.</summary>
        public void PostCommand(RevitCommandId commandId) => AddInCommandBinding.Run(commandId, this, ActiveDocument);
    }

    public class UIDocument
    {
        /// <summary>What the screen shows of a document: its selection and open views.</summary>
        private class State
        {
            public readonly Selection.Selection Selection = new Selection.Selection();
            public readonly List<UIView> OpenViews = new List<UIView>();
        }

        private static readonly ConditionalWeakTable<Document, State> states = new ConditionalWeakTable<Document, State>();

        public UIDocument(Document document) { Document = document; }

        public Document Document { get; }
        public UIApplication Application => new UIApplication(Document?.Application);
        private readonly State noDocumentState = new State();
        private State UIState => Document == null ? noDocumentState : states.GetValue(Document, _ => new State());

        /// <summary>The selection lives with the document, so every UIDocument of it sees the same one.</summary>
        public Selection.Selection Selection => UIState.Selection;

        public View ActiveView => Document?.ActiveView;

        public IList<UIView> GetOpenUIViews() => UIState.OpenViews.ToList();

        /// <summary>Zooming to elements is the screen's job; the stand-in has none.</summary>
        public void ShowElements(ICollection<ElementId> elementIds) { }
        public void ShowElements(ElementSet elements) { }

        /// <summary>Opens the view, if it is not open yet, as the active one.</summary>
        public void RequestViewChange(View view)
        {
            var views = UIState.OpenViews;
            if (!views.Any(x => x.View == view)) views.Add(new UIView(view, views));
            if (Document != null) Document.ActiveView = view;
        }
    }

    public class UIView
    {
        private readonly List<UIView> openViews;

        internal UIView(View view, List<UIView> openViews)
        {
            View = view;
            this.openViews = openViews;
        }

        internal View View { get; }
        public ElementId ViewId => View?.Id;

        public void Close() => openViews.Remove(this);
    }
}
