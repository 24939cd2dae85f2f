using Autodesk.Revit.DB;
using Soap.CloudProperties.Models;
using Soap.GuardianPropertyContract;
using Soap.Mapping.ClientModel;
using Soap.NewDocLoader.DocumentLevel;
using Soap.Revit.Storage;
using MelreNix.Model;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace Soap.NewDocLoader.Explorer
{
    /// <summary>
    /// Builds a ready property explorer context for each kind of review: the invocation context
    /// that says what to do, the document entity manager and the property manager, which loads
    /// the tree when it is created.
    /// </summary>
    public static class PropertyExplorerContextFactory
    {
        public static PropertyExplorerContext Create_ForProjectProperties(Document document)
            => CreateProjectContext(InvocationContext.CreateContextFor_ProjectProperties(document));

        public static PropertyExplorerContext Create_ForSinglePropertyType(Document document, PropertyType propertyType, bool loadFamilySharedParameters = true)
            => CreateProjectContext(InvocationContext.CreateContextFor_SinglePropertyTypeDialog(propertyType, document, loadFamilySharedParameters));

        public static PropertyExplorerContext Create_ForMultiplePropertyType(Document document, List<PropertyType> propertyTypes, bool loadFamilySharedParameters = true)
            => CreateProjectContext(InvocationContext.CreateContextFor_MultiplePropertySyncDialog(propertyTypes.ToList(), document, loadFamilySharedParameters));

        public static PropertyExplorerContext Create_ForSinglePropertyType_FamilyProtectionDialog(Document document, bool forMirrorProtection)
            => CreateProjectContext(InvocationContext.CreateContextFor_FamilyProtection(forMirrorProtection, document));

        public static PropertyExplorerContext Create_ForMultiplePropertyType_TypeProtectionDialog(Document document)
            => CreateProjectContext(InvocationContext.CreateContextFor_TypeProtection(document));

        public static PropertyExplorerContext Create_ForSinglePropertyType_ViewTemplateProtectionDialog(Document document)
            => CreateProjectContext(InvocationContext.CreateContextFor_ViewTemplateProtection(document));

        public static PropertyExplorerContext Create_ForSinglePropertyType_ViewFilterProtectionDialog(Document document)
            => CreateProjectContext(InvocationContext.CreateContextFor_ViewFilterProtection(document));

        public static PropertyExplorerContext Create_ForSinglePropertyType_ViewTypeViewportSelectionDialog(Document document)
            => CreateProjectContext(InvocationContext.CreateContextFor_ViewTypeViewportSelection(document));

        /// <summary>
        /// The elements added or modified by the intercepted transactions are the review's scope.
        /// </summary>
        public static PropertyExplorerContext Create_ForIncoming(SoapInterceptedDocumentStorage interceptedDoc)
        {
            var invocationContext = InvocationContext.CreateContextFor_Incoming(interceptedDoc.TransactionNamesForAllBatchesForDocument.ToList(), interceptedDoc.MainDocument);
            SetInterceptedChanges(invocationContext, interceptedDoc);
            return CreateProjectContext(invocationContext);
        }

        public static PropertyExplorerContext Create_ForDuplicateDetection(SoapInterceptedDocumentStorage interceptedDoc)
        {
            var invocationContext = InvocationContext.CreateContextFor_DuplicateDetection(interceptedDoc.TransactionNamesForAllBatchesForDocument.ToList(), interceptedDoc.MainDocument);
            SetInterceptedChanges(invocationContext, interceptedDoc);
            return CreateProjectContext(invocationContext);
        }

        private static void SetInterceptedChanges(InvocationContext invocationContext, SoapInterceptedDocumentStorage interceptedDoc)
        {
            var document = interceptedDoc.MainDocument;
            invocationContext.InComingCase_Has_FamilyLoadedIntoDocument_EventOccured = interceptedDoc.Has_FamilyLoadedIntoDocument_EventOccured;
            invocationContext.EventChangesetList = interceptedDoc.InterceptedDocumentChangeEvents.Select(x => x.EventChangeset).Where(x => x != null).ToList();
            invocationContext.LimitedElementList = interceptedDoc.InterceptedDocumentChangeEvents
                .SelectMany(x => (x.AddedElements ?? new List<ElementId>()).Concat(x.ModifiedElements ?? new List<ElementId>()))
                .Distinct().Select(x => document.GetElement(x)).Where(x => x != null).ToList();
        }

        /// <summary>
        /// A context of only the given items, sharing the source's relation store so their usage
        /// is known without a new scan.
        /// </summary>
        public static PropertyExplorerContext Create_ContextSubset(PropertyExplorerContext sourceContext, List<UniversalPropertyInfo> upis, PropertyType propertyType)
        {
            var document = sourceContext.DocumentEntityManager.DocumentWrapper.GetRevitDocument();
            var context = new PropertyExplorerContext(InvocationContext.CreateContextFor_ContextSubset(propertyType, document, sourceContext.InvocationContext.InteractionMode), sourceContext.GuardianContext, sourceContext.MainThreadDispatcher)
            {
                ElementRelationStore = sourceContext.ElementRelationStore
            };
            context.Init(new RevitDocumentEntityManager(document, context));
            context.DocumentEntityManager.PopulateSubset(upis);
            GuardianProjectPropertyManager.Create(context, () => CreateProjectSyncDataProvider(context));
            context.DocumentEntityManager.InitComplted = true;
            return context;
        }

        /// <summary>
        /// The cloud review's data arrives later; PopulateData_CloudPropertiesContext completes
        /// the context then.
        /// </summary>
        public static PropertyExplorerContext Create_ForCloudProperties(Document document, List<PropertyType> forPropertyTypes, Dispatcher dispatcher, bool withRedraw = true)
        {
            var context = new PropertyExplorerContext(InvocationContext.CreateContextFor_CloudProperties(forPropertyTypes, document), GuardianContext.Create(), dispatcher);
            context.Init(null);
            return context;
        }

        public static void PopulateData_CloudPropertiesContext(PropertyExplorerContext context, CloudDocument cloudDocument, Document document, Dispatcher dispatcher)
        {
            context.MainThreadDispatcher = dispatcher ?? context.MainThreadDispatcher;
            context.Init(CloudDocumentEntityManager.Create_Regular(cloudDocument, context));
            GuardianCloudPropertyManager.Create(context, () => CreateCloudSyncDataProvider(context, document));
            context.DocumentEntityManager.InitComplted = true;
        }

        /// <summary>
        /// The cloud side of a project-to-cloud sync. It is a counterpart, so it loads no mappings
        /// and does not listen to the relation cache.
        /// </summary>
        public static PropertyExplorerContext Create_CounterpartContext_ForProjectToCloudSync(List<PropertyType> forPropertyTypes, CloudDocument cloudDocument, Document document, PropertyExplorerContext primaryContext, Dispatcher dispatcher)
        {
            var context = new PropertyExplorerContext(InvocationContext.CreateContextFor_AsSyncCounterpart(forPropertyTypes, document), primaryContext?.GuardianContext ?? GuardianContext.Create(), dispatcher)
            {
                IsCounterpartContext = true
            };
            context.Init(CloudDocumentEntityManager.Create_secondarySyncDEM(cloudDocument, context));
            GuardianCloudPropertyManager.Create(context, null);
            context.DocumentEntityManager.InitComplted = true;
            return context;
        }

        private static PropertyExplorerContext CreateProjectContext(InvocationContext invocationContext)
        {
            var context = new PropertyExplorerContext(invocationContext, GuardianContext.Create());
            context.Init(new RevitDocumentEntityManager(invocationContext.RevitDocument, context));
            GuardianProjectPropertyManager.Create(context, () => CreateProjectSyncDataProvider(context));
            context.DocumentEntityManager.InitComplted = true;
            return context;
        }

        private static ISyncDataProvider CreateProjectSyncDataProvider(PropertyExplorerContext context)
        {
            var dem = context.DocumentEntityManager;
            return new ProjectToCloudSyncDataProvider(dem.DocumentWrapper.GetRevitDocument(), context.InvocationContext.ForPropertyTypes, context.GuardianPropertyManager.GetAllPropertyTypeEntitites(true),
                dem, null, context.GuardianContext?.WorkspaceInfo?.WorkspaceGuid, context.MainThreadDispatcher);
        }

        private static ISyncDataProvider CreateCloudSyncDataProvider(PropertyExplorerContext context, Document document)
        {
            var counterpartContext = new PropertyExplorerContext(InvocationContext.CreateContextFor_AsSyncCounterpart(context.InvocationContext.ForPropertyTypes, document), context.GuardianContext, context.MainThreadDispatcher)
            {
                IsCounterpartContext = true
            };
            counterpartContext.Init(new RevitDocumentEntityManager(document, counterpartContext));
            GuardianProjectPropertyManager.Create(counterpartContext, null);
            counterpartContext.DocumentEntityManager.InitComplted = true;
            return new CloudToProjectSyncDataProvider(context.InvocationContext.ForPropertyTypes, context.DocumentEntityManager, context.GuardianPropertyManager.GetAllPropertyTypeEntitites(true),
                counterpartContext, context.GuardianContext?.WorkspaceInfo?.WorkspaceGuid, context.MainThreadDispatcher);
        }
    }
}
