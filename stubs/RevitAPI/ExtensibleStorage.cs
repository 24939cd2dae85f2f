// Stands in for Revit's API (RevitAPI.dll): extensible storage; schemas live for the session, entities per element.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel
    {
        Public,
        Vendor,
        Application
    }

    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> schemas = new Dictionary<Guid, Schema>();
        internal readonly List<Field> fields = new List<Field>();

        internal Schema(Guid guid) { GUID = guid; }

        public Guid GUID { get; }
        public string SchemaName { get; internal set; }
        internal string VendorId { get; set; }
        internal Guid ApplicationGUID { get; set; }
        internal AccessLevel ReadAccessLevel { get; set; }
        internal AccessLevel WriteAccessLevel { get; set; }

        public Field GetField(string fieldName) => fields.FirstOrDefault(f => f.FieldName == fieldName);

        public static Schema Lookup(Guid guid) => schemas.TryGetValue(guid, out var s) ? s : null;
        public static IList<Schema> ListSchemas() => schemas.Values.ToList();

        internal static Schema Register(Schema schema) => schemas[schema.GUID] = schema;
    }

    public class Field
    {
        internal Field(string fieldName) { FieldName = fieldName; }

        public string FieldName { get; }
    }

    public class FieldBuilder
    {
        public FieldBuilder SetDocumentation(string documentation) { return this; }
    }

    public class SchemaBuilder
    {
        private readonly Schema schema;

        public SchemaBuilder(Guid guid) { schema = new Schema(guid); }

        public SchemaBuilder SetApplicationGUID(Guid applicationGUID) { schema.ApplicationGUID = applicationGUID; return this; }
        public SchemaBuilder SetReadAccessLevel(AccessLevel readAccessLevel) { schema.ReadAccessLevel = readAccessLevel; return this; }
        public SchemaBuilder SetWriteAccessLevel(AccessLevel writeAccessLevel) { schema.WriteAccessLevel = writeAccessLevel; return this; }
        public SchemaBuilder SetVendorId(string vendorId) { schema.VendorId = vendorId; return this; }
        public SchemaBuilder SetSchemaName(string schemaName) { schema.SchemaName = schemaName; return this; }

        public FieldBuilder AddSimpleField(string fieldName, Type fieldType)
        {
            schema.fields.Add(new Field(fieldName));
            return new FieldBuilder();
        }

        public Schema Finish() => Schema.Register(schema);
    }

    public class Entity
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Entity() { }
        public Entity(Schema schema) { Schema = schema; }

        public Schema Schema { get; }
        public bool IsValid() => Schema != null;
        public Guid SchemaGUID => Schema?.GUID ?? Guid.Empty;

        public FieldType Get<FieldType>(Field field) => Get<FieldType>(field.FieldName);
        /// <summary>A field never set reads as its default, as in Revit: empty for a string.</summary>
        public FieldType Get<FieldType>(string fieldName) => values.TryGetValue(fieldName, out var v) ? (FieldType)v
            : typeof(FieldType) == typeof(string) ? (FieldType)(object)string.Empty : default(FieldType);
        public void Set<FieldType>(Field field, FieldType value) => Set(field.FieldName, value);
        public void Set<FieldType>(string fieldName, FieldType value) => values[fieldName] = value;
    }
}

namespace Autodesk.Revit.DB
{
    /// <summary>Passes elements that keep an entity of the given schema.</summary>
    public class ExtensibleStorageFilter : ElementFilter
    {
        private readonly Guid schemaGuid;
        public ExtensibleStorageFilter(Guid schemaGuid) { this.schemaGuid = schemaGuid; }
        protected override bool Passes(Element element) => element.entities.ContainsKey(schemaGuid);
    }
}
