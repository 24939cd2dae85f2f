/*
 * Generic contract, over a consumer type, for the element-id values a consumer holds in a Revit
 * Document. It covers reading those values, testing one id against them, and replacing a source
 * object with a destination. Reads also take main-document and incoming-only flags.
 */
using Autodesk.Revit.DB;
using Soap.NewDocLoader.DocumentLevel;
using MelreNix.Model;

using Soap.NewDocLoader.Explorer;
using EA = Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Analysis;
using Soap.RevitKnowledgebase;

namespace Soap.LoadIntersepter.RevitKnowledgebase;

public interface IKBPropertyGeneric<ConsumerType>
{
    bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper);
    IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly);
    bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly);
}
