/*
 * Exposes the line styles of a filled region's boundary curves as category ids, so a caller can
 * list them, test one id against them, or swap one style for another. GetValues collects the curve
 * elements that depend on the region and maps each curve's line style to the id of that style's
 * graphics-style category. DoesMatchValues searches that list. ReplaceMatching walks the same
 * curves and restyles each one whose style category id equals the source wrapper's derived id,
 * using a projection graphics style resolved from the destination wrapper. The member chosen at
 * creation decides whether any of this runs.
 */
using System.Collections.Generic;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using Soap.Extensions;
using Soap.Utils;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    public class KBFilledRegionBoundaryCurveElementsProperty<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType>
    where ConsumedType : class
    where ConsumerType : Autodesk.Revit.DB.FilledRegion
    {
        /// <summary>
        /// Selects which aspect of the boundary curves an instance works on; the methods below
        /// handle only LineStyle.
        /// </summary>
        public enum KBFilledRegionBoundaryCurveElementsPropertyMember
        {
            LineStyle
        }

        private KBFilledRegionBoundaryCurveElementsPropertyMember TargetMember { get; set; }

        public KBFilledRegionBoundaryCurveElementsProperty()
        {

        }

        /// <summary>
        /// Factory that sets the target member. An instance made with the public constructor keeps
        /// the enum default, which is LineStyle because it is the first member.
        /// </summary>
        public static KBFilledRegionBoundaryCurveElementsProperty<ConsumedType, ConsumerType> Create(KBFilledRegionBoundaryCurveElementsPropertyMember targetMember)
        {
            return new KBFilledRegionBoundaryCurveElementsProperty<ConsumedType, ConsumerType> {
                TargetMember = targetMember,
            };
        }

        public IEnumerable<Autodesk.Revit.DB.ElementId> GetValues(Autodesk.Revit.DB.Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if (TargetMember == KBFilledRegionBoundaryCurveElementsPropertyMember.LineStyle)
            {
                // The ids are the category behind each curve's style, not the style element
                // itself. Curves whose line style is not a GraphicsStyle, or has no category, are
                // dropped. Two curves that share a style yield the same id twice. The query is
                // lazy, so it runs again each time the sequence is enumerated.
                return targetElement
                    .GetDependentElements(new Autodesk.Revit.DB.ElementClassFilter(typeof(Autodesk.Revit.DB.CurveElement)))
                    .Select(x => document.GetElement(x) as Autodesk.Revit.DB.CurveElement)
                    .Where(x => x != null)
                    .Select(x => (x.LineStyle as Autodesk.Revit.DB.GraphicsStyle)?.GraphicsStyleCategory?.Id)
                    .Where(x => x != null);
            }

            return new List<Autodesk.Revit.DB.ElementId>();
        }

        public bool DoesMatchValues(Autodesk.Revit.DB.Document document, ConsumerType targetElement, Autodesk.Revit.DB.ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if (TargetMember == KBFilledRegionBoundaryCurveElementsPropertyMember.LineStyle)
            {
                return GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly)
                    .Any(x => x == IdToMatch);
            }
            return false;
        }

        public bool ReplaceMatching(Autodesk.Revit.DB.Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            var rv = false;

            // GetValues reports category ids, so the source id is compared against style category
            // ids rather than style element ids.
            var srcElementId = sourceWrapper.DerivedId;
            var destElementId = destWrapper.DerivedId;
            if (TargetMember == KBFilledRegionBoundaryCurveElementsPropertyMember.LineStyle)
            {
                if (targetElement != null)
                {
                    var curves = targetElement
                    .GetDependentElements(new Autodesk.Revit.DB.ElementClassFilter(typeof(Autodesk.Revit.DB.CurveElement)))
                    .Select(x => document.GetElement(x) as Autodesk.Revit.DB.CurveElement)
                    .Where(x => x != null);
                    foreach (var curve in curves)
                    {
                        var shouldMatchTo = (curve.LineStyle as Autodesk.Revit.DB.GraphicsStyle)?.GraphicsStyleCategory?.Id;
                        if (shouldMatchTo == srcElementId)
                        {
                            Autodesk.Revit.DB.GraphicsStyle? destDerived = null;
                            // The destination style is tried in this order: a category wrapper
                            // gives its projection style; a wrapper holding a GraphicsStyle is
                            // used as is; any other element wrapper has its derived id looked up
                            // as a category, with -1 passed when that id is null.
                            if (destWrapper.IsCategory == true)
                            {
                                destDerived = destWrapper.Category.GetGraphicsStyle(Autodesk.Revit.DB.GraphicsStyleType.Projection);
                            }
                            else if (destWrapper.Element is Autodesk.Revit.DB.GraphicsStyle destLS)
                            {
                                destDerived = destWrapper.Element as Autodesk.Revit.DB.GraphicsStyle;
                            }
                            else if (destWrapper.IsElement == true)
                            {
                                var destCat = RevitUtils.GetCategoryOrNull(document, destWrapper.DerivedId?.GetIdValue() ?? -1L);
                                if (destCat != null)
                                {
                                    destDerived = destCat.GetGraphicsStyle(Autodesk.Revit.DB.GraphicsStyleType.Projection);
                                }
                            }
                            // If no style can be resolved, the curve is left as it was. rv becomes
                            // true once any curve is restyled.
                            if (destDerived != null)
                            {
                                curve.LineStyle = destDerived;
                                rv = true;
                            }
                        }
                    }
                }
            }

            return rv;
        }
    }
}
