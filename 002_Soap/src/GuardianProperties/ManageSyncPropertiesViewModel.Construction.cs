using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.GuardianPropertyContract;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// Construction, loading and the replacement callback of the manage-sync dialog.
    /// </summary>
    public partial class ManageSyncPropertiesViewModel : ViewModelBase
    {
        /// <summary>
        /// Sorts the loaded items into the per-section lists and fills the bound collections.
        /// </summary>
        public ManageSyncPropertiesViewModel(List<IPropertyItem> properties, ProjectToCloudSyncDataProvider syncDataProvider,
            bool startNewTransactionForChanges)
        {
            SyncDataProvider = syncDataProvider;
            StartNewTransactionForChanges = startNewTransactionForChanges;
            SetAllProperties(properties ?? new List<IPropertyItem>());

            CollapseExpanderCommand = new ActionRelayCommand(CollapseExpander);
            FillPatternExpandCommand = new ActionRelayCommand(ExpandFillPattern);
            LinePatternExpandCommand = new ActionRelayCommand(ExpandLinePattern);
            LineStyleExpandCommand = new ActionRelayCommand(ExpandLineStyle);
            ArrowheadExpandCommand = new ActionRelayCommand(ExpandArrowhead);
            AngularDimensionExpandCommand = new ActionRelayCommand(ExpandAngularDimension);
            LinearDimensionExpandCommand = new ActionRelayCommand(ExpandLinearDimension);
            DiameterDimensionExpandCommand = new ActionRelayCommand(ExpandDiameterDimension);
            RadialDimensionExpandCommand = new ActionRelayCommand(ExpandRadialDimension);
            SpotElevationDimensionExpandCommand = new ActionRelayCommand(ExpandSpotElevationDimension);
            SpotCoordinateDimensionExpandCommand = new ActionRelayCommand(ExpandSpotCoordinateDimension);
            SpotSlopeDimensionExpandCommand = new ActionRelayCommand(ExpandSpotSlopeDimension);
            TextExpandCommand = new ActionRelayCommand(ExpandText);
            RevitGridExpandCommand = new ActionRelayCommand(ExpandRevitGrid);
            FilledRegionExpandCommand = new ActionRelayCommand(ExpandFilledRegion);
            AutoSyncAllMatchingPropertiesCommand = new ActionRelayCommand(AutoSyncAllMatchingProperties,
                () => PropertyItems_AllTypes_UnsyncedCompleteMatch.Any());

            PopulateProperties();
            PrimaryItemReplacedCallback = (oldItem, newItem) => RemoveReplacedPrimaryItem(oldItem, newItem);
        }

        /// <summary>
        /// Opens the dialog over the project's syncable fill patterns, line styles, line patterns
        /// and system family types, with their sync data. Without showDialog nothing is shown.
        /// </summary>
        public static void ShowManageSync(Document document, string workspaceId, GuardianPropertyManager projectGPM,
            ISyncDataProvider syncDataProvider, SyncedCloudPropertyState syncedCloudPropertyState, bool showDialog)
        {
            if (!showDialog || projectGPM == null)
                return;
            var properties = LoadProperties(projectGPM);
            // The lists keep only linked items, so the items' cloud counterparts (and the state of
            // deleted cloud properties) are loaded first.
            if (syncDataProvider != null)
                GuardianPropertyOperations.PopulateSyncInfoForAllElementsAsync(syncDataProvider, properties, syncedCloudPropertyState).GetAwaiter().GetResult();
            using (var viewModel = new ManageSyncPropertiesViewModel(properties, syncDataProvider as ProjectToCloudSyncDataProvider, true))
            {
                var view = new ManageSyncPropertiesView(null);
                viewModel.AssociatedWindow = view;
                view.DataContext = viewModel;
                view.ShowDialog();
                view.DataContext = null;
            }
        }

        /// <summary>
        /// The in-scope items of the types the dialog lists; system family types only of the kinds
        /// that can be synced.
        /// </summary>
        private static List<IPropertyItem> LoadProperties(GuardianPropertyManager gpm)
        {
            var dem = gpm?.DEM;
            if (dem == null)
                return new List<IPropertyItem>();
            return dem.FillPatterns_InScope
                .Concat(dem.LineStyle_InScope)
                .Concat(dem.LinePatterns_InScope)
                .Concat(dem.SystemFamilies_InScope.Where(x =>
                    GlobalSync.IsSyncablePropertyKind(x.GuardianPropertyRepresentation?.SystemFamilyTypeDetails?.GuardianPropertyKind ?? GuardianPropertyKinds.None)))
                .ToList();
        }

        private void SetAllProperties(List<IPropertyItem> properties)
        {
            List<IPropertyItem> OfKind(GuardianPropertyKinds kind) => properties
                .Where(x => x.PropertyType == PropertyType.SystemFamily &&
                            x.GuardianPropertyRepresentation?.SystemFamilyTypeDetails?.GuardianPropertyKind == kind)
                .ToList();

            AllFillPatternPrimaryPropertyItems = properties.Where(x => x.PropertyType == PropertyType.FillPattern).ToList();
            AllLineStylePrimaryPropertyItems = properties.Where(x => x.PropertyType == PropertyType.LineStyle).ToList();
            AllLinePatternPrimaryPropertyItems = properties.Where(x => x.PropertyType == PropertyType.LinePattern).ToList();
            AllArrowheadProperties = OfKind(GuardianPropertyKinds.SystemFamilyType_Arrowhead);
            AllAngualrDimensionProperties = OfKind(GuardianPropertyKinds.SystemFamilyType_DimensionType_Angular);
            AllLinearDimensionProperties = OfKind(GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear);
            AllDiameterDimensionProperties = OfKind(GuardianPropertyKinds.SystemFamilyType_DimensionType_Diameter);
            AllRadialDimensionProperties = OfKind(GuardianPropertyKinds.SystemFamilyType_DimensionType_Radial);
            AllSpotElevationDimensionProperties = OfKind(GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Elevations);
            AllSpotCoordinatesDimensionProperties = OfKind(GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Coordinates);
            AllSpotSlopesDimensionProperties = OfKind(GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Slopes);
            AllTextProperties = OfKind(GuardianPropertyKinds.SystemFamilyType_Text);
            AllRevitGridProperties = OfKind(GuardianPropertyKinds.SystemFamilyType_Grid);
            AllFilledRegionProperties = OfKind(GuardianPropertyKinds.SystemFamilyType_FilledRegion);
        }

        /// <summary>
        /// Links every unlinked item that is identical to a cloud item, without changing either
        /// side, then rebuilds the lists.
        /// </summary>
        private void AutoSyncAllMatchingProperties()
        {
            var window = AssociatedWindow?.GetWindow();
            foreach (var item in PropertyItems_AllTypes_UnsyncedCompleteMatch.ToList())
            {
                var options = new PropertySyncOptions { LinkProperties = true, ArePrimaryAndToSyncIdentical = true };
                item.SyncProperty(item.Context, new Tuple<Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem>(null, options, null),
                    SyncDataProvider, window, StartNewTransactionForChanges, PrimaryItemReplacedCallback);
            }
            PopulateProperties();
        }

        /// <summary>
        /// A sync that replaced a primary item drops the old one from every list; the lists are
        /// then rebuilt.
        /// </summary>
        private bool RemoveReplacedPrimaryItem(IPropertyItem oldItem, IPropertyItem newItem)
        {
            foreach (var list in new[]
                     {
                         AllFillPatternPrimaryPropertyItems, AllLineStylePrimaryPropertyItems, AllLinePatternPrimaryPropertyItems,
                         AllArrowheadProperties, AllAngualrDimensionProperties, AllLinearDimensionProperties, AllDiameterDimensionProperties,
                         AllRadialDimensionProperties, AllSpotElevationDimensionProperties, AllSpotCoordinatesDimensionProperties,
                         AllSpotSlopesDimensionProperties, AllTextProperties, AllRevitGridProperties, AllFilledRegionProperties
                     })
            {
                if (list != null && list.Remove(oldItem) && newItem != null && !list.Contains(newItem))
                    list.Add(newItem);
            }
            PopulateProperties();
            return true;
        }
    }
}
