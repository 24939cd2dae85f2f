/*
 * Reports and swaps the materials painted onto an element's faces. The geometry is read at Fine
 * detail and walked recursively: a geometry element visits each of its children, an instance
 * descends into its symbol geometry, a solid visits each of its faces, and a face counts only if
 * the document says it is painted. GetValues gathers the material of every painted face, and
 * DoesMatchValues searches that list. ReplaceMatching first checks the element's material ids,
 * then walks the same geometry and repaints every face that carries the source material.
 */
namespace Soap.RevitKnowledgebase
{
    using System.Collections.Generic;
    using System.Linq;
    using global::Soap.LoadIntersepter.RevitKnowledgebase;
    using global::Soap.NewDocLoader.DocumentLevel;
    using Autodesk.Revit.DB;

    public class KBPropertyPaintedElements<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType>
        where ConsumedType : Material
        where ConsumerType : Element
    {
        /// <summary>
        /// Parameterless factory; the property keeps no state between calls.
        /// </summary>
        public static KBPropertyPaintedElements<ConsumedType, ConsumerType> Create()
        {
            return new KBPropertyPaintedElements<ConsumedType, ConsumerType>();
        }

        /// <summary>
        /// Depth-first walk that returns one material id for each painted face reached, without
        /// removing repeats, so two painted faces in the same material give that id twice. Curves,
        /// points and any other geometry kinds add nothing.
        /// </summary>
        static IEnumerable<ElementId> GetPaintedMaterialGeometry(Document document, ElementId hostElementId, GeometryObject geometryObject)
        {
            var results = new List<ElementId>();
            var geometryElement = geometryObject as GeometryElement;
            var geometryInstance = geometryObject as GeometryInstance;
            var face = geometryObject as Face;
            var solid = geometryObject as Solid;

            // A null geometryObject, for example when the element has no geometry, fails every
            // cast below and returns the empty list.
            if (geometryElement is object)
            {
                foreach (GeometryObject geometryObject2 in geometryElement)
                {
                    var iD = GetPaintedMaterialGeometry(document, hostElementId, geometryObject2);
                    if (iD is object)
                    {
                        results.AddRange(iD);
                    }
                }
            }
            else if (geometryInstance is object)
            {
                // Descends into the symbol geometry of the instance; the host id passed down stays
                // the original element's id.
                if (geometryInstance.SymbolGeometry is object)
                {
                    var iD = GetPaintedMaterialGeometry(document, hostElementId, geometryInstance.SymbolGeometry);
                    if (iD is object)
                    {
                        results.AddRange(iD);
                    }
                }
            }
            else if (face is object)
            {
                // Document.IsPainted decides whether a face counts, so faces that only carry their
                // default material are skipped.
                if (document.IsPainted(hostElementId, face))
                {
                    var item = face.MaterialElementId;
                    if (item != null)
                    {
                        return new List<ElementId>() { item };
                    }
                }
            }
            else if (solid?.Faces is object)
            {
                // A solid with no Faces property value is skipped by the null-conditional test
                // above, and one with faces is walked face by face.
                foreach (Face face2 in solid.Faces)
                {
                    var iD2 = GetPaintedMaterialGeometry(document, hostElementId, face2);
                    if (iD2 is object)
                    {
                        results.AddRange(iD2);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Same walk as GetPaintedMaterialGeometry, but each painted face whose material equals
        /// sourceElement is repainted with destElement. Returns true if at least one face changed.
        /// It does not stop at the first match, so all matching faces are repainted. Document.Paint
        /// modifies the model, so the caller needs an open transaction.
        /// </summary>
        static bool CheckAndReplaceMaterialInGeometry(Document document, Material sourceElement, Material destElement, ElementId hostElementId, GeometryObject geometryObject)
        {
            var result = false;
            var geometryElement = geometryObject as GeometryElement;
            var geometryInstance = geometryObject as GeometryInstance;
            var face = geometryObject as Face;
            var solid = geometryObject as Solid;

            if (geometryElement is object)
            {
                foreach (GeometryObject geometryObject2 in geometryElement)
                {
                    // Keeps visiting the remaining children after a hit, so every matching face is
                    // repainted, not just the first.
                    if (CheckAndReplaceMaterialInGeometry(document, sourceElement, destElement, hostElementId, geometryObject2))
                    {
                        result = true;
                    }
                }
            }
            else if (geometryInstance is object)
            {
                if (geometryInstance.SymbolGeometry is object)
                {
                    if (CheckAndReplaceMaterialInGeometry(document, sourceElement, destElement, hostElementId, geometryInstance.SymbolGeometry))
                    {
                        result = true;
                    }
                }
            }
            else if (face is object)
            {
                if (document.IsPainted(hostElementId, face))
                {
                    var item = face.MaterialElementId;
                    // Only faces painted with the source material are changed; a face painted with
                    // some other material is left as it is.
                    if (item != null && item == sourceElement.Id)
                    {
                        document.Paint(hostElementId, face, destElement.Id);
                        return true;
                    }
                }
            }
            else if (solid?.Faces is object)
            {
                foreach (Face face2 in solid.Faces)
                {
                    if (CheckAndReplaceMaterialInGeometry(document, sourceElement, destElement, hostElementId, face2))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a list, not a lazy sequence; a null target gives an empty list.
        /// </summary>
        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if(targetElement != null)
            {
                // Fine detail level exposes the most faces, so painted faces that appear only at
                // that level are still found.
                var geo = targetElement.get_Geometry(new Options() { DetailLevel = ViewDetailLevel.Fine });
                return GetPaintedMaterialGeometry(document, targetElement.Id, geo);
            }
            return new List<ElementId>();
        }

        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            // Runs a full geometry walk on every call and returns true if any painted face uses
            // IdToMatch.
            return GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly).Any(x => x == IdToMatch);
        }

        /// <summary>
        /// Returns false unless both wrappers are elements, the source material is among the
        /// target's material ids, and at least one face is actually repainted.
        /// </summary>
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            var result = false;
            if(sourceWrapper.IsElement && destWrapper.IsElement)
            {
                // GetMaterialIds(true) gives paint materials and GetMaterialIds(false) gives the
                // others; Union joins them without duplicates so that a cheap membership check
                // runs before the geometry walk.
                var elementMaterialIds = targetElement.GetMaterialIds(true).Union(targetElement.GetMaterialIds(false));
                if (elementMaterialIds.Contains(sourceWrapper.DerivedId))
                {
                    var geo = targetElement.get_Geometry(new Options() { DetailLevel = ViewDetailLevel.Fine });
                    return CheckAndReplaceMaterialInGeometry(document, sourceWrapper.Element as Material, destWrapper.Element as Material, targetElement.Id, geo);
                }
            }
            return result;
        }
    }
}
