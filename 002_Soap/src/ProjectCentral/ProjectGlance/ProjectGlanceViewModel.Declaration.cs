/*
 * Holds the state and bindable properties of the project-at-a-glance view model: a private copy of
 * cached basic data, the hierarchy root the view shows, the current multi-selection, a formatted
 * run-time label and three commands. The constructor wires Refresh, ShowElementInProject and
 * RenameElement into the commands, the last two with can-execute predicates. Each setter returns
 * early on an equal value and otherwise raises a change notification; the public ones also call
 * RefreshProperty. GlanceCollection has no field of its own and is recomputed from VisualRoot on
 * every read. The MissingFiles enum supplies the group ids and display descriptions used for
 * missing linked files.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using FastCloner.Code;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Mapping;
using Soap.Model.Accordion;
using Soap.Models;
using Soap.MVVM;
using Soap.NestedCondition;
using Soap.NestedCondition.Dialogs;
using Soap.NestedCondition.Evaluation;
using Soap.Properties;
using Soap.ProtectedFamilies;
using Soap.ProtectedPins;
using Soap.Revit.ExternalEvents;
using Soap.RevitKnowledgebase;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.VisualHierarchy;
using Soap.WorksetManager;
using WorksetManagerExtensibleStorageHelper = Soap.WorksetManager.WorksetManagerExtensibleStorageHelper;

namespace Soap.ProjectCentral.ProjectGlance;

public partial class ProjectGlanceViewModel : RevitAccordionItem
{
    private BasicCacheData _localBasicData;
    private GenericHierarchyRoot _visualRoot;
    private IList _selectedElement;

    private string _runTime;
    private ActionRelayCommand _refreshCommand;
    private ActionRelayCommand _showInProjectCommand;
    private ActionRelayCommand _renameElementCommand;

    public ProjectGlanceViewModel(ProjectInsightViewModel projectInsightViewModel) : base(projectInsightViewModel)
    {
        RefreshCommand = new ActionRelayCommand(Refresh);
        // ShowInProject and Rename are enabled only while their predicates return true; Refresh
        // has no predicate, so it is always available.
        ShowInProjectCommand = new ActionRelayCommand(ShowElementInProject, ExecuteShowElementInProject);
        RenameElementCommand = new ActionRelayCommand(RenameElement, ExecuteRenameElement);
    }

    /// <summary>
    /// Yields null when there is no associated view or it is of another type, so callers check it
    /// before use.
    /// </summary>
    private ProjectGlanceView View => AssociatedView as ProjectGlanceView;

    private BasicCacheData LocalBasicData
    {
        get => _localBasicData;
        set
        {
            if (Equals(_localBasicData, value))
                return;
            _localBasicData = value;
            OnPropertyChanged(nameof(LocalBasicData));
        }
    }

    public GenericHierarchyRoot VisualRoot
    {
        get => _visualRoot;
        set
        {
            if (Equals(_visualRoot, value))
                return;
            _visualRoot = value;
            // GlanceCollection is derived from VisualRoot, so it is notified here as well; without
            // this, bound lists would keep showing the old sections.
            OnPropertyChanged(nameof(GlanceCollection));
            OnPropertyChanged(nameof(VisualRoot));
            RefreshProperty(nameof(VisualRoot));
        }
    }

    public IList<GenericHierarchyItem> GlanceCollection
    {
        get
        {
            var baseData = VisualRoot?.Dependencies;
            // Returns a new list sorted by each section payload's Order, so orders 3, 1, 2 come
            // back as 1, 2, 3. It returns null when there is no root or the root has no
            // dependencies. A payload that is not ProjectGlanceData makes the cast throw.
            return baseData?.OrderBy(x => ((ProjectGlanceData)x.Payload).Order).ToList();
        }
    }

    public IList SelectedElement
    {
        get => _selectedElement;
        set
        {
            if (Equals(_selectedElement, value))
                return;
            _selectedElement = value;
            OnPropertyChanged(nameof(SelectedElement));
            RefreshProperty(nameof(SelectedElement));
        }
    }

    /// <summary>
    /// Format string whose placeholder receives the elapsed scan time after each refresh.
    /// </summary>
    private static readonly string TimeToRuneString = Resources.ProjectCentral_ProjectGlance_TimeToRun;

    public string RunTime
    {
        get => _runTime;
        set
        {
            if (string.Equals(_runTime, value))
            {
                return;
            }
            _runTime = value;
            OnPropertyChanged(nameof(RunTime));
            RefreshProperty(nameof(RunTime));
        }
    }

    public ActionRelayCommand RefreshCommand
    {
        get => _refreshCommand;
        set
        {
            if (Equals(_refreshCommand, value))
                return;
            _refreshCommand = value;
            OnPropertyChanged(nameof(RefreshCommand));
        }
    }

    public ActionRelayCommand ShowInProjectCommand
    {
        get => _showInProjectCommand;
        set
        {
            if (Equals(_showInProjectCommand, value))
                return;
            _showInProjectCommand = value;
            OnPropertyChanged(nameof(ShowInProjectCommand));
        }
    }

    public ActionRelayCommand RenameElementCommand
    {
        get => _renameElementCommand;
        set
        {
            if (Equals(_renameElementCommand, value))
                return;
            _renameElementCommand = value;
            OnPropertyChanged(nameof(RenameElementCommand));
        }
    }

    /// <summary>
    /// Values 1 to 8 serve as CategoryId for missing-file groups. Each Description becomes the
    /// group caption when no Revit category label is found for that id.
    /// </summary>
    private enum MissingFiles : int
    {
        None = 0,
        [Description("Revit Links")]
        RevitLink = 1,
        [Description("IFC")]
        IFC = 2,
        [Description("CAD Formats")]
        CADFormat = 3,
        [Description("DWF Markups")]
        DWFMarkups = 4,
        [Description("Point Clouds")]
        PointClouds = 5,
        [Description("Topography")]
        Topography = 6,
        [Description("PDF")]
        PDF = 7,
        [Description("Images")]
        Images = 8,
    }
}
