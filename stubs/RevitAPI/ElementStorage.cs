// Stands in for Revit's API (RevitAPI.dll): the extensible storage entities an element keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        public Entity GetEntity(Schema schema) => schema != null && entities.TryGetValue(schema.GUID, out var e) ? e : new Entity();
        /// <summary>As Revit, refuses the write on a document that has no open transaction.</summary>
        public void SetEntity(Entity entity)
        {
            if (Document != null && !Document.IsModifiable) throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Modification outside of a transaction.");
            entities[entity.SchemaGUID] = entity;
        }
        public IList<Guid> GetEntitySchemaGuids() => entities.Keys.ToList();
    }

    public class DataStorage : Element
    {
        public DataStorage(Document document) : base(document) { }
        public static DataStorage Create(Document document) => new DataStorage(document);
    }
}
