/*
 * Exposes and replaces an element id held as a family type's value for a family parameter in a
 * family document. GetValues reads the single value stored in the tuple's FamilyType for the
 * tuple's own FamilyParameter. ReplaceMatching instead scans every writable parameter of the
 * document's FamilyManager for that same type. TargetProperty limits the scan to family-type or
 * material parameters, and each one whose value equals the source id is set to the destination id.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Soap.NewDocLoader.DocumentLevel;
using Soap.Utils;

namespace Soap.RevitKnowledgebase
{
    public class KBPropertyDefaultValuesInFamilyManager<ConsumedType, ConsumerType>
         : Soap.LoadIntersepter.RevitKnowledgebase.IKBPropertyGeneric<ConsumerType>
         where ConsumerType : FamilyTypeParamUsageTuple
    {
        public enum KBPropertyDefaultValuesInFamilyManagerProperty
        {
            ElementType,
            Material
        }
        /// <summary>
        /// ElementType limits replacement to parameters whose data type is a family type, and
        /// Material limits it to material parameters; GetValues does not consult it.
        /// </summary>
        public KBPropertyDefaultValuesInFamilyManagerProperty TargetProperty { get; set; } = KBPropertyDefaultValuesInFamilyManagerProperty.ElementType;

        public static KBPropertyDefaultValuesInFamilyManager<ConsumedType, ConsumerType> Create(KBPropertyDefaultValuesInFamilyManagerProperty targetProperty)
        {
            return new KBPropertyDefaultValuesInFamilyManager<ConsumedType, ConsumerType>()
            {
                TargetProperty = targetProperty
            };
        }
        

        /// <summary>
        /// Yields at most one id; an unset or invalid value yields nothing.
        /// </summary>
        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            var val = targetElement.FamilyType.AsElementId(targetElement.FamilyParameter);
            if (val != null && val != ElementId.InvalidElementId)
                yield return val;
        }

        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            return GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly).Any(x => x == IdToMatch);
        }

        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            var atLeastOneUpdated = false;

            if (sourceWrapper.IsElement && destWrapper.IsElement)
            {
                var familyManager = document?.FamilyManager;
                var prms = familyManager?.Parameters;
                if (familyManager != null && prms != null)
                {
                    var iter = prms.ForwardIterator();
                    while (iter.MoveNext())
                    {
                        var fp = iter.Current as FamilyParameter;
                        if (fp != null && !fp.IsReadOnly)
                        {
                            // Together with the next test, this admits a parameter only when its
                            // data type fits TargetProperty: family-type parameters for
                            // ElementType, material parameters for Material.
                            if (TargetProperty != KBPropertyDefaultValuesInFamilyManagerProperty.ElementType
                                || (TargetProperty == KBPropertyDefaultValuesInFamilyManagerProperty.ElementType && ForgeTypeUtils.IsFamilyType(fp.Definition?.GetDataType())))
                            {
                                if (TargetProperty != KBPropertyDefaultValuesInFamilyManagerProperty.Material
                                    || (TargetProperty == KBPropertyDefaultValuesInFamilyManagerProperty.Material && ForgeTypeUtils.IsMaterialType(fp.Definition?.GetDataType())))
                                {
                                    var type = targetElement.FamilyType;
                                    var val = type.AsElementId(fp);
                                    if (val != null && val == sourceWrapper.DerivedId)
                                    {
                                        // FamilyManager.Set writes to the current type, so the
                                        // tuple's type is made current before each write; it stays
                                        // current after the method returns.
                                        familyManager.CurrentType = type;
                                        familyManager.Set(fp, destWrapper.DerivedId);
                                        atLeastOneUpdated = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // True when at least one parameter value was rewritten. False when the wrappers are
            // not both elements, the document has no FamilyManager or parameters, or nothing
            // matched.
            return atLeastOneUpdated;
        }
        

    }
}
