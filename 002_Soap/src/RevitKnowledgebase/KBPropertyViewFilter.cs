/*
 * Exposes the view filters applied to a Revit view as references, and moves a view's settings from
 * one filter to another. GetValues returns the view's filter ids only outside family documents,
 * and only for views that RevitUtils.QueryViewForGraphicsOverrides accepts. DoesMatchValues
 * searches that same result. ReplaceMatching copies visibility and overrides from the source
 * filter to the destination, then removes the source, subject to a view-template check.
 */
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Soap.RevitKnowledgebase
{
    public class KBPropertyViewFilter<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType> where ConsumerType : View
    {
        public static KBPropertyViewFilter<ConsumedType, ConsumerType> Create()
        {
            var retval = new KBPropertyViewFilter<ConsumedType, ConsumerType>();

            return retval;
        }

        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument,
            DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            // A null targetElement reaches the null check below and produces an empty list.
            var viewResult = (View)targetElement;

            //Skip Families - as they might have view as a ref

            if (!document.IsFamilyDocument && viewResult != null && RevitUtils.QueryViewForGraphicsOverrides(viewResult))
            {
                return viewResult.GetFilters();
            }

            // An empty list, not null, so callers such as DoesMatchValues can enumerate the result
            // safely.
            return new List<ElementId>();
        }

        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument,
            DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            return GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly).Any(x=> x == IdToMatch);
        }

        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            //Fixup ref to source need to be replaced with dest
            var retval = false;
            
            if (sourceWrapper.IsElement && destWrapper.IsElement)
            {

                var viewResult = (View)targetElement;

                // Nothing changes unless the view supports graphics overrides and already applies
                // the source filter.
                if (viewResult != null && RevitUtils.QueryViewForGraphicsOverrides(viewResult)
                 && viewResult.GetFilters().Contains(sourceWrapper.DerivedId))
                {
                    var viewStateMatched = false;

                    //Check Control VIew Template Status
                    if (viewResult.ViewTemplateId != null && viewResult.ViewTemplateId != ElementId.InvalidElementId)
                    {
                        var viewTemplate = document.GetElement(viewResult.ViewTemplateId) as View;
                        if (viewTemplate != null)
                        {
                            // With a template assigned, the swap goes ahead only if the template's
                            // non-controlled parameter ids include one whose id value is -1006964.
                            // If the template element cannot be loaded as a View, the swap is
                            // skipped.
                            viewStateMatched = viewTemplate.GetNonControlledTemplateParameterIds().Where(x => x.GetIdValue() == -1006964).FirstOrDefault() != null;
                        }

                      
                    }
                    else
                    {
                        // A view without a template controls its own filters, so the swap always
                        // proceeds.
                        viewStateMatched = true;
                    }


                    if (viewStateMatched)
                    {
                        retval = true;

                        // Visibility and overrides are read before RemoveFilter. This order keeps
                        // the source filter's settings available while they are copied to the
                        // destination filter.
                        var isVisible = viewResult.GetFilterVisibility(sourceWrapper.DerivedId);
                        var ovr = viewResult.GetFilterOverrides(sourceWrapper.DerivedId);


                        viewResult.SetFilterOverrides(destWrapper.DerivedId, ovr);
                        viewResult.SetFilterVisibility(destWrapper.DerivedId, isVisible);

                        viewResult.RemoveFilter(sourceWrapper.DerivedId);

                    }
                }
            }

            return retval;

        }
    }
}
