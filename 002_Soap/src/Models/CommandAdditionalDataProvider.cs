/*
 * Builds per-command callbacks that add details to a logging request once a Revit postable command
 * has run. Create picks a provider by the command's code string and returns null for any code not
 * listed. Each provider carries two delegates. The Document delegate returns false in every case
 * here. The DocumentChanged delegate reads the added or modified element ids from the event,
 * appends ElementInfo entries or sets fields on the request, and reports whether it added entries.
 * Only the CreateGroup callback writes to the shadow request. IsCopyElementOfType filters added
 * elements for the Array, Copy and CopyToClipboard commands.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Soap.Extensions;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Models
{
    /// <summary>
    /// Holds the command settings and the two callbacks for one command code. The constructor is
    /// private, so instances come only from Create and always have both delegates set.
    /// </summary>
    public class CommandAdditionalDataProvider
    {
        /// <summary>
        /// The settings passed to Create, stored unchanged so a caller can tell which command the
        /// callbacks belong to.
        /// </summary>
        public PostableCommandSettings RelatedPostableCommand { get; set; }

        private CommandAdditionalDataProvider() { }
        
        /// <summary>
        /// Takes a document and a request and returns whether it changed the request. Every
        /// provider built below assigns a body that ignores both arguments and returns false.
        /// </summary>
        public Func<Document, RequestOptionsLogUserEventWithAdditionalInfo, bool> PopulateAdditionalDataOnCompletion_Document { get; set; }

        /// <summary>
        /// Arguments are the change event, the request to fill and an optional shadow request. The
        /// return value is true when the callback appended ElementInfo entries. Some cases also
        /// write fields without returning true.
        /// </summary>
        public Func<DocumentChangedEventArgs, RequestOptionsLogUserEventWithAdditionalInfo, RequestOptionsLogUserEventWithAdditionalInfo, bool> PopulateAdditionalDataOnCompletion_DocumentChanged { get; set; }

        /// <summary>
        /// Returns the provider for the command's code, or null when the code matches no case in
        /// the switch.
        /// </summary>
        public static CommandAdditionalDataProvider Create(PostableCommandSettings postableCommand)
        {
            CommandAdditionalDataProvider provider = Create_specificCase(postableCommand);
            if (provider != null) { return provider; }
            return null;
        }

        /// <summary>
        /// Matches CommandCode against exact, case-sensitive string literals. Array, Copy and
        /// CopyToClipboard share one body, as do LinkCAD and ImportCAD. Any other code leaves
        /// provider null.
        /// </summary>
        private static CommandAdditionalDataProvider Create_specificCase(PostableCommandSettings postableCommand)
        {
            CommandAdditionalDataProvider provider = null;
            switch (postableCommand.CommandCode)
            {
                case "ModelInPlace":
                    provider = new CommandAdditionalDataProvider();
                    provider.RelatedPostableCommand = postableCommand;
                    provider.PopulateAdditionalDataOnCompletion_Document = (document, reqOption) =>
                    {
                        return false;
                    };
                    provider.PopulateAdditionalDataOnCompletion_DocumentChanged = (docChangedEventArgs, reqOption, shadowReqOption) =>
                    {
                        // Only the first added element that is a FamilySymbol is recorded. Ids
                        // that resolve to other element types become null through the `as` cast
                        // and are filtered out by WhereNN before FirstOrDefault.
                        var document = docChangedEventArgs.GetDocument();
                        var family = docChangedEventArgs.GetAddedElementIds()
                                            .Select(x => document.GetElement(x) as FamilySymbol)
                                            .WhereNN()
                                            .ToList()
                                            .FirstOrDefault();
                        if (family != null)
                        {
                            // The list is created only when missing, so entries from earlier
                            // events on the same request are kept and new ones are appended after
                            // them.
                            if (reqOption.AddedElementInfoList == null)
                            {
                                reqOption.AddedElementInfoList = new List<ElementInfo>();
                            }
                            var curveElementInfo = ElementInfo.Create(family, null, true);
                            reqOption.AddedElementInfoList.Add(curveElementInfo);
                            // Returns true only when a FamilySymbol was found and appended;
                            // otherwise the request is left untouched.
                            return true;
                        }
                        return false;
                    };
                    break;

                case "CreateGroup":
                    provider = new CommandAdditionalDataProvider();
                    provider.RelatedPostableCommand = postableCommand;
                    provider.PopulateAdditionalDataOnCompletion_Document = (document, reqOption) =>
                    {
                        return false;
                    };
                    provider.PopulateAdditionalDataOnCompletion_DocumentChanged = (docChangedEventArgs, reqOption, shadowReqOption) =>
                    {
                        // Splits the added elements in two: everything except GroupType goes into
                        // the added-element list, and the first GroupType supplies the group type
                        // name.
                        bool anyChange = false;
                        var document = docChangedEventArgs.GetDocument();
                        var addedElements = docChangedEventArgs.GetAddedElementIds()
                                            .Select(x => document.GetElement(x))
                                            .WhereNN()
                                            .ToList();

                        // group
                        var added1 = addedElements
                                    .Where(x => !(x is GroupType))
                                    .ToList();
                        // For example, if the added set is {a Group instance, its GroupType},
                        // added1 holds only the Group, which gets an ElementInfo entry, and the
                        // GroupType's name goes to reqOption.GroupType.
                        if (added1 != null && added1.Any())
                        {
                            if (reqOption.AddedElementInfoList == null)
                            {
                                reqOption.AddedElementInfoList = new List<ElementInfo>();
                            }
                            foreach (var added in added1)
                            {
                                var curveElementInfo = ElementInfo.Create(added, null, true);
                                reqOption.AddedElementInfoList.Add(curveElementInfo);
                            }
                            anyChange = true;
                        }

                        // GroupType is overwritten on every call. An event with no GroupType added
                        // sets it to null, even if an earlier event set a name.
                        var added2 = addedElements.FirstOrDefault(x => x is GroupType) as GroupType;
                        reqOption.GroupType = added2?.FamilyName;

                        //shadow
                        if (shadowReqOption != null)
                        {
                            shadowReqOption.AddedElementInfoList = reqOption?.AddedElementInfoList?.ToList();
                            shadowReqOption.GroupType = reqOption.GroupType;
                        }

                        // Setting GroupType alone does not count as a change. The result is true
                        // only when at least one non-GroupType element was appended.
                        return anyChange;
                    };
                    break;

                case "TransferProjectStandards":
                    provider = new CommandAdditionalDataProvider();
                    provider.RelatedPostableCommand = postableCommand;
                    provider.PopulateAdditionalDataOnCompletion_Document = (document, reqOption) =>
                    {
                        return false;
                    };
                    provider.PopulateAdditionalDataOnCompletion_DocumentChanged = (docChangedEventArgs, reqOption, shadowReqOption) =>
                    {
                        bool anyChange = false;

                        // Counts every added id, including ids whose element is never looked up.
                        // The count replaces any earlier value, and the callback always returns
                        // false because anyChange is never set.
                        reqOption.NumberOfAddedElements = docChangedEventArgs.GetAddedElementIds().Count();
                        return anyChange;
                    };
                    break;

                case "Array":
                case "Copy":
                case "CopyToClipboard":
                    provider = new CommandAdditionalDataProvider();
                    provider.RelatedPostableCommand = postableCommand;
                    provider.PopulateAdditionalDataOnCompletion_Document = (document, reqOption) => 
                    {
                        return false;
                    };
                    provider.PopulateAdditionalDataOnCompletion_DocumentChanged = (docChangedEventArgs, reqOption, shadowReqOption) =>
                    {
                        bool anyChange = false;
                        var document = docChangedEventArgs.GetDocument();
                        // Keeps only added elements that IsCopyElementOfType accepts. Copied
                        // elements of other kinds, such as walls, are not recorded.
                        var added = docChangedEventArgs.GetAddedElementIds()
                                            .Select(x => document.GetElement(x))
                                            .WhereNN()
                                            .Where(x => IsCopyElementOfType(x))
                                            .ToList();
                        if (added != null && added.Any())
                        {
                            if (reqOption.AddedElementInfoList == null)
                            {
                                reqOption.AddedElementInfoList = new List<ElementInfo>();
                            }
                            foreach (var iadded in added)
                            {
                                var curveElementInfo = ElementInfo.Create(iadded, null, true);
                                reqOption.AddedElementInfoList.Add(curveElementInfo);
                            }
                            anyChange = true;
                        }
                        return anyChange;
                    };
                    break;

                case "LinkCAD":
                case "ImportCAD":
                    provider = new CommandAdditionalDataProvider();
                    provider.RelatedPostableCommand = postableCommand;
                    provider.PopulateAdditionalDataOnCompletion_Document = (document, reqOption) =>
                    {
                        return false;
                    };
                    provider.PopulateAdditionalDataOnCompletion_DocumentChanged = (docChangedEventArgs, reqOption, shadowReqOption) =>
                    {
                        bool anyChange = false;
                        var document = docChangedEventArgs.GetDocument();
                        // Records the added CADLinkType elements, meaning the type elements;
                        // placed instances in the same event are dropped by the cast.
                        var cads = docChangedEventArgs.GetAddedElementIds()
                                            .Select(x => document.GetElement(x) as CADLinkType)
                                            .WhereNN()
                                            .ToList();
                        if (cads != null && cads.Any())
                        {
                            if (reqOption.AddedElementInfoList == null)
                            {
                                reqOption.AddedElementInfoList = new List<ElementInfo>();
                            }
                            foreach (var cad in cads)
                            {
                                var curveElementInfo = ElementInfo.Create(cad, null, true);
                                reqOption.AddedElementInfoList.Add(curveElementInfo);
                            }
                            anyChange = true;

                            // Path handling uses only the first CAD type, and then only when it
                            // refers to external resources. Its absolute path is converted to a
                            // user-visible string.
                            var first = cads.FirstOrDefault();
                            if (first != null && first.RefersToExternalResourceReferences())
                            {
                                var extRef = first.GetExternalFileReference()?.GetAbsolutePath();
                                if (extRef != null)
                                {
                                    string localPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(extRef);
                                    // The path is written to every entry in the list, including
                                    // entries added by earlier events or other commands on the
                                    // same request. For example, with two old entries and one new
                                    // CAD type, all three get the new path. ToList copies the
                                    // list, but the ElementInfo objects it holds are the same ones
                                    // the request holds, so the change shows on the request.
                                    reqOption.AddedElementInfoList
                                             ?.ToList()
                                             ?.ForEach(x =>
                                             {
                                                 x.Path = localPath;
                                             });
                                    anyChange = true;
                                }
                            }
                        }
                        return anyChange;
                    };
                    break;

                // Same flow as the CAD case but for RevitLinkType elements, and the path is read
                // only when the first type reports IsExternalFileReference.
                case "LinkRevit":
                    provider = new CommandAdditionalDataProvider();
                    provider.RelatedPostableCommand = postableCommand;
                    provider.PopulateAdditionalDataOnCompletion_Document = (document, reqOption) =>
                    {
                        return false;
                    };
                    provider.PopulateAdditionalDataOnCompletion_DocumentChanged = (docChangedEventArgs, reqOption, shadowReqOption) =>
                    {
                        bool anyChange = false;
                        var document = docChangedEventArgs.GetDocument();
                        var cads = docChangedEventArgs.GetAddedElementIds()
                                            .Select(x => document.GetElement(x) as RevitLinkType)
                                            .WhereNN()
                                            .ToList();
                        if (cads != null && cads.Any())
                        {
                            if (reqOption.AddedElementInfoList == null)
                            {
                                reqOption.AddedElementInfoList = new List<ElementInfo>();
                            }
                            foreach (var cad in cads)
                            {
                                var curveElementInfo = ElementInfo.Create(cad, null, true);
                                reqOption.AddedElementInfoList.Add(curveElementInfo);
                            }
                            anyChange = true;

                            var first = cads.FirstOrDefault();
                            // The path lookup is guarded by IsExternalFileReference and a null
                            // check. Without a usable path the entries keep their current Path and
                            // anyChange stays true from the append.
                            if (first != null && first.IsExternalFileReference())
                            {
                                var extRef = first.GetExternalFileReference()?.GetAbsolutePath();
                                if (extRef != null)
                                {
                                    string localPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(extRef);
                                    reqOption.AddedElementInfoList
                                             ?.ToList()
                                             ?.ForEach(x =>
                                             {
                                                 x.Path = localPath;
                                             });
                                    anyChange = true;
                                }
                            }
                        }
                        return anyChange;
                    };
                    break;

                case "Paint":
                    provider = new CommandAdditionalDataProvider();
                    provider.RelatedPostableCommand = postableCommand;
                    provider.PopulateAdditionalDataOnCompletion_Document = (document, reqOption) =>
                    {
                        return false;
                    };
                    provider.PopulateAdditionalDataOnCompletion_DocumentChanged = (docChangedEventArgs, reqOption, shadowReqOption) =>
                    {
                        bool anyChange = false;
                        var document = docChangedEventArgs.GetDocument();
                        // Paint works from modified ids rather than added ones and fills
                        // AfterSelectedElementInfoList instead of AddedElementInfoList.
                        var added = docChangedEventArgs.GetModifiedElementIds()
                                            .Select(x => document.GetElement(x))
                                            .WhereNN()
                                            .ToList();
                        if (added != null && added.Any())
                        {
                            if (reqOption.AfterSelectedElementInfoList == null)
                            {
                                reqOption.AfterSelectedElementInfoList = new List<ElementInfo>();
                            }
                            foreach (var addedItem in added)
                            {
                                // Skips elements already in the list by comparing the stored Id
                                // with GetIdValue. For example, painting the same wall in two
                                // events leaves one entry for it.
                                bool isExisting = reqOption.AfterSelectedElementInfoList.Any(x => x.Id == addedItem.Id.GetIdValue());
                                if (!isExisting)
                                {
                                    var curveElementInfo = ElementInfo.Create(addedItem, null, true);
                                    reqOption.AfterSelectedElementInfoList.Add(curveElementInfo);
                                }
                            }
                            // Returns true whenever any modified element resolved, even when every
                            // one of them was already in the list and nothing was appended.
                            anyChange = true;
                        }
                        return anyChange;
                    };
                    break;

                case "CreateAssembly":
                    provider = new CommandAdditionalDataProvider();
                    provider.RelatedPostableCommand = postableCommand;
                    provider.PopulateAdditionalDataOnCompletion_Document = (document, reqOption) =>
                    {
                        return false;
                    };
                    provider.PopulateAdditionalDataOnCompletion_DocumentChanged = (docChangedEventArgs, reqOption, shadowReqOption) =>
                    {
                        bool anyChange = false;
                        var document = docChangedEventArgs.GetDocument();
                        // Drops AssemblyType elements and records every other added element. The
                        // ToList before Where does not change the result.
                        var added = docChangedEventArgs.GetAddedElementIds()
                                            .Select(x => document.GetElement(x))
                                            .WhereNN()
                                            .ToList()
                                            .Where(x => !(x is AssemblyType))
                                            .ToList();
                        if (added != null && added.Any())
                        {
                            if (reqOption.AddedElementInfoList == null)
                            {
                                reqOption.AddedElementInfoList = new List<ElementInfo>();
                            }
                            foreach (var iadded in added)
                            {
                                var curveElementInfo = ElementInfo.Create(iadded, null, true);
                                reqOption.AddedElementInfoList.Add(curveElementInfo);
                            }
                            anyChange = true;
                        }
                        return anyChange;
                    };
                    break;
            }
            return provider;
        }

        /// <summary>
        /// Accepts model, detail and room-separation curve elements, every ImportInstance, family
        /// instances, levels, Revit link instances, rooms and grids. Anything else is rejected,
        /// including curve elements of any other CurveElementType.
        /// </summary>
        public static bool IsCopyElementOfType(Element x)
        {
            if (x is CurveElement ce && ce.CurveElementType == CurveElementType.ModelCurve)
            {
                return true;
            }
            // The two ImportInstance checks together accept an ImportInstance whether IsLinked is
            // true or false.
            if (x is ImportInstance ii1 && ii1.IsLinked == false)
            {
                return true; // imported CAD
            }
            if (x is ImportInstance ii2 && ii2.IsLinked == true)
            {
                return true; // linked CAD
            }
            if (x is FamilyInstance)
            {
                return true; // loadable family
            }
            if (x is Level)
            {
                return true; // level
            }
            if (x is RevitLinkInstance)
            {
                return true; // revit link
            }
            if (x is Autodesk.Revit.DB.Architecture.Room)
            {
                return true; // room
            }
            // ce2 and ce3 repeat the CurveElement test because pattern variables are scoped to
            // their own if statement. Each check compares CurveElementType against a single value.
            if (x is CurveElement ce2 && ce2.CurveElementType == CurveElementType.DetailCurve)
            {
                return true; // detail line
            }
            if (x is CurveElement ce3 && ce3.CurveElementType == CurveElementType.RoomSeparation)
            {
                return true; // room separation
            }
            if (x is Grid)
            {
                return true; // grid
            }

            // Reached by any element that no check above accepted. For example, a copied wall
            // lands here, so the copy callbacks leave it out of the request.
            return false;
        }
    }
}
