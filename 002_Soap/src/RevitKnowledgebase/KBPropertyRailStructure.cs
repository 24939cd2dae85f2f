/*
 * Reads and rewrites the material id or profile id stored on each non-continuous rail of a railing
 * type's rail structure. The factory fixes which of the two ids an instance handles, and every
 * method looks only at that one. GetValues walks the rails in index order and yields the chosen
 * ids lazily. DoesMatchValues tests membership over that sequence, and ReplaceMatching swaps a
 * source id for a destination id on matching rails.
 */
using Autodesk.Revit.DB.Architecture;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
	class KBPropertyRailStructure<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType>
	  where ConsumerType : RailingType
	{
		/// <summary>
		/// Selects which id of each NonContinuousRailInfo an instance reads and replaces.
		/// </summary>
		public enum KBPropertyRailStructureProperty
		{ MaterialId, ProfileId }

		private KBPropertyRailStructureProperty TargetProperty { get; set; }

		/// <summary>
		/// This is the only place TargetProperty is set, because its setter is private, so the
		/// choice stays fixed for the instance.
		/// </summary>
		public static KBPropertyRailStructure<ConsumedType, ConsumerType> Create(KBPropertyRailStructureProperty targetProperty)
		{
			return new KBPropertyRailStructure<ConsumedType, ConsumerType>()
			{
				TargetProperty = targetProperty
			};
		}

		public bool DoesMatchValues(Autodesk.Revit.DB.Document document, ConsumerType targetElement, Autodesk.Revit.DB.ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
		{
			// Any stops at the first hit, so later rails are not read once a match is found.
			return GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly).Any(x => x == IdToMatch);
		}

		/// <summary>
		/// This is a deferred iterator, so nothing is read until the result is enumerated. Ids are
		/// not deduplicated: two rails sharing a material yield that id twice. A null railing or a
		/// null rail structure gives an empty sequence.
		/// </summary>
		public IEnumerable<Autodesk.Revit.DB.ElementId> GetValues(Autodesk.Revit.DB.Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
		{
			var railStructure = ((RailingType)targetElement)?.RailStructure;
			if (railStructure != null)
			{
				for (int ncRailIndex = 0; ncRailIndex < railStructure.GetNonContinuousRailCount(); ncRailIndex++)
				{
					NonContinuousRailInfo ncRail = railStructure.GetNonContinuousRail(ncRailIndex);

					if (TargetProperty == KBPropertyRailStructureProperty.MaterialId)
					{
						Autodesk.Revit.DB.ElementId derivedId = ncRail?.MaterialId;

						// Null and InvalidElementId entries are skipped, so callers never receive
						// an unset id.
						if (derivedId != null && derivedId != Autodesk.Revit.DB.ElementId.InvalidElementId)
						{
							yield return derivedId;
						}
					}

					if (TargetProperty == KBPropertyRailStructureProperty.ProfileId)
					{
						Autodesk.Revit.DB.ElementId derivedId = ncRail?.ProfileId;

						if (derivedId != null && derivedId != Autodesk.Revit.DB.ElementId.InvalidElementId)
						{
							yield return derivedId;
						}
					}
				}
			}
		}

		public bool ReplaceMatching(Autodesk.Revit.DB.Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
		{

			var retBool = false;

			var railStructure = ((RailingType)targetElement)?.RailStructure;
			if (railStructure != null)
			{
				for (int ncRailIndex = 0; ncRailIndex < railStructure.GetNonContinuousRailCount(); ncRailIndex++)
				{
					// When either wrapper is not an element, every pass skips this block and the
					// method returns false.
					if (sourceWrapper.IsElement && destWrapper.IsElement)
					{
						NonContinuousRailInfo ncRail = railStructure.GetNonContinuousRail(ncRailIndex);

						if (TargetProperty == KBPropertyRailStructureProperty.MaterialId)
						{
							var derivedId = ncRail?.MaterialId;
							// Every rail whose id equals the source's DerivedId is reassigned, not
							// just the first one, and retBool records that at least one was.
							var match = derivedId != null && (derivedId == sourceWrapper.DerivedId);
							if (match)
							{
								ncRail.MaterialId = destWrapper.DerivedId;
								retBool = true;
							}
						}
						if (TargetProperty == KBPropertyRailStructureProperty.ProfileId)
						{
							var derivedId = ncRail?.ProfileId;
							var match = derivedId != null && (derivedId == sourceWrapper.DerivedId);
							if (match)
							{
								ncRail.ProfileId = destWrapper.DerivedId;
								retBool = true;
							}
						}
					}
				}
			}
			return retBool;
		}
	}
}
