/*
 * Links a parameter definition to its own id and moves category bindings from one shared parameter
 * to another. GetValues yields the definition's id, and DoesMatchValues compares against it.
 * ReplaceMatching reads the source parameter's binding from the document's binding map and copies
 * its categories to the destination parameter. It either merges them into the destination's
 * existing binding or creates a new binding of the same instance or type kind.
 */
using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using Soap.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    public class KBParamDefinitionProperty<ConsumedType, ConsumerType>
    : IKBPropertyGeneric<ConsumerType>
    where ConsumedType : SharedParameterElement
    where ConsumerType : InternalDefinition
    {
        public KBParamDefinitionProperty()
        {

        }

        public static KBParamDefinitionProperty<ConsumedType, ConsumerType> Create()
        {
            return new KBParamDefinitionProperty<ConsumedType, ConsumerType>();
        }



        public IEnumerable<Autodesk.Revit.DB.ElementId> GetValues(Autodesk.Revit.DB.Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase? documentEntityManager, bool incomingOnly)
        {
            // Yields exactly one item, which is null when the target is null.
            yield return targetElement?.Id; 
        }

        public bool DoesMatchValues(Autodesk.Revit.DB.Document document, ConsumerType targetElement, Autodesk.Revit.DB.ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase? documentEntityManager, bool incomingOnly)
        {
            return targetElement?.Id == IdToMatch;
        }

        public bool ReplaceMatching(Autodesk.Revit.DB.Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            var rv = false;

            // The target only has to be non-null. The work is done on the document's
            // ParameterBindings, keyed by the definitions of the two wrapped shared parameter
            // elements, and both must still be valid objects.
            if (targetElement != null
                )
            {
                var sourceSP = sourceWrapper.Element as SharedParameterElement;
                var destSP = destWrapper.Element as SharedParameterElement;

                if (sourceSP?.IsValidObject == true && destSP?.IsValidObject == true)
                {
                    var elementBinding1 = document.ParameterBindings[sourceSP.GetDefinition()] as ElementBinding;
                    // A source parameter with no element binding leaves nothing to copy, so the
                    // method returns false.
                    if (elementBinding1 != null)
                    {
                        var isInstance = elementBinding1 is InstanceBinding;
                        var elementBinding2 = document.ParameterBindings[destSP.GetDefinition()] as ElementBinding;
                        var destCats = new List<Autodesk.Revit.DB.Category>();
                        var srcCats = new List<Autodesk.Revit.DB.Category>();
                        // In the merge case, categories already on the destination are skipped by
                        // id, so none is inserted twice. For example, a source bound to Walls and
                        // Doors and a destination bound to Doors ends with Doors and Walls, and
                        // ReInsert writes the merged binding back.
                        if (elementBinding2 != null)
                        {
                            foreach (Category category in elementBinding2.Categories)
                            {
                                destCats.Add(category);
                            }
                            foreach (Category category in elementBinding1.Categories)
                            {
                                if (!destCats.Any(x => x.Id == category.Id))
                                {
                                    elementBinding2.Categories.Insert(category);
                                }
                            }

                            rv = document.ParameterBindings.ReInsert(destSP.GetDefinition(), elementBinding2);
                        }
                        else
                        {
                            // The new binding takes the source's binding kind and its category
                            // set, and Insert places it in the source definition's parameter
                            // group.
                            if (isInstance)
                            {
                                elementBinding2 = new InstanceBinding(elementBinding1.Categories);
                            }
                            else
                            {
                                elementBinding2 = new TypeBinding(elementBinding1.Categories);
                            }

                            rv = document.ParameterBindings.Insert(destSP.GetDefinition(), elementBinding2, sourceSP.GetDefinition().GetGroupTypeId());
                        }
                    }
                }

            }

            // The result is true only when a binding was written.
            return rv;
        }
    }
}
