/*
 * Treats the fill pattern ids used by a color fill scheme's entries as a knowledgebase property.
 * GetValues reads each entry's FillPatternId, and DoesMatchValues tests those ids against a single
 * id. ReplaceMatching repoints matching entries to a new pattern and writes the whole entry list
 * back to the scheme.
 */
using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// A Knowledgebase Property which gets/Sets Color Schemes
    /// </summary>
    /// <typeparam name="ConsumedType">Datatype of the value being Set.</typeparam>
    /// <typeparam name="ConsumerType">Revit Element Datatype, used for type conversions. Setting/Getting a value are not valid operations if the passed value cannot be converted to this type.</typeparam>
    public class KBColorSchemeGeneric<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType> where ConsumerType : ColorFillScheme
    {

        public static KBColorSchemeGeneric<ConsumedType, ConsumerType> Create()
        {
            return new KBColorSchemeGeneric<ConsumedType, ConsumerType>();
        }

        /// <summary>
        /// Yields one id per entry and skips null or invalid ones. As a result, an entry with no
        /// pattern adds nothing, and a pattern used by two entries is yielded twice.
        /// </summary>
        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            var fpFillSchemeEntries = (targetElement as ColorFillScheme)?.GetEntries();
            if(fpFillSchemeEntries != default(IList<ColorFillSchemeEntry>) && fpFillSchemeEntries.Any()){
                foreach (var entry in fpFillSchemeEntries)
                {
                    var Id = entry?.FillPatternId;

                    if (Id != null && Id != ElementId.InvalidElementId)
                        yield return Id;
                }

            }
        }
        /// <summary>
        /// True when the pattern of any entry equals IdToMatch. It enumerates GetValues, so it
        /// skips the same null and invalid ids.
        /// </summary>
        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            var colorFillSchemeIds = GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly);
            if (colorFillSchemeIds == default(IEnumerable<ElementId>))
                return false;

            return colorFillSchemeIds.Any(x => x == IdToMatch);
        }

        /// <summary>
        /// Handles only replacement of one element by another. Category pairs and mixed pairs leave
        /// the scheme untouched and return false.
        /// </summary>
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            var replacedAValue = false;
            if (sourceWrapper.IsElement && destWrapper.IsElement)
            {
                //both are elements

                var fpFillSchemeEntries = (targetElement as ColorFillScheme)?.GetEntries();
                if (fpFillSchemeEntries != default(IList<ColorFillSchemeEntry>) && fpFillSchemeEntries.Any())
                {
                    foreach (var entry in fpFillSchemeEntries)
                    {
                        var Id = entry?.FillPatternId;

                        if (Id != null && Id != ElementId.InvalidElementId && sourceWrapper.DerivedId == Id)
                        {
                            // Every entry that uses the source pattern is switched, not only the
                            // first one.
                            entry.FillPatternId = destWrapper.DerivedId;
                            replacedAValue = true;
                        }
                            
                    }

                    if(replacedAValue)
                    {
                        // The modified entries are written back with a single SetEntries call,
                        // made only when at least one entry changed.
                        targetElement.SetEntries(fpFillSchemeEntries);
                    }

                }
            }

            return replacedAValue;
        }

    }
}
