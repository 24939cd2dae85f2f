/*
 * Stores a JSON map from workspace GUID to cloud property GUID on each Revit element, in one
 * string field of an extensible-storage schema, and reads, updates and removes entries in that
 * map. Every public method first builds the schema with CreateMultiCloudPropertiesSchema, then
 * GetEntityOfCloudProperty fetches the element's entity and its raw JSON. Readers deserialize that
 * JSON directly. Writers go through GetMutliCloudPropertyObject, change the dictionary, and then
 * SetMutliCloudPropertyObject serializes it back and attaches the entity to the element. Writing
 * changes the document, so callers must hold an open Revit transaction, except for
 * ClearMultiCloudPropertyFromStorage, which starts its own.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Newtonsoft.Json;
using Soap.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.CloudProperties
{
    public class RevitExtensibleStorageHelper
    {
        /// <summary>
        /// The field name of the cloud property schema.
        /// </summary>
        private static string SCHEMA_PROTECTED_ELEMENT_UNIQUEID_FIELD_NAME = Resources.CloudPropertySchema_FieldName;

        /// <summary>
        /// Collects the raw JSON string of each element in the document that carries an entity of
        /// the cloud-property schema, skipping elements whose stored string is empty or whitespace;
        /// the strings are returned without being deserialized.
        /// </summary>
        public static List<string> GetInfoFromDocument(Document document)
        {
            List<string> cloudPropertyElementList = new List<string>();
            Field infoField;
            Entity entity;
            // The filter matches on the schema GUID, so only elements that already hold this
            // schema are scanned.
            ExtensibleStorageFilter filter = new ExtensibleStorageFilter(new Guid(Resources.CloudPropertySchema_SchemaGuid));
            var availableElements = new FilteredElementCollector(document).WherePasses(filter).ToList();

            if (availableElements != null)
            {
                var multiCloudPropertyDocumentSchema = CreateMultiCloudPropertiesSchema();

                foreach (var element in availableElements)
                {
                    // check if we already have a saved info in this element
                    string infoFromStorage = GetEntityOfCloudProperty(element, multiCloudPropertyDocumentSchema, out infoField, out entity);
                    if (!string.IsNullOrEmpty(infoFromStorage))
                    {
                        cloudPropertyElementList.Add(infoFromStorage);
                    }
                }           

                return cloudPropertyElementList;
            }

            return null;
        }

        /// <summary>
        /// Returns the cloud property GUID saved for workspaceGuid on the element, or an empty
        /// string when the element is null, has no stored info, holds JSON that fails to parse, or
        /// has no entry for that workspace. For example, stored
        /// {"WorkspaceCloudPropertyList":{"A":"X"}} yields "X" for "A" and an empty string for "B".
        /// </summary>
        public static string GetCloudPropertyGuidInStorage(Element element, string workspaceGuid)
        {
            if (element != null)
            {
                MultiCloudProperty infoDeserialized = null;
                Field infoField;
                Entity entity;
                var multiCloudPropertyDocumentSchema = CreateMultiCloudPropertiesSchema();
                // check if we already have a saved info in this element
                string infoFromStorage = GetEntityOfCloudProperty(element, multiCloudPropertyDocumentSchema, out infoField, out entity);
                if (!string.IsNullOrEmpty(infoFromStorage))
                {
                    try
                    {
                        infoDeserialized = JsonConvert.DeserializeObject<MultiCloudProperty>(infoFromStorage);
                    }
                    catch
                    {
                        infoDeserialized = null;
                    }

                    if (infoDeserialized != null)
                    {
                        // The null-conditional guards against JSON whose list is missing or null,
                        // and comparing with true turns that null into false.
                        if (infoDeserialized.WorkspaceCloudPropertyList?.ContainsKey(workspaceGuid) == true)
                        {
                            return (infoDeserialized.WorkspaceCloudPropertyList[workspaceGuid]);
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the trimmed string held in the schema's field, and passes back the field and
        /// entity so a caller can write to them later.
        /// </summary>
        private static string GetEntityOfCloudProperty(Element currentElement, Schema multiCloudPropertyDocumentSchema, out Field field, out Entity entity)
        {
            field = multiCloudPropertyDocumentSchema.GetField(SCHEMA_PROTECTED_ELEMENT_UNIQUEID_FIELD_NAME);
            entity = currentElement.GetEntity(multiCloudPropertyDocumentSchema);

            // An element without this schema gives an entity that is null or has a different GUID,
            // so a new entity is created; writers later fill this entity and attach it with
            // SetEntity.
            if (entity?.SchemaGUID != multiCloudPropertyDocumentSchema.GUID)
            {
                // if not, then create one
                entity = new Entity(multiCloudPropertyDocumentSchema);
            }

            // Trimming makes a whitespace-only value count as empty for the callers' IsNullOrEmpty
            // checks.
            return entity.Get<string>(field)?.Trim();
        }

        /// <summary>
        /// Produces an editable object for writers. Stored JSON is deserialized, while empty
        /// storage, unparsable JSON or a null list all give an empty dictionary, so neither the
        /// result nor its list is ever null. A later write then replaces unreadable JSON with the
        /// new map.
        /// </summary>
        private static MultiCloudProperty GetMutliCloudPropertyObject(Element currentElement, Schema multiCloudPropertyDocumentSchema, out Field infoField, out Entity entity)
        {
            MultiCloudProperty infoDeserialized = null;
            // check if we already have a saved info in this element
            string infoFromStorage = GetEntityOfCloudProperty(currentElement, multiCloudPropertyDocumentSchema, out infoField, out entity);
            if (!string.IsNullOrEmpty(infoFromStorage))
            {
                // if the storage existed already, then extract the info we need
                try
                {
                    infoDeserialized = JsonConvert.DeserializeObject<MultiCloudProperty>(infoFromStorage);
                }
                catch 
                {
                    infoDeserialized = new MultiCloudProperty()
                    {
                        WorkspaceCloudPropertyList = new Dictionary<string, string>()
                    };
                }
                
            }
            else
            {
                infoDeserialized = new MultiCloudProperty()
                {
                    WorkspaceCloudPropertyList = new Dictionary<string, string>()
                };
            }

            // JSON that parses but lacks the list, such as {}, leaves the list null at this point.
            if (infoDeserialized.WorkspaceCloudPropertyList == null)
            {
                infoDeserialized.WorkspaceCloudPropertyList = new Dictionary<string, string>();
            }
            return infoDeserialized;
        }

        /// <summary>
        /// Adds or overwrites the entry workspaceGuid -&gt; newGuid, keeps other workspaces'
        /// entries, and writes the whole map back. For example, with {A:X} stored, calling with
        /// ("Y", "B") stores {A:X, B:Y}, and calling with ("Z", "A") stores {A:Z}. It modifies the
        /// element, so it must run inside an open transaction.
        /// </summary>
        public static Entity SetMultiCloudProperties(Element candidateElement, string newGuid, string workspaceGuid)
        {
            Field infoField;
            Entity entity;

            MultiCloudProperty infoDeserialized = null;

            var multiCloudPropertyDocumentSchema = CreateMultiCloudPropertiesSchema();
            infoDeserialized = GetMutliCloudPropertyObject(candidateElement, multiCloudPropertyDocumentSchema, out infoField, out entity);

            if (infoDeserialized != null && infoDeserialized.WorkspaceCloudPropertyList.ContainsKey(workspaceGuid))
            {
                infoDeserialized.WorkspaceCloudPropertyList[workspaceGuid] = newGuid;
            }
            else
            {
                infoDeserialized.WorkspaceCloudPropertyList.Add(workspaceGuid, newGuid);
            }

            SetMutliCloudPropertyObject(candidateElement, entity, infoField, infoDeserialized);

            return entity;
        }


        /// <summary>
        /// The whole object is serialized and set on the entity before the entity is attached,
        /// because SetEntity stores the entity's current field values on the element.
        /// </summary>
        private static void SetMutliCloudPropertyObject(Element selectedElement, Entity entity, Field infoField, MultiCloudProperty multiCloudProperty)
        {
            var info = JsonConvert.SerializeObject(multiCloudProperty);
            entity.Set(infoField, info);
            selectedElement.SetEntity(entity);
        }

        /// <summary>
        /// Creates or acquires existing Cloud-Properties schema.
        /// </summary>
        /// <returns>Schema</returns>
        private static Schema CreateMultiCloudPropertiesSchema()
        {
            // create the CloudProperty schema, giving it a name, start up guid, vendor id, and 
            // read/write access
           
                var mappingInfoSchemaBuilder = new SchemaBuilder(new Guid(Resources.CloudPropertySchema_SchemaGuid));
                mappingInfoSchemaBuilder.SetApplicationGUID(new Guid(Resources.CloudPropertySchema_ApplicationGuid));
                mappingInfoSchemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                mappingInfoSchemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
                mappingInfoSchemaBuilder.SetVendorId(Resources.MappingCookieSchema_VendorId);

                // This single string field holds the whole JSON map, and GetEntityOfCloudProperty
                // reads it by the same name constant.
                FieldBuilder infoField = mappingInfoSchemaBuilder.AddSimpleField(SCHEMA_PROTECTED_ELEMENT_UNIQUEID_FIELD_NAME, typeof(string));
                infoField.SetDocumentation("Cloud Fill Pattern element guid in storage");

                mappingInfoSchemaBuilder.SetSchemaName("MutliCloudPropertyIdentifier");

                return mappingInfoSchemaBuilder.Finish();
        }

        /// <summary>
        /// Removes the entry for workspaceGuid inside its own transaction and returns true only if
        /// the commit succeeds. A null element returns false without starting a transaction. When
        /// the key is absent, the map is still written back unchanged.
        /// </summary>
        public static bool ClearMultiCloudPropertyFromStorage(Document document, Element selectedElement, string workspaceGuid)
        {
            bool isOkay = false;

            if (selectedElement != null)
            {
                Field infoField;
                Entity entity;
                MultiCloudProperty infoDeserialized = null;
                using (Transaction transaction = new Transaction(document))
                {
                    transaction.Start(Resources.Guardian_Transaction_CloudSync);

                    var multiCloudPropertyDocumentSchema = CreateMultiCloudPropertiesSchema();
                    infoDeserialized = GetMutliCloudPropertyObject(selectedElement, multiCloudPropertyDocumentSchema, out infoField, out entity);

                    if (infoDeserialized.WorkspaceCloudPropertyList.ContainsKey(workspaceGuid))
                    {
                        infoDeserialized.WorkspaceCloudPropertyList.Remove(workspaceGuid);
                    }


                    SetMutliCloudPropertyObject(selectedElement, entity, infoField, infoDeserialized);
                    isOkay = transaction.Commit() == TransactionStatus.Committed;
                }
            }

            return isOkay;
        }

        /// <summary>
        /// Performs the same removal as ClearMultiCloudPropertyFromStorage but within the caller's
        /// transaction, returning the removed cloud property GUID, or null when the element is null
        /// or had no entry for the workspace.
        /// </summary>
        public static string ClearMultiCloudPropertyFromStorage_woTransaction(Element selectedElement, string workspaceGuid)
        {
            string returnInfoFromStorage = null;

            if (selectedElement != null)
            {
                Field infoField;
                Entity entity;
                MultiCloudProperty infoDeserialized = null;

                var multiCloudPropertyDocumentSchema = CreateMultiCloudPropertiesSchema();
                    infoDeserialized = GetMutliCloudPropertyObject(selectedElement, multiCloudPropertyDocumentSchema, out infoField, out entity);

                    if (infoDeserialized.WorkspaceCloudPropertyList.ContainsKey(workspaceGuid))
                    {
                        // The value is read before Remove so it can be returned.
                        returnInfoFromStorage = infoDeserialized.WorkspaceCloudPropertyList[workspaceGuid];
                        infoDeserialized.WorkspaceCloudPropertyList.Remove(workspaceGuid);
                    }


                    SetMutliCloudPropertyObject(selectedElement, entity, infoField, infoDeserialized);
            }

            return returnInfoFromStorage;
        }
    }
}
