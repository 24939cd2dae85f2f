namespace Soap
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Net.Http;
    using Models;

    /// <summary>
    /// Extension methods for SoapProdApiApp.
    /// </summary>
    public static partial class SoapProdApiAppExtensions
    {
            /// <summary>
            /// GetCompanyOrProjectMessages
            /// </summary>
            /// <remarks>
            /// Get all global broadcast or context-specific broadcast (project, client, user) messages
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptionsGetMessages'>
            /// Specify Request Payload
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<BroadcastMessage>> GetCompanyOrProjectMessagesAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetMessages requestOptionsGetMessages, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Null is passed for the custom headers, and ConfigureAwait(false) keeps the
                // continuation off the caller's context, matching every other async method here.
                using (var _result = await operations.GetCompanyOrProjectMessagesWithHttpMessagesAsync(licenseGuid, requestOptionsGetMessages, null, cancellationToken).ConfigureAwait(false))
                {
                    // Only the deserialized body leaves the using block. Status code and headers
                    // are dropped together with the disposed response, so callers cannot inspect
                    // them.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Get all project and family cloud properties
            /// </summary>
            /// <remarks>
            /// Get all project and family cloud properties
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            public static IList<CloudProperty> GetAllCloudProperties(this ISoapProdApiApp operations, string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid = default(string))
            {
                // The blocking form runs the asynchronous call on the thread-pool scheduler
                // through Task.Factory.StartNew with TaskScheduler.Default, so the awaited work
                // never needs the calling thread's synchronization context. Blocking directly on
                // the async method from a thread that owns such a context could deadlock, because
                // the continuation would wait for the very thread that is blocked.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAllCloudPropertiesAsync(licenseGuid, cloudPropertyAccessToken, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Get all project and family cloud properties
            /// </summary>
            /// <remarks>
            /// Get all project and family cloud properties
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<CloudProperty>> GetAllCloudPropertiesAsync(this ISoapProdApiApp operations, string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) lets the continuation run on any pool thread. The blocking
                // wrapper depends on this, and so does any caller that awaits from a thread with a
                // synchronization context.
                using (var _result = await operations.GetAllCloudPropertiesWithHttpMessagesAsync(licenseGuid, cloudPropertyAccessToken, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // Body is the object already deserialized from the response, so it stays
                    // usable after the response is disposed. It may be null when the service
                    // returns no content.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Get project and family cloud properties by type
            /// </summary>
            /// <remarks>
            /// Get project and family cloud properties by type
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='propertyType'>
            /// Add [FromBody] attribute, if calling from a non EL application
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            public static IList<CloudProperty> GetAllCloudPropertiesForPropertyType(this ISoapProdApiApp operations, string licenseGuid, int propertyType, string cloudPropertyAccessToken, string workspaceGuid = default(string))
            {
                // The property type is not checked here, so a value outside the listed ones
                // reaches the service.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAllCloudPropertiesForPropertyTypeAsync(licenseGuid, propertyType, cloudPropertyAccessToken, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Get project and family cloud properties by type
            /// </summary>
            /// <remarks>
            /// Get project and family cloud properties by type
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='propertyType'>
            /// Add [FromBody] attribute, if calling from a non EL application
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<CloudProperty>> GetAllCloudPropertiesForPropertyTypeAsync(this ISoapProdApiApp operations, string licenseGuid, int propertyType, string cloudPropertyAccessToken, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The access token and the optional workspace Guid are forwarded with the type
                // filter.
                using (var _result = await operations.GetAllCloudPropertiesForPropertyTypeWithHttpMessagesAsync(licenseGuid, propertyType, cloudPropertyAccessToken, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list is returned as deserialized.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// GetCloudPropertiesForSystemFamilyKind
            /// </summary>
            /// <remarks>
            /// Get family cloud properties by type and system family kind
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='propertyType'>
            /// </param>
            /// <param name='systemFamilyKind'>
            /// SystemFamilyKind enum (0 = WallKind, 1 = FloorKind, 2 = RoofKind, 3 = CeilingKind, 4 = CurtainWallKind, 5 =
            /// CurtainSystemKind)
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            public static IList<CloudProperty> GetCloudPropertiesForSystemFamilyKind(this ISoapProdApiApp operations, string licenseGuid, int propertyType, int systemFamilyKind, string cloudPropertyAccessToken, string workspaceGuid = default(string))
            {
                // The system family kind is a plain int. It is not range-checked against the
                // listed kinds here.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudPropertiesForSystemFamilyKindAsync(licenseGuid, propertyType, systemFamilyKind, cloudPropertyAccessToken, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// GetCloudPropertiesForSystemFamilyKind
            /// </summary>
            /// <remarks>
            /// Get family cloud properties by type and system family kind
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='propertyType'>
            /// </param>
            /// <param name='systemFamilyKind'>
            /// SystemFamilyKind enum (0 = WallKind, 1 = FloorKind, 2 = RoofKind, 3 = CeilingKind, 4 = CurtainWallKind, 5 =
            /// CurtainSystemKind)
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<CloudProperty>> GetCloudPropertiesForSystemFamilyKindAsync(this ISoapProdApiApp operations, string licenseGuid, int propertyType, int systemFamilyKind, string cloudPropertyAccessToken, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // Both int filters are sent as they are.
                using (var _result = await operations.GetCloudPropertiesForSystemFamilyKindWithHttpMessagesAsync(licenseGuid, propertyType, systemFamilyKind, cloudPropertyAccessToken, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list is returned as deserialized.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// GetCloudPropertiesForFillPattenType
            /// </summary>
            /// <remarks>
            /// Get family cloud properties by type and fill pattern type
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='propertyType'>
            /// </param>
            /// <param name='fillPatternType'>
            /// FillPatternType enum (0 = Drafting, 1 = Model 2 = NotDefined)
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            public static IList<CloudProperty> GetCloudPropertiesForFillPattenType(this ISoapProdApiApp operations, string licenseGuid, int propertyType, int fillPatternType, string cloudPropertyAccessToken, string workspaceGuid = default(string))
            {
                // The fill pattern type is a plain int. It is not checked against the listed
                // values before being sent.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudPropertiesForFillPattenTypeAsync(licenseGuid, propertyType, fillPatternType, cloudPropertyAccessToken, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// GetCloudPropertiesForFillPattenType
            /// </summary>
            /// <remarks>
            /// Get family cloud properties by type and fill pattern type
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='propertyType'>
            /// </param>
            /// <param name='fillPatternType'>
            /// FillPatternType enum (0 = Drafting, 1 = Model 2 = NotDefined)
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<CloudProperty>> GetCloudPropertiesForFillPattenTypeAsync(this ISoapProdApiApp operations, string licenseGuid, int propertyType, int fillPatternType, string cloudPropertyAccessToken, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // Property type and fill pattern type go to the service unchecked.
                using (var _result = await operations.GetCloudPropertiesForFillPattenTypeWithHttpMessagesAsync(licenseGuid, propertyType, fillPatternType, cloudPropertyAccessToken, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list is returned as deserialized.
                    return _result.Body;
                }
            }
            
            /// <summary>
            /// Returns Cloud Properties by GUID list
            /// </summary>
            /// <remarks>
            /// Returns Cloud Properties by GUID list
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='cloudPropertyGuidList'>
            /// List of Cloud Property GUIDs
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            public static IList<CloudProperty> GetCloudProperties(this ISoapProdApiApp operations, string licenseGuid, IList<string> cloudPropertyGuidList, string workspaceGuid = default(string))
            {
                // Blocking form of the lookup by Guid list.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudPropertiesAsync(licenseGuid, cloudPropertyGuidList, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Returns Cloud Properties by GUID list
            /// </summary>
            /// <remarks>
            /// Returns Cloud Properties by GUID list
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='cloudPropertyGuidList'>
            /// List of Cloud Property GUIDs
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<CloudProperty>> GetCloudPropertiesAsync(this ISoapProdApiApp operations, string licenseGuid, IList<string> cloudPropertyGuidList, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The Guid list is passed through as given.
                using (var _result = await operations.GetCloudPropertiesWithHttpMessagesAsync(licenseGuid, cloudPropertyGuidList, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The properties are returned as deserialized. Guids with no match are not
                    // reported here.
                    return _result.Body;
                }
            }
            
            /// <summary>
            /// Returns Cloud Properties by Case Insensitive Name List
            /// </summary>
            /// <remarks>
            /// Try to match cloud properties by case insensitive name
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='itemNames'>
            /// List of Cloud Property names
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            public static IList<CloudProperty> GetCloudPropertiesByName(this ISoapProdApiApp operations, string licenseGuid, IList<string> itemNames, string workspaceGuid = default(string))
            {
                // Blocking form of the name lookup that ignores case.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudPropertiesByNameAsync(licenseGuid, itemNames, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Returns Cloud Properties by Case Insensitive Name List
            /// </summary>
            /// <remarks>
            /// Try to match cloud properties by case insensitive name
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='itemNames'>
            /// List of Cloud Property names
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<CloudProperty>> GetCloudPropertiesByNameAsync(this ISoapProdApiApp operations, string licenseGuid, IList<string> itemNames, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The name list is forwarded unchanged. Names are not trimmed or de-duplicated
                // here.
                using (var _result = await operations.GetCloudPropertiesByNameWithHttpMessagesAsync(licenseGuid, itemNames, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // Names with no match are simply absent from the result. No error is raised
                    // here for them.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Returns Cloud Properties by name and case-sensitivity
            /// </summary>
            /// <remarks>
            /// Try to match cloud properties by name
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='itemNames'>
            /// List of Cloud Property names to match
            /// </param>
            /// <param name='ignoreCase'>
            /// (true / false)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            public static IList<CloudProperty> GetCloudPropertiesByNameCase(this ISoapProdApiApp operations, string licenseGuid, IList<string> itemNames, bool ignoreCase, string workspaceGuid = default(string))
            {
                // Blocking form of the case-aware name lookup.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudPropertiesByNameCaseAsync(licenseGuid, itemNames, ignoreCase, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Returns Cloud Properties by name and case-sensitivity
            /// </summary>
            /// <remarks>
            /// Try to match cloud properties by name
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='itemNames'>
            /// List of Cloud Property names to match
            /// </param>
            /// <param name='ignoreCase'>
            /// (true / false)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<CloudProperty>> GetCloudPropertiesByNameCaseAsync(this ISoapProdApiApp operations, string licenseGuid, IList<string> itemNames, bool ignoreCase, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The ignoreCase flag is sent to the service. This client does no name matching of
                // its own.
                using (var _result = await operations.GetCloudPropertiesByNameCaseWithHttpMessagesAsync(licenseGuid, itemNames, ignoreCase, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The order and count of results are whatever the service returns. They need
                    // not line up one to one with the names asked for.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Returns Cloud Properties by name, type and case-sensitivity
            /// </summary>
            /// <remarks>
            /// Try to match cloud properties by name and type
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='itemNames'>
            /// List of Cloud Property names to match
            /// </param>
            /// <param name='propertyType'>
            /// Type of Cloud Property to match
            /// </param>
            /// <param name='ignoreCase'>
            /// (true / false)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            public static IList<CloudProperty> GetCloudPropertiesByNameCase2(this ISoapProdApiApp operations, string licenseGuid, IList<string> itemNames, int propertyType, bool ignoreCase, string workspaceGuid = default(string))
            {
                // Name list, property type and case flag are all forwarded as given.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudPropertiesByNameCase2Async(licenseGuid, itemNames, propertyType, ignoreCase, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Returns Cloud Properties by name, type and case-sensitivity
            /// </summary>
            /// <remarks>
            /// Try to match cloud properties by name and type
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='itemNames'>
            /// List of Cloud Property names to match
            /// </param>
            /// <param name='propertyType'>
            /// Type of Cloud Property to match
            /// </param>
            /// <param name='ignoreCase'>
            /// (true / false)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<CloudProperty>> GetCloudPropertiesByNameCase2Async(this ISoapProdApiApp operations, string licenseGuid, IList<string> itemNames, int propertyType, bool ignoreCase, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // When ignoreCase is false, names must match exactly. Matching happens on the
                // service side, not in this client.
                using (var _result = await operations.GetCloudPropertiesByNameCase2WithHttpMessagesAsync(licenseGuid, itemNames, propertyType, ignoreCase, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The matches are returned as deserialized, with no reordering against the
                    // input names.
                    return _result.Body;
                }
            }
            
            /// <summary>
            /// Get all Cloud Property Duplicate Sets
            /// </summary>
            /// <remarks>
            /// Get all Cloud Property Duplicate Sets
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            public static IList<CloudPropertyDuplicateSet> GetAllCloudPropertyDuplicateSets(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid = default(string))
            {
                // This blocks until every duplicate set has been returned. No paging is available
                // for this call.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAllCloudPropertyDuplicateSetsAsync(licenseGuid, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Get all Cloud Property Duplicate Sets
            /// </summary>
            /// <remarks>
            /// Get all Cloud Property Duplicate Sets
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<CloudPropertyDuplicateSet>> GetAllCloudPropertyDuplicateSetsAsync(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // Only the license and the optional workspace Guid select what is returned.
                using (var _result = await operations.GetAllCloudPropertyDuplicateSetsWithHttpMessagesAsync(licenseGuid, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The duplicate sets are returned exactly as deserialized.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get Cloud Properties
            /// </summary>
            /// <remarks>
            /// Get Cloud Properties
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='cloudPropertyGuidList'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            public static SyncedCloudPropertyState GetSyncCloudProperties(this ISoapProdApiApp operations, string licenseGuid, IList<string> cloudPropertyGuidList, string workspaceGuid = default(string))
            {
                // This blocks until the sync state for the given Guid list has been returned.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetSyncCloudPropertiesAsync(licenseGuid, cloudPropertyGuidList, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Get Cloud Properties
            /// </summary>
            /// <remarks>
            /// Get Cloud Properties
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='cloudPropertyGuidList'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<SyncedCloudPropertyState> GetSyncCloudPropertiesAsync(this ISoapProdApiApp operations, string licenseGuid, IList<string> cloudPropertyGuidList, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The Guid list is forwarded as is. Duplicates or an empty list reach the service
                // unchanged.
                using (var _result = await operations.GetSyncCloudPropertiesWithHttpMessagesAsync(licenseGuid, cloudPropertyGuidList, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // Returns a single sync state object, not a list.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Get project and family cloud properties by types
            /// </summary>
            /// <remarks>
            /// Get project and family cloud properties by types
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='forPropertyTypes'>
            /// PropertyType enum values, LabelDefinition = 0, SystemCategory = 1, ProjectParameter = 3,
            /// GlobalParameter = 4, SharedParameter = 5, FamilyParameter = 6, SystemParameter = 7, ColorFillScheme = 8,
            /// PhaseFilter = 9, KeyScheduleDefinition = 10, FamilyNameDefinition = 11, ProjectTypeDefinition = 12,
            /// PhaseDefinition = 13, LevelTypeDefinition = 14, FamilyCategory = 15, LinePatternDefinition = 16,
            /// TextNoteTypeDefinition = 17, DimensionTypeDefinition = 18, GridTypeDefinition = 19, FamilyGJson = 20,
            /// FamilyTypeDefinition = 21, MaterialDefinition = 22, ZoneDefinition = 23, FillPatternDefinition = 24,
            /// RebarBarTypeDefinition = 25, RoomDefinition = 26, RoomTagDefinition = 27, SpaceDefinition = 28,
            /// SpaceTagDefinition = 29, TopoSurfaceDefinition = 30, UserDefinition = 31, WallTypeDefinition = 32,
            /// FilterRuleDefinition = 33, SharedParamGroupDefinition = 34, LevelDefinition = 35, GridDefinition = 36,
            /// AreaDefinition = 37, WorksetDefinition = 38
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            public static IList<CloudProperty> GetAllCloudPropertiesForPropertyTypes(this ISoapProdApiApp operations, string licenseGuid, IList<int?> forPropertyTypes, string workspaceGuid = default(string))
            {
                // Entries in the list of property types are nullable ints and are forwarded as
                // given. No filtering or checking happens here.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAllCloudPropertiesForPropertyTypesAsync(licenseGuid, forPropertyTypes, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Get project and family cloud properties by types
            /// </summary>
            /// <remarks>
            /// Get project and family cloud properties by types
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='forPropertyTypes'>
            /// PropertyType enum values, LabelDefinition = 0, SystemCategory = 1, ProjectParameter = 3,
            /// GlobalParameter = 4, SharedParameter = 5, FamilyParameter = 6, SystemParameter = 7, ColorFillScheme = 8,
            /// PhaseFilter = 9, KeyScheduleDefinition = 10, FamilyNameDefinition = 11, ProjectTypeDefinition = 12,
            /// PhaseDefinition = 13, LevelTypeDefinition = 14, FamilyCategory = 15, LinePatternDefinition = 16,
            /// TextNoteTypeDefinition = 17, DimensionTypeDefinition = 18, GridTypeDefinition = 19, FamilyGJson = 20,
            /// FamilyTypeDefinition = 21, MaterialDefinition = 22, ZoneDefinition = 23, FillPatternDefinition = 24,
            /// RebarBarTypeDefinition = 25, RoomDefinition = 26, RoomTagDefinition = 27, SpaceDefinition = 28,
            /// SpaceTagDefinition = 29, TopoSurfaceDefinition = 30, UserDefinition = 31, WallTypeDefinition = 32,
            /// FilterRuleDefinition = 33, SharedParamGroupDefinition = 34, LevelDefinition = 35, GridDefinition = 36,
            /// AreaDefinition = 37, WorksetDefinition = 38
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<CloudProperty>> GetAllCloudPropertiesForPropertyTypesAsync(this ISoapProdApiApp operations, string licenseGuid, IList<int?> forPropertyTypes, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The property type list is passed through unchanged to the HTTP call.
                using (var _result = await operations.GetAllCloudPropertiesForPropertyTypesWithHttpMessagesAsync(licenseGuid, forPropertyTypes, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The returned list is the deserialized body with no further filtering.
                    return _result.Body;
                }
            }

            /// <summary>
            /// ProcessCloudPropertyChangesV2
            /// </summary>
            /// <remarks>
            /// Post user label definition change data
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='userName'>
            /// </param>
            /// <param name='cloudPropertyChangeData'>
            /// </param>
            public static CloudPropertyChangeResultV2 ProcessCloudPropertyChangesV2(this ISoapProdApiApp operations, string licenseGuid, string userName, CloudPropertyChangeDataV2 cloudPropertyChangeData)
            {
                // The blocking submit cannot be cancelled. A caller that needs a timeout or
                // cancellation must use the async form.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ProcessCloudPropertyChangesV2Async(licenseGuid, userName, cloudPropertyChangeData), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// ProcessCloudPropertyChangesV2
            /// </summary>
            /// <remarks>
            /// Post user label definition change data
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='userName'>
            /// </param>
            /// <param name='cloudPropertyChangeData'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<CloudPropertyChangeResultV2> ProcessCloudPropertyChangesV2Async(this ISoapProdApiApp operations, string licenseGuid, string userName, CloudPropertyChangeDataV2 cloudPropertyChangeData, CancellationToken cancellationToken = default(CancellationToken))
            {
                // This call sends the change data once with no retry here. If it fails, the
                // exception reaches the caller and nothing is resent.
                using (var _result = await operations.ProcessCloudPropertyChangesV2WithHttpMessagesAsync(licenseGuid, userName, cloudPropertyChangeData, null, cancellationToken).ConfigureAwait(false))
                {
                    // The change result comes straight from the response body. It can be null if
                    // the service returns no content.
                    return _result.Body;
                }
            }
            
            /// <summary>
            /// Process User Cloud Property changes
            /// </summary>
            /// <remarks>
            /// Process added, updated, removed and reset cloud property changes
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOption'>
            /// Specify Request Payload
            /// </param>
            public static CloudPropertyChangeResultV2 ProcessCloudPropertyChangesV3(this ISoapProdApiApp operations, string licenseGuid, RequestOptionCloudPropertyChangeData requestOption)
            {
                // Like the V2 call, this blocks until the service has answered the submit.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ProcessCloudPropertyChangesV3Async(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Process User Cloud Property changes
            /// </summary>
            /// <remarks>
            /// Process added, updated, removed and reset cloud property changes
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOption'>
            /// Specify Request Payload
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<CloudPropertyChangeResultV2> ProcessCloudPropertyChangesV3Async(this ISoapProdApiApp operations, string licenseGuid, RequestOptionCloudPropertyChangeData requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The whole change payload goes in the request option object. Only the license
                // Guid is passed separately.
                using (var _result = await operations.ProcessCloudPropertyChangesV3WithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The V3 call returns the same result type as the V2 call.
                    return _result.Body;
                }
            }
            
            /// <summary>
            /// Get all of the CloudPropertyChangesetV2SearchModels that match the provided query
            /// </summary>
            /// <remarks>
            /// Get all or some CloudPropertyChangesetV2SearchModels that match the query in the RevitProp Cloud database. Providing FullPayload
            /// includes more details about the change (for example, the ChangedRevitProperties and MergedDifferences).
            /// Do not include FullPayload unless you need it, as this increases the size of the data in the response body, slowing the inital
            /// API call, and any attempt to deserialize the response. Attempting to deserialize this object will likely result in an out of
            /// memory exception.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptionsGetCloudChangesetData'>
            /// Specify Parameters
            /// </param>
            public static IList<CloudPropertyChangesetV2SearchModel> GetMatchingCloudChangesetV2History(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetCloudChangesetData requestOptionsGetCloudChangesetData)
            {
                // This blocks the calling thread until the whole, possibly large, history response
                // has been downloaded and deserialized.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetMatchingCloudChangesetV2HistoryAsync(licenseGuid, requestOptionsGetCloudChangesetData), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Get all of the CloudPropertyChangesetV2SearchModels that match the provided query
            /// </summary>
            /// <remarks>
            /// Get all or some CloudPropertyChangesetV2SearchModels that match the query in the RevitProp Cloud database. Providing FullPayload
            /// includes more details about the change (for example, the ChangedRevitProperties and MergedDifferences).
            /// Do not include FullPayload unless you need it, as this increases the size of the data in the response body, slowing the inital
            /// API call, and any attempt to deserialize the response. Attempting to deserialize this object will likely result in an out of
            /// memory exception.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptionsGetCloudChangesetData'>
            /// Specify Parameters
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<CloudPropertyChangesetV2SearchModel>> GetMatchingCloudChangesetV2HistoryAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetCloudChangesetData requestOptionsGetCloudChangesetData, CancellationToken cancellationToken = default(CancellationToken))
            {
                // With FullPayload requested, the whole response is read and deserialized before
                // Body is returned here, so the memory cost in the remarks falls inside this await
                // and not later in the caller.
                using (var _result = await operations.GetMatchingCloudChangesetV2HistoryWithHttpMessagesAsync(licenseGuid, requestOptionsGetCloudChangesetData, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list returned is the full result of the query with no paging. Use the
                    // paged changeset method when the result may be large.
                    return _result.Body;
                }
            }
    
            //Paged methods

            /// <summary>
            /// Get cloud fill patterns - paged
            /// </summary>
            /// <remarks>
            /// Returns paged result of CloudProperty items for FillPatternDefinition cloud properties
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptionsGetFillPatterns'>
            /// Specify Request Payload
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            public static CustomPagedSearchResultCloudProperty GetCloudFillPatternsPaged(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetFillPatterns requestOptionsGetFillPatterns, string workspaceGuid = default(string))
            {
                // The blocking form fetches a single page, using the same thread-pool pattern as
                // the other wrappers.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudFillPatternsPagedAsync(licenseGuid, requestOptionsGetFillPatterns, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Get cloud fill patterns - paged
            /// </summary>
            /// <remarks>
            /// Returns paged result of CloudProperty items for FillPatternDefinition cloud properties
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptionsGetFillPatterns'>
            /// Specify Request Payload
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<CustomPagedSearchResultCloudProperty> GetCloudFillPatternsPagedAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetFillPatterns requestOptionsGetFillPatterns, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // This call returns one page of fill pattern properties, as chosen by the request
                // options.
                using (var _result = await operations.GetCloudFillPatternsPagedWithHttpMessagesAsync(licenseGuid, requestOptionsGetFillPatterns, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The paged result object is returned unchanged, and any paging information it
                    // holds is left for the caller to use.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get cloud property changeset - paged
            /// </summary>
            /// <remarks>
            /// Returns paged result of CloudPropertyChangesetV2 items for CloudPropertyChangesets. FullPayload includes more details about the change (for example, the ChangedRevitProperties and MergedDifferences). Do not include FullPayload unless you need it, as this
            /// increases the size of the data in the response body, slowing the inital API call, and any attempt to deserialize the response.
            /// Attempting to deserialize this object will likely result in an out of
            /// memory exception.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// Specify Request Payload
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            public static PagedTokenResponseCloudPropertyChangesetV2 GetCloudPropertyChangesetsPagedV2(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetCloudPropertyChangesetData requestOptions, string workspaceGuid = default(string))
            {
                // Each blocking call fetches exactly one page. Looping over pages from a UI thread
                // blocks that thread once per page.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudPropertyChangesetsPagedV2Async(licenseGuid, requestOptions, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Get cloud property changeset - paged
            /// </summary>
            /// <remarks>
            /// Returns paged result of CloudPropertyChangesetV2 items for CloudPropertyChangesets. FullPayload includes more details about the change (for example, the ChangedRevitProperties and MergedDifferences). Do not include FullPayload unless you need it, as this
            /// increases the size of the data in the response body, slowing the inital API call, and any attempt to deserialize the response.
            /// Attempting to deserialize this object will likely result in an out of
            /// memory exception.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// Specify Request Payload
            /// </param>
            /// <param name='workspaceGuid'>
            /// Optional Project Guid
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<PagedTokenResponseCloudPropertyChangesetV2> GetCloudPropertyChangesetsPagedV2Async(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetCloudPropertyChangesetData requestOptions, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // This call returns one page per request. The caller drives paging through the
                // options it passes in.
                using (var _result = await operations.GetCloudPropertyChangesetsPagedV2WithHttpMessagesAsync(licenseGuid, requestOptions, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The paged response is returned as received. No further pages are fetched
                    // here.
                    return _result.Body;
                }
            }
        }
}
