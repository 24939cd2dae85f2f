namespace Soap.GuardianPropertyContract;

using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using LoadIntersepter;
using Mapping;
using NewDocLoader.DocumentLevel;
using NewDocLoader.Explorer;
using MelreNix.Model;
using Soap.Models;

using System.Windows.Threading;
using Soap.CloudProperties.Models;
using Soap.CloudProperties;
using Soap.Extensions;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Utils;

public class ProjectToCloudSyncDataProvider : SyncDataProviderBase
{
    #region Fields
    private ConfiguredTaskAwaitable<IList<CloudProperty>>? cloudPropertyTask = null;
    #endregion

    #region Properties

    /// <summary>
    /// While we provide connection to both Cloud properties of every type; this property will still store the propertytype that was requested to load data for.
    /// </summary>
    public List<PropertyType> ForPropertyTypes { get; set; }
    public override Document RevitDocument { get; set; }
    public override Dispatcher Dispatcher { get; set; }

    /// <summary>
    /// A collection of cloud properties.
    /// </summary>
    public DocumentEntityManagerBase CloudDEM
    {
        get
        {
            return CounterpartDEM;
        }
    }

    /// <summary>
    /// Wrapper around a collection of primary items that need to sync (requested by the secondary document for sync-ing).
    /// </summary>
    public DocumentEntityManagerBase ProjectDEM { get; set; }

    private string WorkspaceGuid { get; set; }

    /// <summary>
    /// An externally referenced collection of Revit Properties.
    /// </summary>
    public override IEnumerable<IPropertyItem> PrimaryPropertyListRef { get; set; }

    #endregion

    #region Constructors

    public ProjectToCloudSyncDataProvider(Document revitDocument, List<PropertyType> forPropertyTypes,
        IEnumerable<IPropertyItem> primaryPropertyListRef, DocumentEntityManagerBase projectDEM, PropertyExplorerContext counterpartContext, string workspaceGuid, Dispatcher dispatcher)
    {
        RevitDocument = revitDocument;
        WorkspaceGuid = workspaceGuid;
        this.Dispatcher = dispatcher;
        this.PrimaryPropertyListRef = primaryPropertyListRef;
        ProjectDEM = projectDEM;
        ForPropertyTypes = forPropertyTypes;
        //We already have a explorer context that is populated; no need to fetch cloud data again.
        if (counterpartContext != null)
        {
            // A populated context is reused as is, so no cloud fetch is started and
            // cloudPropertyTask stays null; AwaitData then returns at once.
            CounterpartContext = counterpartContext;
            return;
        }
        else
        {
            FetchOrAwaitCloudData(false);
        }
    }

    #endregion

    public void FetchOrAwaitCloudData(bool await)
    {
        // A fetch starts only while no counterpart context exists or its entity manager has not
        // finished initializing; otherwise the loaded data is reused.
        if (CounterpartContext?.DocumentEntityManager == null || !CounterpartContext.DocumentEntityManager.InitComplted)
        {
            var task1 = perform_FetchOrAwaitCloudData().ConfigureAwait(false);
            if (await)
            {
                // Blocks the calling thread until cloud data is loaded; ConfigureAwait(false)
                // keeps the continuation off the captured context, so blocking here does not wait
                // on the dispatcher thread.
                task1.GetAwaiter().GetResult();
            }
        }
        return;
    }
    public async Task<int> perform_FetchOrAwaitCloudData()
    {
        if (cloudPropertyTask == null)
        {
            perform_FetchCloudDataAndIntegrate().ConfigureAwait(false); //When null CounterPartEXplorerContext init logic takes care of initializing with cloud data.
        }
        // When cloudPropertyTask is still null, this fetch has not been started yet; the call
        // above assigns the field before its first await, so the field is set by the time this
        // line reads it.
        await cloudPropertyTask.Value;

        return 1;
    }

    public override void AwaitData()
    {
        if (cloudPropertyTask != null)
        {
            cloudPropertyTask.Value.GetAwaiter().GetResult();
        }
    }

    public async Task<int> perform_FetchCloudDataAndIntegrate()
    {
        // The field is assigned before awaiting so that AwaitData and
        // perform_FetchOrAwaitCloudData can block on the same fetch instead of starting a second
        // one.
        cloudPropertyTask = perform_FetchCloudData().ConfigureAwait(false);

        await cloudPropertyTask.Value;

        return 1;
    }

    public async Task<IList<CloudProperty>> perform_FetchCloudData()
    {
        var task1 = perform_loadCloudProperties().ConfigureAwait(false);
        var cloudProperties = await task1;
        if (cloudProperties != null)
        {
            if (CounterpartContext == null)
            {
                // First load with no context: the cloud document and counterpart context are built
                // from the fetched list; on later loads the entries are only added to the existing
                // bag.
                var _cloudDoc = new CloudDocument(cloudProperties?.ToList(), null);
                //Adding this check as we need LineStyles stats for now in case of Project To Cloud.
                if (ProjectDEM.InvocationContext.ForPropertyTypes.Contains(PropertyType.LineStyle))
                {
                    // Built-in line style names are updated only when line styles were requested,
                    // because that step is needed only for line style stats.
                    CloudProperties.LineStylesAdapter.UpdateBuiltInLineStyleNames(ProjectDEM.DocumentWrapper.GetRevitDocument(), _cloudDoc.GetAllLineStyles());
                }
                CounterpartContext = PropertyExplorerContextFactory.Create_CounterpartContext_ForProjectToCloudSync(ProjectDEM.InvocationContext.ForPropertyTypes, _cloudDoc, ProjectDEM.DocumentWrapper.GetRevitDocument(), ProjectDEM.Context, Dispatcher);
                GuardianPropertyFactory.InitializePropertyType(_cloudDoc.AllCloudProperties, CounterpartContext.DocumentEntityManager);
                ///Refresh isn't required here as it reties from ProjectDEM and not SecondaryDEM. Useful for simple cloning.
            }
            else
            {
                foreach (var cloudProperty in cloudProperties)
                {
                    CloudDEM.AddEntityToBag(cloudProperty);
                }
            }
        }

        return cloudProperties;
    }

    public override IPropertyItem AddToSecondaryDocUponSuccess(object cloudProperty)
    {
        return replaceInCloudDocument(cloudProperty);
    }

    private IPropertyItem replaceInCloudDocument(object cloudProperty)
    {
        var propertyItem = CloudDEM.ReplaceOrAddEntityToBag(cloudProperty as CloudProperty);
        // The preview image url is cleared and previews reset so the replaced entry is not shown
        // with the image of the previous version.
        propertyItem.GetCloudProperty().PropertyBasicInfo.PreviewImageUrl = null;
        propertyItem.RefreshSyncProperties();
        propertyItem.ResetPreviewImages();
        ///In ConcreteMode, PreviewImage isn't fetched as CloudProperty's subclass 'CloudLinePattern' is resposible for visualsing it
        ///& visualising on demand is drain on resources
        propertyItem.RefreshProperty(nameof(propertyItem.PreviewImage));
        return propertyItem;
    }

    public override IPropertyItem AddToPrimaryDocLoader(object dataObject)
    {
        return ProjectDEM?.AddEntityToBag(dataObject as Element);
    }

    public override IPropertyItem GetItemFromPrimaryDocLoader(object dataObject)
    {
        return ProjectDEM?.GetItem((dataObject as Element)?.Id);
    }

    private async Task<IList<CloudProperty>> perform_loadCloudProperties()
    {
        var propertyTypeIds = ForPropertyTypes.Select(x => (int?)x).ToList();
        var tasks = new List<Task<IList<CloudProperty>>>();
        var result = new List<CloudProperty>();

        foreach (var propertyTypeId in propertyTypeIds)
        {
            tasks.Add(
                Mapping.MelreNixAppHelper.Instance.GetAllCloudPropertiesAsync(propertyTypeId.Value, "-")
            );
        }

        // All property types are requested in parallel; after WhenAll every task is complete, so
        // reading each result below does not block, and results keep the order of
        // ForPropertyTypes.
        await Task.WhenAll(tasks.ToArray()).ConfigureAwait(false);

        foreach (Task<IList<CloudProperty>> task in tasks)
        {
            result.AddRange(task.GetAwaiter().GetResult());
        }

        var lineStyleCloudProperties = result.Where(x => x.PropertyType == (int)PropertyType.LineStyle);
        if (lineStyleCloudProperties is not null && lineStyleCloudProperties.Any())
        {
            var linePatternCloudProperties = result.Where(x => x.PropertyType == (int)PropertyType.LinePattern);
            // Each line style is linked to the line pattern whose cloud guid matches its
            // LinePatternCloudPropertyGuid; when none matches, the pattern passed on is null.
            foreach (var lineStyle in lineStyleCloudProperties)
            {
                var linePattern = linePatternCloudProperties.FirstOrDefault(x => x.CloudPropertyGuid == lineStyle.LineStyleDetails?.LinePatternCloudPropertyGuid);
                CloudPropertyHelper.SetLinePatternDataForLineStyle(lineStyle, linePattern);
            }
        }

        return result;
    }

    public override IEnumerable<IPropertyItem> GetAllDestinationItems(PropertyType forPropertyType)
    {
        // Blocks until cloud data is present so the destination list is never read from a
        // half-filled bag.
        FetchOrAwaitCloudData(true);
        return CloudDEM.GetPropertyItemsByPropertyType(forPropertyType);
    }

    public override IEnumerable<IPropertyItem> GetPrimayItemsSyncedWith(string cloudGuid)
    {
        var list = PrimaryPropertyListRef;
        if (list == null) { return default; }
        return list.Where(x => x.EnsureIsValidItem())?.Where(x => string.Equals(x.EnsureSyncCookieGuid(WorkspaceGuid), cloudGuid));
    }

    public override Task PopulateSyncItems(IEnumerable<IPropertyItem> propertyItems, bool awaitAll = false)
    {
        // The sync cookie and Guardian representation are resolved here one item at a time, before
        // batching starts, so the parallel batch below finds them already created.
        foreach (var p in propertyItems)
        {
            var cloudGuid = p.EnsureSyncCookieGuid(WorkspaceGuid);
            var gRepItem = p.GuardianPropertyRepresentation; //Instead of factory creation upon cloudProperty property access; the factory is already created in EnsureSyncCookieGuid method above.
        }

        var taskAll = AsyncUtils.ProcessInBatches(propertyItems, p => PopulateSyncItemAsync(p));
        var taskCoreCont = taskAll.ConfigureAwait(false);
        if (awaitAll)
            taskCoreCont.GetAwaiter().GetResult(); //taskAll to taskCore->SynchronizationContext negates async/await performance benefits and causes deadlock on running with Synchronization Context

        return taskAll;
    }

    /// <summary>
    /// Name cannot have two entities of the same PropertyType with the same name.
    /// </summary>
    /// <param name="newName"></param>
    /// <param name="forElementIDWrapper"></param>
    /// <returns></returns>
    public override string ValidateNewPropertyNameInPrimaryDocument(PropertyType propertyType, string newName, IPropertyIdWrapper forElementIDWrapper)
    {
        //Validation will happen on en-type basis.
        bool doesExist = false;
        if (propertyType == PropertyType.FillPattern)
        {
            // The element being renamed is excluded by id so keeping its own name is not reported
            // as a clash; names compare without regard to case.
            doesExist = ElementStore.GetAllFillPatterns(RevitDocument, true).Any(x => x.Id.GetIdValue() != forElementIDWrapper.ElementIdInt && String.Equals(x.Name, newName, StringComparison.OrdinalIgnoreCase));
        }
        else if (propertyType == PropertyType.LinePattern)
        {
            doesExist = ElementStore.GetAllLinePatterns(RevitDocument, true).Any(x => x.Id.GetIdValue() != forElementIDWrapper.ElementIdInt && String.Equals(x.Name, newName, StringComparison.OrdinalIgnoreCase));
        }
        else if (propertyType == PropertyType.SystemFamily)
        {
            doesExist = ElementStore.GetAllSystemFamilyTypes(RevitDocument, true).Any(x => x.Id.GetIdValue() != forElementIDWrapper.ElementIdInt && String.Equals(x.Name, newName, StringComparison.OrdinalIgnoreCase));
        }
        else if (propertyType == PropertyType.ViewFilter)
        {
            doesExist = ElementStore.GetAllViewFilters(RevitDocument, true).Any(x => x.Id.GetIdValue() != forElementIDWrapper.ElementIdInt && String.Equals(x.Name, newName, StringComparison.OrdinalIgnoreCase));
        }
        else if (propertyType == PropertyType.LineStyle)
        {
            doesExist = ElementStore.GetAllLineStyles(RevitDocument, true).Any(x => x.Id.GetIdValue() != forElementIDWrapper.ElementIdInt && String.Equals(x.Name, newName, StringComparison.OrdinalIgnoreCase));
        }
        if (doesExist)
        {
            return "NAMEEXISTS";
        }

        return null;
    }

    /// <summary>
    /// Name cannot have two entities of the same PropertyType with the same name.
    /// </summary>
    /// <param name="newName"></param>
    /// <param name="forElementIDWrapper"></param>
    /// <returns></returns>
    public override string ValidateNewPropertyNameInSecondaryDocument(PropertyType propertyType, string newName, IPropertyIdWrapper forElementIDWrapper)
    {

        // A null wrapper means a new entry, so every existing cloud item with the same name,
        // ignoring case, counts as a clash.
        if (CloudDEM.GetPropertyItemsByPropertyType(propertyType).Any(x => (forElementIDWrapper == null || !Equals(x.GetCloudPropertyUniqueId(), forElementIDWrapper.GetConcreteId())) && String.Equals(x.Name, newName, StringComparison.OrdinalIgnoreCase)))
        {
            return "NAMEEXISTS";
        }

        return null;
    }

    /// <summary>
    /// Companion  method to <see cref="IPropertyItem.Set_IsInSync(CloudProperty, bool)"/>. 
    /// However, this also populates the counterpart items based on probability
    /// </summary>
    public async Task PopulateSyncItemAsync(IPropertyItem propertyItem)
    {
        await Task.Factory.StartNew(() => PopulateSyncItem(propertyItem)).ConfigureAwait(false);
    }

    // When this data provider is instantiated by GuardianHomeViewModel; it is leveraged in 2 ways
    // 1. To determine if CloudProperties are in sync with Revit properties present in current document (CanSync)
    // 2. To push selected Revit properties from current document to Guardian Cloud (Revit To Cloud Sync command)
    // This method multitasks as it syncs up revit property to cloud property(centeric to revit property) below by adding properties to 'RevitElement' field
    // as well as it populates counterpart items to the property that doesn't exist in Guardian Cloud by adding it to field 'DuplicateCounterpartItems' for convenience. This is useful for purge operation.
    public override void PopulateSyncItem(IPropertyItem revitPropertyItem)
    {
        ///A GuardianPropertyRepresentation that is generated here on, or accessed before GuardianHomeViewModel construction wil have relevant CloudPropertyUniqueId.
        FetchOrAwaitCloudData(true);
        if (revitPropertyItem.PropertyType == null) { return; }

        Element revitElement = revitPropertyItem.GetDataObject() as Element;
        if (revitPropertyItem.GetDataObject() is Category)
        {
            revitElement = revitPropertyItem.GetRevitElement();
        }
        // The cookie is read and written back, which keeps whatever the getter resolved stored on
        // the item before matching.
        var syncCookie = revitPropertyItem.SyncCookieGuid;
        revitPropertyItem.SyncCookieGuid = syncCookie;
        // Only cloud items of a similar type and kind are candidates; when the item has no
        // Guardian representation, nothing matches.
        var relevantGen = CloudDEM.GetPropertyItemsByPropertyType(revitPropertyItem.PropertyType).Where(x => revitPropertyItem.GuardianPropertyRepresentation?.IsCloudPropertyOfSimilarPropertyTypeAndKind(x.GuardianPropertyRepresentation) ?? false);

        IPropertyItem candidate;
        if (revitElement != null)
        {
            // Elements are matched by cloud guid through their sync cookie; items with no element
            // are matched by trimmed name instead, with case taken into account.
            candidate = relevantGen.Where(x => string.Equals(x?.UPI.ElementIdWrapper.CloudPropertyGuid, syncCookie))?.FirstOrDefault();
            if (candidate == null && revitPropertyItem.PropertyType == PropertyType.SharedParameter)
            {
                // Shared parameters with no guid match fall back to the solid fill flag, or else
                // to the Guardian parameter guid equal to the cookie.
                if (revitPropertyItem.UPI?.FillPatternIsSolid ?? false)
                {
                    candidate = relevantGen.FirstOrDefault(x => x.UPI?.FillPatternIsSolid ?? false);
                }
                else
                {
                    candidate = relevantGen.Where(x => string.Equals(x?.GuardianPropertyRepresentation?.ParameterDetails?.GuardianParameterDefinition?.GuardianParameterGuid, syncCookie))?.FirstOrDefault();
                }
            }
        }
        else
        {
            candidate = relevantGen.Where(x => string.Equals(x?.Name?.Trim(), revitPropertyItem.Name.Trim()))?.FirstOrDefault();
        }


        ///For all intents a GuardianPropertyRepresentation that is generated here on, or accessed before GuardianHomeViewModel construction
        ///has relevant CloudPropertyUniqueId.
        var primaryCloudProperty = revitPropertyItem.GuardianPropertyRepresentation;

        #region 1.D Data Pull UI Binding
        if (candidate != null)
        {
            revitPropertyItem.DuplicateCounterpartItems = null;
            var counterCloudProperty = candidate.GetCloudProperty();
            // Exact means the properties are duplicates; same name is checked separately after
            // trimming, so in sync, renamed and duplicate states can be told apart.
            bool isExact = CloudProperty.IsDuplicate(primaryCloudProperty, counterCloudProperty, this.RevitDocument?.IsFamilyDocument ?? false);
            bool isSameName = revitPropertyItem.Name.Trim().Equals(candidate?.Name?.Trim());
            revitPropertyItem.Set_IsInSync(candidate, isSameName, isExact);
        }
        else
        {
            // With no linked counterpart, same-name cloud entries are recorded as duplicates,
            // which the purge operation uses.
            PopulateDuplicateCounterPartItems(revitPropertyItem, relevantGen, primaryCloudProperty);
            revitPropertyItem.Set_IsInSync(null, false, false);
        }
        #endregion

        #region 2.D Data Push UI Binding
        //Validate names-for publish to cloud
        if (revitPropertyItem.IsLinked == false && GetAllDestinationItems(revitPropertyItem.PropertyType.Value).FirstOrDefault(x => String.Equals(x.Name.Trim(), revitPropertyItem.Name.Trim(), StringComparison.OrdinalIgnoreCase) && (revitPropertyItem.GuardianPropertyRepresentation?.IsCloudPropertyOfSimilarPropertyTypeAndKind(x.GuardianPropertyRepresentation) ?? false)) != null)
        {
            revitPropertyItem.ProcessValidationIssue("NAMEEXISTS");
        }
        #endregion

        revitPropertyItem.IsSyncablePopulated = true;
        (revitPropertyItem?.CounterpartSyncableItem as CloudEntity)?.GetPreviewImage(true);
        revitPropertyItem.RefreshSyncProperties();
    }

    public override bool CheckIfPrimaryItemIsValid(IPropertyItem propertyItem)
    {
        return propertyItem.EnsureIsValidItem();
    }

    public override void PopulateDuplicateCounterPartItems(IPropertyItem propertyItem, IEnumerable<IPropertyItem> allCounterEntities = null, CloudProperty relevantCloudProperty = null)
    {
        // The step is skipped when duplicates are already filled, and for built-in categories and
        // shared parameters, so repeated calls do not add the same candidate twice.
        if (propertyItem.DuplicateCounterpartItems?.Any() == true || propertyItem.IsBuiltInCategotyItem || propertyItem.PropertyType == PropertyType.SharedParameter)
        {
            return;
        }
        if (allCounterEntities == null)
        {
            allCounterEntities = CloudDEM.GetPropertyItemsByPropertyType(propertyItem.PropertyType);
        }

        // An item is never compared with its own cloud entry, which is excluded by unique id.
        allCounterEntities = allCounterEntities?.Where(x => (propertyItem.GuardianPropertyRepresentation?.IsCloudPropertyOfSimilarPropertyTypeAndKind(x.GuardianPropertyRepresentation) ?? false) && x.GetCloudPropertyUniqueId() != propertyItem.GetCloudPropertyUniqueId());

        if (relevantCloudProperty == null)
        {
            relevantCloudProperty = propertyItem.GuardianPropertyRepresentation;
        }

        if (propertyItem?.DuplicateCounterpartItems is null)
        {
            propertyItem.DuplicateCounterpartItems = [];
        }
        var candidate = allCounterEntities.Where(x => String.Equals(x.Name, propertyItem.Name, StringComparison.OrdinalIgnoreCase))?.FirstOrDefault();
        if (candidate != null)
        {
            var counterCloudProperty = candidate.GetCloudProperty();
            bool isExact =  CloudProperty.IsDuplicate(relevantCloudProperty, counterCloudProperty, this.RevitDocument?.IsFamilyDocument ?? false);
            if (isExact)
            {
                // Only exact duplicates are added to the list, but a same-name candidate is always
                // recorded; identical also needs the names to match with case.
                propertyItem.DuplicateCounterpartItems.Add(candidate);
            }
            propertyItem.CounterpartWithSameName = candidate;
            propertyItem.IsCounterpartWithSameNameAlsoIdentical = isExact && String.Equals(candidate.Name, propertyItem.Name);
        }
    }

    #region RefreshMethods
    public override IPropertyItem RefreshDestinationElementByName(string propertyName, int propertyType)
    {
        IPropertyItem retItem = null;
        var entities = CloudPropertyHelper.GetCloudPropertiesByName(new List<string> { propertyName }, propertyType, false);
        if (entities != null && entities.Any())
        {
            foreach (var entity in entities)
            {
                // When several entities share the name, every one is replaced in the bag and the
                // last one is returned; with none, null is returned.
                retItem = replaceInCloudDocument(entity);
            }
        }
        return retItem;
    }

    public override bool RemoveInvalidDestinationItem(string propertyId)
    {
        bool isInvalid = false;
        var ids = new List<string> { propertyId };
        var entities = CloudPropertyHelper.GetCloudPropertiesByGuid(ids);
        // An entry is removed from the bag when the cloud lookup returns null or does not contain
        // its guid.
        if (!(entities?.Any(x => string.Equals(x.CloudPropertyGuid, propertyId))) ?? true)
        {
            CloudDEM.RemoveFromBag(ids.Select(x => new ElementIdWrapper(x)).ToList());
            isInvalid = true;
        }

        return isInvalid;
    }
    #endregion
}
