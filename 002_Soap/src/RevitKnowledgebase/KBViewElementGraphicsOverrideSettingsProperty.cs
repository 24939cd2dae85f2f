/*
 * Exposes one pattern or category id held by a graphics-override tuple, with the choice of id
 * fixed by an enum value at creation. Create sets that member. GetValues yields the chosen id,
 * DoesMatchValues compares it with a given id, and ReplaceMatching passes a source and destination
 * id to the tuple's matching replace method. None of the three methods reads the document,
 * main-document flag, entity manager or incoming-only arguments. CategoryId is served only when
 * the tuple is a CategoryVisibilityGraphicsOverrideTuple, and ReplaceMatching has no branch for
 * it.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Soap.RevitKnowledgebase;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.RevitKnowledgebase.Tuples;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// Wrapper for the pattern and category references held by a view's graphics overrides.
    /// </summary>
    public class KBViewElementGraphicsOverrideSettingsProperty<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType> 
        where ConsumedType : class
        where ConsumerType : VisibilityGraphicsOverrideTuple
    {
        /// <summary>
        /// Each value picks which id the property reads, compares or replaces. The explicit numbers
        /// 0 to 6 fix the underlying values.
        /// </summary>
        public enum KBViewElementGraphicsOverrideSettingsMember
        {
            ProjectionLinePatternId = 0,
            CutLinePatternId = 1,
            SurfaceBackgroundFillPatternId = 2,
            SurfaceForegroundFillPatternId = 3,
            CutBackgroundFillPatternId = 4,
            CutForegroundFillPatternId = 5,
            CategoryId = 6,
        }

        /// <summary>
        /// Only Create assigns this, and the private setter keeps outside code from changing it, so
        /// every call on one instance works on the same id.
        /// </summary>
        private KBViewElementGraphicsOverrideSettingsMember TargetMember { get; set; }

        /// <summary>
        /// Create a property that will wrap the set of members of ViewElementGraphicsOverrideSettings
        /// </summary>
        public static KBViewElementGraphicsOverrideSettingsProperty<ConsumedType, ConsumerType> Create(KBViewElementGraphicsOverrideSettingsMember targetMember) 
        {
            // The parameterless constructor runs first, then the initializer stores the chosen
            // member.
            return new KBViewElementGraphicsOverrideSettingsProperty<ConsumedType, ConsumerType>() { TargetMember = targetMember };
        }        
        /// <summary>
        /// This is an iterator, so nothing runs until the sequence is enumerated. It yields at most
        /// one id. A null tuple yields a single null entry through the null-conditional call.
        /// CategoryId on a tuple that is not a CategoryVisibilityGraphicsOverrideTuple yields an
        /// empty sequence.
        /// </summary>
        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.ProjectionLinePatternId)                
                yield return targetElement?.GetProjectionLinePatternId();
            else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.CutLinePatternId)
                yield return targetElement?.GetCutLinePatternId();
            else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.SurfaceBackgroundFillPatternId)
                yield return targetElement?.GetSurfaceBackgroundFillPatternId();
            else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.SurfaceForegroundFillPatternId)
                yield return targetElement?.GetSurfaceForegroundFillPatternId();
            else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.CutBackgroundFillPatternId)
                yield return targetElement?.GetCutBackgroundFillPatternId();
            else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.CutForegroundFillPatternId)
                yield return targetElement?.GetCutForegroundFillPatternId();
            else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.CategoryId && targetElement is CategoryVisibilityGraphicsOverrideTuple)
                yield return targetElement?.GetElementOrCategoryId();
        }

        /// <summary>
        /// Reads the same id that GetValues would yield and compares it with IdToMatch using
        /// ElementId equality. A null tuple makes the left side null before the comparison.
        /// </summary>
        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.ProjectionLinePatternId)
                return targetElement?.GetProjectionLinePatternId() == IdToMatch;
            else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.CutLinePatternId)
                return targetElement?.GetCutLinePatternId() == IdToMatch;
            else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.SurfaceBackgroundFillPatternId)
                return targetElement?.GetSurfaceBackgroundFillPatternId() == IdToMatch;
            else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.SurfaceForegroundFillPatternId)
                return targetElement?.GetSurfaceForegroundFillPatternId() == IdToMatch;
            else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.CutBackgroundFillPatternId)
                return targetElement?.GetCutBackgroundFillPatternId() == IdToMatch;
            else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.CutForegroundFillPatternId)
                return targetElement?.GetCutForegroundFillPatternId() == IdToMatch;
            else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.CategoryId && targetElement is CategoryVisibilityGraphicsOverrideTuple)
                return targetElement?.GetElementOrCategoryId() == IdToMatch;

            // Reached for CategoryId on a tuple that is not a category tuple, and for any value
            // outside the enum. For example, CategoryId on a plain VisibilityGraphicsOverrideTuple
            // returns false whatever IdToMatch is.
            return false;
        }

        /// <summary>
        /// Returns false unless the guard passes and a pattern member is selected. The actual swap,
        /// and the decision whether anything matched, is left to the tuple's ReplaceMatching
        /// methods.
        /// </summary>
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            bool result = false;
            // The source must wrap an element. The destination may be an element or carry
            // InvalidElementId, so an invalid id can be handed on as the replacement. For example,
            // a non-element source skips every branch and the method returns false.
            if (sourceWrapper.IsElement && (destWrapper.IsElement || destWrapper.DerivedId == ElementId.InvalidElementId))
            {                    
                if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.ProjectionLinePatternId)
                    result = targetElement.ReplaceMatchingProjectionLinePattern(sourceWrapper.DerivedId, destWrapper.DerivedId);
                else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.CutLinePatternId)
                    result = targetElement.ReplaceMatchingCutLinePattern(sourceWrapper.DerivedId, destWrapper.DerivedId);
                else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.SurfaceBackgroundFillPatternId)
                    result = targetElement.ReplaceMatchingSurfaceBackgroundFillPatternId(sourceWrapper.DerivedId, destWrapper.DerivedId);
                else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.SurfaceForegroundFillPatternId)
                    result = targetElement.ReplaceMatchingSurfaceForegroundFillPatternId(sourceWrapper.DerivedId, destWrapper.DerivedId);
                else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.CutBackgroundFillPatternId)
                    result = targetElement.ReplaceMatchingCutBackgroundFillPatternId(sourceWrapper.DerivedId, destWrapper.DerivedId);
                else if (TargetMember == KBViewElementGraphicsOverrideSettingsMember.CutForegroundFillPatternId)
                    result = targetElement.ReplaceMatchingCutForegroundFillPatternId(sourceWrapper.DerivedId, destWrapper.DerivedId);
            }

            // For the six pattern members this is whatever the tuple's replace call reported. It
            // stays false for CategoryId, or when the guard fails.
            return result;
        }
}

    
}
