/*
 * Stores and reads a parameter-prompt selection object in Revit extensible storage, either on a
 * project-wide DataStorage element or directly on a Family element. The write entry points open
 * their own transaction, build the schema, find or create the target element, then hand the object
 * to MultiCompanyExtensibleStorageHelper along with the license company id and the single string
 * field name. The read entry points look up the same schema and field and always return an object,
 * falling back to an empty list when nothing is stored. ParameterIdWiseSettingAndInstance groups
 * updater settings under one id/name key and exposes values from the group's first entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

using Newtonsoft.Json;


using Soap.Utils;

using DS = System.Diagnostics.Debug;
using DW = System.Diagnostics.Debugger;
using Soap.Revit.Applications;

namespace Soap.Tools.ParameterPrompt
{
    public class ParameterIdWiseSettingAndInstance
    {
        /// <summary>
        /// The first entry is captured here only, so assigning ParameterSettingAndInstances later
        /// leaves FirstOfParamSettingAndInstances pointing at the old list's first item. A null or
        /// empty list gives a null first entry.
        /// </summary>
        public ParameterIdWiseSettingAndInstance(string paramterId_paramName, List<Soap.Revit.Updaters.ParameterPromptsUpdater.ParameterSettingAndInstances> parameterSettingAndInstances)
        {
            this.ParameterId_ParamName = paramterId_paramName;

            this.ParameterSettingAndInstances = parameterSettingAndInstances;
            this.FirstOfParamSettingAndInstances = parameterSettingAndInstances?.FirstOrDefault();
        }

        public string ParameterId_ParamName { get; set; }
        public List<Soap.Revit.Updaters.ParameterPromptsUpdater.ParameterSettingAndInstances> ParameterSettingAndInstances { get; set; }
        public Soap.Revit.Updaters.ParameterPromptsUpdater.ParameterSettingAndInstances FirstOfParamSettingAndInstances { get; set; }
        /// <summary>
        /// Null when the list was null or empty, because the first entry is then null.
        /// </summary>
        public string ParameterGroupName => this.FirstOfParamSettingAndInstances?.ParameterGroupName;
        public Soap.Models.GuardianParameter GuardianParameter => this.FirstOfParamSettingAndInstances?.GuardianParameter;
    }

    class ParameterPromptExtensibleStorage
    {
        #region Fields

        public static string SCHEMA_JSON_FIELD_NAME = "GuardianParameterSelections";
        public static string PARAMETER_PROMPT_SELECTION_TRAN_NAME = "Guardian Parameter Prompts Selection";
        /// <summary>
        /// Read on every get or set, so the value passed to the helper follows the current license
        /// info and is null when no license info is loaded.
        /// </summary>
        static string CompanyGuid => Soap.Revit.Applications.SoapApplication.LicenseInfo?.CompanyId;
        #endregion Fields
        #region Methods


        /// <summary>
        /// Starts and commits its own transaction, so it must not be called while another
        /// transaction is open on the document. The transaction is required because
        /// DataStorage.Create and setting an entity both modify the document.
        /// </summary>
        public static void SetOrCreateDocumentParameterDataStore(Document document,
            ParameterPromptSelectionSchema parameterPromptSchema)
        {
            using (Transaction tran = new Transaction(document))
            {
                tran.Start(PARAMETER_PROMPT_SELECTION_TRAN_NAME);
                Schema schema = CreateParameterPromptSelectionSchema();
                DataStorage dataStoreElement = GetOrCreateRelevantDataStore(document, schema);
                SetDataStoreParameterSchema(dataStoreElement, parameterPromptSchema);
                tran.Commit();
            }
        }

        /// <summary>
        /// Does nothing when the family or its document is null. The selection is written on the
        /// Family element itself rather than on a separate DataStorage element.
        /// </summary>
        public static void SetOrCreateFamilyParameterSelection(Family family, ParameterPromptSelectionSchema parameterPromptSchema)
        {
            var document = family?.Document;
            if (document != null)
            {
                using (Transaction tran = new Transaction(document))
                {
                    tran.Start(PARAMETER_PROMPT_SELECTION_TRAN_NAME);
                    Schema schema = CreateParameterPromptSelectionSchema();
                    SetDataStoreParameterSchema(family, parameterPromptSchema);
                    tran.Commit();
                }
            }
        }

        /// <summary>
        /// Needs no transaction because it only reads. The result is never null: with no matching
        /// storage element or no stored value, it returns an object with an empty ParameterList.
        /// </summary>
        public static ParameterPromptSelectionSchema GetParameterSelectionSettings(Document document)
        {
            var schema = CreateParameterPromptSelectionSchema();
            DataStorage dataStoreElement = GetRelevantDataStore(document, schema);
            ParameterPromptSelectionSchema parameterSelectionSettings = null;
            if (dataStoreElement != null)
            {
                parameterSelectionSettings = GetParameterPromptSelectionJson(dataStoreElement, schema);
            }

            return parameterSelectionSettings ??
                new ParameterPromptSelectionSchema(new List<ParameterSelectionSettings>());
        }

        /// <summary>
        /// A null family returns the same empty-list object as a family with nothing stored.
        /// </summary>
        public static ParameterPromptSelectionSchema GetParameterSelectionSettings(Family family)
        {
            ParameterPromptSelectionSchema parameterSelectionSettings = null;
            if (family != null)
            { 
                var schema = CreateParameterPromptSelectionSchema();
                parameterSelectionSettings = GetParameterPromptSelectionJson(family, schema);
            }
            return parameterSelectionSettings ??
                   new ParameterPromptSelectionSchema(new List<ParameterSelectionSettings>());
        }
        #endregion Methods

        #region Methods

        /// <summary>
        /// Gets or creates the project wide data storage element holding the given schema
        /// </summary>
        static DataStorage GetOrCreateRelevantDataStore(Document document, Schema schema)
        {
            // A new element has no entity yet; the later Set call in the same transaction gives it
            // one, so the next lookup finds it.
            DataStorage returnValue = GetRelevantDataStore(document, schema);
            if (returnValue == null)
            {
                returnValue = DataStorage.Create(document);
            }

            return returnValue;
        }

        /// <summary>
        /// Only the first DataStorage carrying a valid entity of this schema is used. If several
        /// exist, the collector's order decides which one wins, and the others are ignored.
        /// </summary>
        static DataStorage GetRelevantDataStore(Document document, Schema schema)
        {
            var dataStorages = new FilteredElementCollector(document)
                .OfClass(typeof(DataStorage))
                .ToList();

            foreach (DataStorage dataStore in dataStorages.ToList())
            {
                Entity entity = dataStore.GetEntity(schema);
                // GetEntity returns an invalid entity for elements that never stored this schema,
                // so the IsValid check is what skips them.
                if (entity != null && entity.IsValid())
                {
                    return dataStore;
                }
            }

            return null;
        }

        /// <summary>
        /// Passing null does not clear the data: the current stored value is read back and written
        /// again. If nothing is stored either, an object with an empty list is written.
        /// </summary>
        static void SetDataStoreParameterSchema(Element dataStoreElement,
            ParameterPromptSelectionSchema parameterPromptSchema)
        {
            Schema schema = CreateParameterPromptSelectionSchema();

            if (parameterPromptSchema == null)
            {
                parameterPromptSchema = GetParameterPromptSelectionJson(dataStoreElement, schema);
            }

            parameterPromptSchema ??= new ParameterPromptSelectionSchema(null);

            SetEntityOfDataStoreObject(dataStoreElement, parameterPromptSchema);
        }

        static void SetEntityOfDataStoreObject(Element dataStoreElement,
            ParameterPromptSelectionSchema parameterPromptSchema)
        {
            Schema schema = CreateParameterPromptSelectionSchema();

            MultiCompanyExtensibleStorageHelper<ParameterPromptSelectionSchema>.Set(CompanyGuid, parameterPromptSchema,
                dataStoreElement, schema, SCHEMA_JSON_FIELD_NAME,
                out Field field, out Entity entity);
        }

        /// <summary>
        /// Returns whatever the helper reads for the current company id; callers treat a null
        /// result as nothing stored.
        /// </summary>
        static ParameterPromptSelectionSchema GetParameterPromptSelectionJson(Element dataStoreElement,
            Schema schema)
        {
            return MultiCompanyExtensibleStorageHelper<ParameterPromptSelectionSchema>.Get(CompanyGuid, dataStoreElement,
                schema, SCHEMA_JSON_FIELD_NAME, out Field field,
                out Entity entity);
        }

        /// <summary>
        /// Called on every read and write, so the schema and application GUIDs, the field name and
        /// its string type must stay unchanged, or data stored earlier under this schema will no
        /// longer be found.
        /// </summary>
        static Schema CreateParameterPromptSelectionSchema()
        {
            SchemaBuilder schemaBuilder = new SchemaBuilder(new Guid("46d0ac58-e127-4f06-b44f-5984ac8ae797"));

            // set the application id
            schemaBuilder.SetApplicationGUID(new Guid("9e4479a7-03ec-4b78-b6af-1b019e50fcd7"));
            // Public read and write access lets any add-in read or change this entity, not only
            // the one with the matching application GUID.
            schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
            schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
            schemaBuilder.SetVendorId(Soap.Properties.Resources.MappingCookieSchema_VendorId);

            schemaBuilder.AddSimpleField(SCHEMA_JSON_FIELD_NAME, typeof(String))
                .SetDocumentation("Guardian Parameter Prompts Selection & Settings");
            schemaBuilder.SetSchemaName("ParameterSelectionSettings");
            return schemaBuilder.Finish();
        }
        #endregion Methods
    }

    /// <summary>
    /// Wrapper object passed to the storage helper and returned by the read methods.
    /// </summary>
    public class ParameterPromptSelectionSchema
    {
        #region Properties

        public List<ParameterSelectionSettings> ParameterList { get; set; }
        #endregion Properties

        #region Constructors

        public ParameterPromptSelectionSchema(List<ParameterSelectionSettings> parameterList)
        {
            // A null argument becomes an empty list, so objects built through this constructor
            // never have a null ParameterList. The public setter can still assign null later.
            ParameterList = parameterList ??
                            new List<ParameterSelectionSettings>();
        }
        #endregion Constructors
    }
}
