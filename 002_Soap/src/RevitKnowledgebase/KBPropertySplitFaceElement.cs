/*
 * Finds and repaints the materials painted onto face regions of the element named by a
 * FaceSplitter's SplitElementId. GetValues and ReplaceMatching both fetch that element's geometry
 * at fine detail and pass it to a recursive walk. The walk descends from geometry elements and
 * instances, through solids, to faces and then to each face's regions. GetMaterialFromGeometry
 * collects the material of every painted region. CheckAndReplaceMaterialInGeometry repaints each
 * region painted with the source material using the destination material, and both walks ignore
 * unpainted regions.
 */
using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
	public class KBPropertySplitFaceElement<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType>
	  where ConsumedType : Material
	  where ConsumerType : FaceSplitter
	{
		public static KBPropertySplitFaceElement<ConsumedType, ConsumerType> Create()
		{
			return new KBPropertySplitFaceElement<ConsumedType, ConsumerType>();
		}

		/// <summary>
		/// Returns a flat list that may repeat an id when several regions share a material;
		/// geometry of any other kind, such as curves, adds nothing.
		/// </summary>
		private static IEnumerable<ElementId> GetMaterialFromGeometry(Document document, ElementId hostElementId, GeometryObject geometryObject)
		{
			var retVals = new List<ElementId>();

			GeometryElement geomElement = geometryObject as GeometryElement;
			GeometryInstance geomInstance = geometryObject as GeometryInstance;
			Face geomFace = geometryObject as Face;
			Solid geomSolid = geometryObject as Solid;

			if (geomElement != null)
			{
				foreach (GeometryObject childObj in geomElement)
				{
					//Recurse through all the sub-objects to get to end-objects
					var ids = GetMaterialFromGeometry(document, hostElementId, childObj);
					if (ids != null)
					{
						retVals.AddRange(ids);
					}
				}
			}
			else if (geomInstance != null)
			{
				// Instances are followed into their symbol geometry, while the host id passed down
				// stays the split element's id for the paint checks.
				if (geomInstance.SymbolGeometry != null)
				{
					var ids = GetMaterialFromGeometry(document, hostElementId, geomInstance.SymbolGeometry);
					if (ids != null)
					{
						retVals.AddRange(ids);
					}
				}
			}
			else if (geomFace != null)
			{
				//Faces are are composed of several seperate patches.
				var faces = geomFace.GetRegions();
				if (faces != null)
				{
					foreach (Face face in faces)
					{
						// Only painted regions count, so a face's own unpainted material is never
						// reported.
						if (document.IsPainted(hostElementId, face))
						{
							var id = face.MaterialElementId;
							if (id != null)
							{
								retVals.Add(id);
							}
						}
					}
				}
			}
			else if (geomSolid != null && geomSolid.Faces != null)
			{
				// Each solid face goes back through the Face branch, so its regions are checked in
				// the same way.
				foreach (Face face in geomSolid.Faces)
				{
					var ids = GetMaterialFromGeometry(document, hostElementId, face);
					if (ids != null)
					{
						retVals.AddRange(ids);
					}
				}
			}

			return retVals;
		}

		/// <summary>
		/// Returns true when a region is repainted here or when a child call returns true.
		/// </summary>
		private static bool CheckAndReplaceMaterialInGeometry(Document document, Material sourceElement, Material destElement, ElementId hostElementId, GeometryObject geometryObject)
		{
			var retBool = false;

			GeometryElement geomElement = geometryObject as GeometryElement;
			GeometryInstance geomInstance = geometryObject as GeometryInstance;
			Face geomFace = geometryObject as Face;
			Solid geomSolid = geometryObject as Solid;

			if (geomElement != null)
			{
				foreach (GeometryObject childObj in geomElement)
				{
					//Recurse through all the sub-objects to get to end-objects
					if (CheckAndReplaceMaterialInGeometry(document, sourceElement, destElement, hostElementId, childObj))
					{
						retBool = true;
					}
				}
			}
			else if (geomInstance != null)
			{
				if (geomInstance.SymbolGeometry != null)
				{
					if (CheckAndReplaceMaterialInGeometry(document, sourceElement, destElement, hostElementId, geomInstance.SymbolGeometry))
					{
						retBool = true;
					}
				}
			}
			else if (geomFace != null)
			{
				//Faces are are composed of several seperate patches.
				var faces = geomFace.GetRegions();
				if (faces != null)
				{
					foreach (Face face in faces)
					{
						if (document.IsPainted(hostElementId, face))
						{
							// Each region whose painted material is the source is repainted, and
							// the loop continues, so every such region in the face is changed in
							// one call.
							if (face.MaterialElementId != null && face.MaterialElementId == sourceElement.Id)
							{
								document.Paint(hostElementId, face, destElement.Id);
								retBool = true;
							}
						}
					}
				}
			}
			else if (geomSolid != null && geomSolid.Faces != null)
			{
				foreach (Face face in geomSolid.Faces)
				{
					if (CheckAndReplaceMaterialInGeometry(document, sourceElement, destElement, hostElementId, face))
					{
						retBool = true;
					}
				}
			}

			return retBool;
		}

		public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
		{
			// A null FaceSplitter yields an empty list instead of a geometry walk.
			if (targetElement != null)
			{
				// GetValues and ReplaceMatching both request fine detail, so the two walks see the
				// same faces.
				var opt = new Options();
				opt.DetailLevel = ViewDetailLevel.Fine;

				var geomElem = document.GetElement(targetElement.SplitElementId).get_Geometry(opt);
				return GetMaterialFromGeometry(document, targetElement.SplitElementId, geomElem);
			}
			return new List<ElementId>();
		}

		public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
		{
			return GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly)
				.Any(x => x == IdToMatch);
		}

		public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
		{
			var retBool = false;

			// Both wrappers must be elements, and their elements are used as Material; otherwise
			// nothing is repainted and the method returns false.
			if (sourceWrapper.IsElement && destWrapper.IsElement)
			{
				var opt = new Options();
				opt.DetailLevel = ViewDetailLevel.Fine;

				var geomElem = document.GetElement(targetElement.SplitElementId).get_Geometry(opt);
				return CheckAndReplaceMaterialInGeometry(document, sourceWrapper.Element as Material, destWrapper.Element as Material, targetElement.SplitElementId, geomElem);
			}
			return retBool;
		}
	}
}
