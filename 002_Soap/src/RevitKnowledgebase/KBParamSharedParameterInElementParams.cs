/*
 * Reports the shared parameters present on an element and carries a value or global-parameter
 * association from one shared parameter to another on that element. GetValues yields the ids of
 * the element's shared parameters, and DoesMatchValues searches that list. ReplaceMatching finds
 * the source and destination parameters on the target by comparing GUID text with the GUIDs of the
 * wrapped SharedParameterElements. It then copies the source's global association, or its value,
 * into the destination.
 */
using Autodesk.Revit.DB.Structure;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    public class KBParamSharedParameterInElementParams<ConsumedType, ConsumerType>
    : IKBPropertyGeneric<ConsumerType>
    where ConsumedType : Autodesk.Revit.DB.SharedParameterElement
    where ConsumerType : Autodesk.Revit.DB.Element
    {
        public KBParamSharedParameterInElementParams()
        {


        }

        public static KBParamSharedParameterInElementParams<ConsumedType, ConsumerType> Create()
        {
            return new KBParamSharedParameterInElementParams<ConsumedType, ConsumerType>();
        }

        public IEnumerable<Autodesk.Revit.DB.ElementId> GetValues(Autodesk.Revit.DB.Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase? documentEntityManager, bool incomingOnly)
        {
            if (targetElement != null)
            {
                // A null target yields an empty sequence rather than failing.
                foreach (var p in targetElement.GetOrderedParameters()
                    .Where(x => x.IsShared == true))
                {
                    yield return p.Id;
                }
            }
        }

        public bool DoesMatchValues(Autodesk.Revit.DB.Document document, ConsumerType targetElement, Autodesk.Revit.DB.ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase? documentEntityManager, bool incomingOnly)
        {
            var values = GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly);
            if (values == null)
            {
                return false;
            }
            return values.Any(x => x == IdToMatch);
        }

        public bool ReplaceMatching(Autodesk.Revit.DB.Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            var rv = false;

            var sourceSP = sourceWrapper.Element as Autodesk.Revit.DB.SharedParameterElement;
            var destSP = destWrapper.Element as Autodesk.Revit.DB.SharedParameterElement;

            // Matching is by GUID string, so the parameter is found through its shared identity
            // rather than its element id. FirstOrDefault takes the first match in parameter order.
            var sourceParam = targetElement.GetOrderedParameters()
                    .FirstOrDefault(x => x.IsShared == true && string.Equals(x.GUID.ToString(), sourceSP.GuidValue.ToString()));

            Autodesk.Revit.DB.Parameter? destParam = null;
            if (destSP != null)
            {
                destParam = targetElement.GetOrderedParameters()
                    .FirstOrDefault(x => x.IsShared == true && string.Equals(x.GUID.ToString(), destSP.GuidValue.ToString()));
            }

            // Both parameters must exist on the target. Otherwise nothing changes and the result
            // stays false.
            if (destParam != null && sourceParam != null)
            {
                if (sourceParam.CanBeAssociatedWithGlobalParameters())
                {
                    Autodesk.Revit.DB.ElementId? associatedItem = null;
                    associatedItem = sourceParam.GetAssociatedGlobalParameter();
                    // In this branch the destination is dissociated first. It therefore loses any
                    // earlier global link, even when the source has none and a plain value is
                    // copied instead.
                    destParam.DissociateFromGlobalParameter();
                    // When the source has a global parameter, the destination is linked to that
                    // same one. Otherwise its value is copied, but only if the destination is
                    // writable.
                    if (Autodesk.Revit.DB.ElementId.InvalidElementId != associatedItem)
                    {
                        destParam.AssociateWithGlobalParameter(associatedItem);
                        rv = true;
                    }
                    else if (!destParam.IsReadOnly)
                    {
                        SharedParameterManager.Utilities.SetValue(sourceParam, destParam);
                        rv = true;
                    }
                }
                else if (!destParam.IsReadOnly)
                {
                    // Parameters that cannot take global parameters get a direct value copy, as
                    // long as the destination is not read-only.
                    SharedParameterManager.Utilities.SetValue(sourceParam, destParam);
                    rv = true;
                }
            }


            // The result is true when a value or association was changed.
            return rv;
        }
    }
}
