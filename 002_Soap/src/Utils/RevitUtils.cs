/*
 * Static helpers over the Revit API, used for category and element lookup, names and name checks,
 * reading and writing parameters, worksharing checkout, document and file details, and shared
 * parameter files. Most lookups wrap Revit calls in try/catch and return null, false, an empty
 * value or zero instead of throwing, so callers must test the result rather than catch. Category
 * lookups go through GetCategoryOrNull, which casts a numeric id to BuiltInCategory and indexes
 * the document's category table. Shared static state is the Application property, the two
 * OPENING_FAMILY_VIA_CODE flags and a cached SignalR version result. Nested types parse a shared
 * parameter text file, carry file and worksharing details, and switch or search the application's
 * shared parameter file.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Electrical;
using Microsoft.AspNet.SignalR.Client;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Mapping;
using Soap.MessageDialogs;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Entity;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Revit.BuiltInItemCollection;
using Soap.SessionCaching;
using Soap.Windows.Win32;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

using static Soap.Utils.RevitUtils;

namespace Soap.Utils
{
    public static class RevitUtils
    {
        /// <summary>
        /// Characters that RemoveElementNameSpecialChars strips and ValidateName rejects. The set
        /// covers backslash, colon, braces, square and angle brackets, pipe, semicolon, question
        /// mark, backtick and tilde, plus tab, newline and carriage return, so multi-line text
        /// never passes as a name.
        /// </summary>
        private static readonly char[] restrictedCharacters = { '\\', ':', '{', '}', '[', ']', '|', ';', '<', '>', '?', '`', '~', '\t', '\n', '\r' };
        /// <summary>
        /// Angle brackets, which ValidateName takes out of the restricted set in built-in category
        /// mode, so a bracketed built-in line style name still passes there while it fails
        /// everywhere else.
        /// </summary>
        private static readonly char[] inBuiltNameCharacters = { '<', '>' };
        /// <summary>
        /// Version prefixes for IsLatestSignalrLibraryAvailable. The loaded client assembly's
        /// version string only has to start with one of these three, so any longer build or
        /// revision after a matching prefix is accepted too.
        /// </summary>
        public const string SIGNALR_LATEST_VERSION = "2.4.3";
        public const string SIGNALR_LATEST_VERSION_nextBuild = "2.4.4";
        public const string SIGNALR_LATEST_VERSION_nextMinor = "2.5";

        /// <summary>
        /// returns if revit is the current active Application
        /// </summary>
        /// <returns></returns>
        public static bool IsRevitActive()
        {
            // Stays false when no main window handle is found, so a missing Revit window reads as
            // not active instead of being passed to the active-application check.
            bool result = false;
            var hwLocal = RevitParentWindow.GetRevitMainWindowHandle();
            if (hwLocal != IntPtr.Zero)
            {
                result = Functions.IsItActiveApplication(hwLocal);
            }
            return result;
        }
        /// <summary>
        /// Maps a system family name to its GuardianPropertyKinds value, matching exactly and
        /// case-sensitively against English, French, German and Spanish spellings. Any other text,
        /// null included, falls through to None; for example both "Grid" and "Quadrillage" give
        /// SystemFamilyType_Grid, while "grid" gives None.
        /// </summary>
        public static GuardianPropertyKinds GetGuardianPropertyKindEnum(this string familyName)
        {
            switch (familyName)
            {
                case "Filled region":
                case "Zone de pochage":
                case "Gefüllter Bereich":
                case "Región rellenada":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_FilledRegion;
                    }
                case "Punta de flecha":
                case "Pointe de flèche":
                case "Arrowhead":
                case "Pfeilspitze":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_Arrowhead;
                    }
                case "Angular Dimension Style":
                case "Style de Cotes Angulaires":
                case "Winkelbemaßungsstil":
                case "Estilo de cota angular":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_DimensionType_Angular;
                    }
                case "Linear Dimension Style":
                case "Linearer Bemaßungsstil":
                case "Style de cotation linéaire":
                case "Estilo de cota lineal":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear;
                    }
                case "Style de cote de diamètre":
                case "Diameter Dimension Style":
                case "Durchmesserbemaßungsstil":
                case "Estilo de cota diametral":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_DimensionType_Diameter;
                    }
                case "Style de Cotes Radiales":
                case "Radialbemaßungsstil":
                case "Radial Dimension Style":
                case "Estilo de cota radial":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_DimensionType_Radial;
                    }
                case "Spot Elevations":
                case "Cotes d'élévation":
                case "Höhenkoten":
                case "Cotas de elevación":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Elevations;
                    }
                case "Spot Coordinates":
                case "Höhenkoordinaten":
                case "Cote de coordonnées":
                case "Cota de coordenadas de punto":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Coordinates;
                    }
                case "Neigungskoten":
                case "Spot Slopes":
                case "Cotes d'inclinaison":
                case "Cotas de pendiente":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Slopes;
                    }
                // Only three spellings are listed for text, one fewer than the other groups, so a
                // fourth spelling would need its own case here.
                case "Text":
                case "Texte":
                case "Texto":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_Text;
                    }
                case "Quadrillage":
                case "Grid":
                case "Raster":
                case "Rejilla":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_Grid;
                    }
                case "Level":
                case "Ebene":
                case "Nivel":
                case "Niveau":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_Level;
                    }
                case "Section Tag":
                case "Schnittbeschriftung":
                case "Etiqueta de sección":
                case "Etiquette de coupe":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_SectionTag;
                    }
                case "Elevation Tag":
                case "Etiquette d'élévation":
                case "Etiqueta de alzado":
                case "Ansichtsbeschriftung":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_ElevationTag;
                    }
                case "Callout Tag":
                case "Etiquette de détail":
                case "Etiqueta de llamada":
                case "Detailausschnittsbeschriftung":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_CalloutTag;
                    }
                case "Referenz anzeigen":
                case "Référence de vue":
                case "Referencia a vista":
                case "View Reference":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_ViewReference;
                    }
                case "Multi-Rebar Annotations":
                case "Annotations multi-armature":
                case "Beschriftung Mehrfachbewehrung":
                case "Anotaciones de armadura múltiple":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_MultiRebarAnnnotations;
                    }
                case "Beschriftungstext":
                case "Texto de etiqueta":
                case "Tag Label":
                case "Libellé d'étiquette":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_TagLabel;
                    }
                case "Ansichtsfenster":
                case "Ventana gráfica":
                case "Fenêtre":
                case "Viewport":
                    {
                        return GuardianPropertyKinds.SystemFamilyType_Viewport;
                    }
            }
            return GuardianPropertyKinds.None;
        }

        /// <summary>
        /// Gives the display name for a stored kind code by casting the integer to
        /// GuardianPropertyKinds and picking the matching Resources string. A null code, None, or
        /// any kind without a case returns null, so callers must allow for a missing name.
        /// </summary>
        public static string GetSystemFamilyName(int? systemFamilyKind)
        {
            string systemFamilyName = null;
            if (systemFamilyKind == null)
            {
                return systemFamilyName;
            }
            // The cast does not check the range: an integer with no enum member is accepted and
            // simply ends in the default branch, which leaves the result null.
            var currentPropertyKind = (GuardianPropertyKinds)systemFamilyKind.Value;
            switch (currentPropertyKind)
            {
                case GuardianPropertyKinds.SystemFamilyType_FilledRegion:
                    {
                        systemFamilyName = Resources.FilledRegion;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_Arrowhead:
                    {
                        systemFamilyName = Resources.Arrowhead;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Angular:
                    {
                        systemFamilyName = Resources.AngularDimensionStyle;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Diameter:
                    {
                        systemFamilyName = Resources.DiameterDimensionStyle;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear:
                    {
                        systemFamilyName = Resources.LinearDimensionStyle;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Radial:
                    {
                        systemFamilyName = Resources.RadialDimensionStyle;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Elevations:
                    {
                        systemFamilyName = Resources.SpotElevations;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Coordinates:
                    {
                        systemFamilyName = Resources.SpotCoordinates;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Slopes:
                    {
                        systemFamilyName = Resources.SpotSlopes;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_Text:
                    {
                        systemFamilyName = Resources.Text;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_Grid:
                    {
                        systemFamilyName = Resources.Grid;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_Level:
                    {
                        systemFamilyName = Resources.Level;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_SectionTag:
                    {
                        systemFamilyName = Resources.SectionTag;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_ElevationTag:
                    {
                        systemFamilyName = Resources.ElevationTag;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_CalloutTag:
                    {
                        systemFamilyName = Resources.CalloutTag;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_ViewReference:
                    {
                        systemFamilyName = Resources.ViewReference;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_MultiRebarAnnnotations:
                    {
                        systemFamilyName = Resources.MultiRebarAnnotations;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_TagLabel:
                    {
                        systemFamilyName = Resources.TagLabel;
                        break;
                    }
                case GuardianPropertyKinds.SystemFamilyType_Viewport:
                    {
                        systemFamilyName = Resources.Revit_SystemFamily_Viewport;
                        break;
                    }
                default:
                    break;
            }
            return systemFamilyName;
        }

        /// <summary>
        /// Removes every ordinary space, not only the outer ones, so " A B C " becomes "ABC"; Trim
        /// also drops tabs and newlines at the ends, but such characters inside the text are kept.
        /// Null, empty or all-whitespace input returns an empty string, never null.
        /// </summary>
        public static string GetStringWithoutSpace(string value)
        {
            var modelValueWithoutSpace = string.Empty;
            if (!string.IsNullOrWhiteSpace(value))
            {
                modelValueWithoutSpace = value.Trim().Replace(" ", "");
            }

            return modelValueWithoutSpace;
        }
        /// <summary>
        /// A null category, or one whose id is null, counts as custom; otherwise the decision is
        /// left to the id overload, using the long value from GetIdValue.
        /// </summary>
        public static bool IsCategoryNullOrCustom(this Category category)
        {
            if (category?.Id == null)
            {
                return true;
            }
            return IsCategoryNullOrCustom(category.Id.GetIdValue());
        }
        /// <summary>
        /// An id counts as custom when it is null, equals -1, or has no member in BuiltInCategory.
        /// An id with no enum member, such as a positive element id, is therefore reported as
        /// custom, while any id that names a built-in category is not.
        /// </summary>
        public static bool IsCategoryNullOrCustom(long? categoryId)
        {
            if (categoryId == null)
            {
                return true;
            }

            // -1 is tested on its own because BuiltInCategory defines a member with that value, so
            // the enum check further down would otherwise treat it as a real built-in category.
            if (categoryId == -1)
            {
                return true;
            }

            // Enum.IsDefined needs a value of the enum's own type or underlying type, so the id
            // is cast to the enum first.
            return !Enum.IsDefined(typeof(BuiltInCategory), (BuiltInCategory)categoryId.Value);
        }

        /// <summary>
        /// Resolves an object to a category. A Category is returned unchanged; for an Element the
        /// element's own id value is looked up as a category id; a boxed long is looked up the same
        /// way when a document is given. Any other input, or a lookup that finds nothing, returns
        /// null.
        /// </summary>
        public static Category GetCategoryOrNull(this Document document, object elementOrCategory)
        {
            if (elementOrCategory is Category y)
            {
                return y;
            }
            // When no document is passed, the element's own document is stored into the parameter
            // and used for the lookup, so callers may pass null for elements.
            if (elementOrCategory is Element x
                && (document ?? (document = x.Document)) != null)
            {
                return GetCategoryOrNull(document, x.Id.GetIdValue());
            }

            if (document != null && elementOrCategory is long categoryIdValue)
            {
                return GetCategoryOrNull(document, categoryIdValue);
            }
            return null;
        }

        /// <summary>
        /// Indexes the document's category table with the id cast to BuiltInCategory. The
        /// null-conditional chain covers a missing document, settings or table, and the empty catch
        /// turns any exception from the indexer into a null result.
        /// </summary>
        public static Category GetCategoryOrNull(this Document document, long categoryIdValue)
        {
            Category category = null;
            try
            {
                category = document?.Settings?.Categories?[(BuiltInCategory)categoryIdValue];
            }
            catch
            {
            }

            return category;
        }

        /// <summary>
        /// Same lookup as the long overload, for an int id, with the same null handling and empty
        /// catch.
        /// </summary>
        public static Category GetCategoryOrNull(this Document document, int categoryIdValue)
        {
            Category category = null;
            try
            {
                category = document?.Settings?.Categories?[(BuiltInCategory)categoryIdValue];
            }
            catch
            {
            }

            return category;
        }

        /// <summary>
        /// Widens the enum to long and reuses the long overload, so the same null results and
        /// exception handling apply.
        /// </summary>
        public static Category GetCategoryOrNull(this Document document, BuiltInCategory builtInCategory)
        {
            return GetCategoryOrNull(document, (long)builtInCategory);
        }

        /// <summary>
        /// Looks the category up by its name. Nothing here guards a null document with
        /// null-conditionals, but the catch turns that exception, like any other, into null.
        /// </summary>
        public static Category GetCategoryOrNull(this Document document, string categoryName)
        {
            Category category = null;
            try
            {
                category = document.Settings.Categories[categoryName];
            }
            catch
            {
            }

            return category;
        }

        /// <summary>
        /// Extension form of GetIdIfElementOrCategory: gives the id of an element or category,
        /// passes an ElementId through, and gives null for anything else.
        /// </summary>
        public static ElementId GetElementOrCategoryId(this object elementOrCategory)
        {
            return elementOrCategory.GetIdIfElementOrCategory();
        }

        /// <summary>
        /// Static-call form of GetUniqueIdIfElementOrCategory with the same rules for elements and
        /// categories.
        /// </summary>
        public static string GetElementOrCategoryUniqueId(Document doc, object elementOrCategory)
        {
            return GetUniqueIdIfElementOrCategory(doc, elementOrCategory);
        }

        /// <summary>
        /// True only when the category has a parent and that parent's id is the Lines built-in
        /// category, which is how a line style subcategory is recognized; a top-level category or
        /// null gives false.
        /// </summary>
        public static bool IsParentLineStyleCategory(Category subCatObject)
        {
            if (subCatObject?.Parent != null)
            {
                return IsLineStyleCategory(subCatObject.Parent?.Id?.GetIdValue());
            }
            return false;
        }

        /// <summary>
        /// True when the id's value is a member of BuiltInCategory. Because the enum also defines
        /// -1, the invalid id value passes this check, unlike IsCategoryNullOrCustom, which rejects
        /// it.
        /// </summary>
        public static bool IsValidBuiltInCategory(this ElementId elementId)
        {
            // ElementId.Value is a long, so it is cast to the enum before the check.
            return Enum.IsDefined(typeof(BuiltInCategory), (BuiltInCategory)elementId.Value);
        }

        /// <summary>
        /// Long-id form of the same enum membership test, with the same result for -1.
        /// </summary>
        public static bool IsValidBuiltInCategory(long categoryId)
        {
            return Enum.IsDefined(typeof(BuiltInCategory), (BuiltInCategory)categoryId);
        }

        /// <summary>
        /// Same membership test against BuiltInParameter, so only ids of built-in parameters pass
        /// and ids of project or shared parameter elements, which have no enum member, give false.
        /// </summary>
        public static bool IsValidBuiltInParameter(ElementId elementId)
        {
            return Enum.IsDefined(typeof(BuiltInParameter), (BuiltInParameter)elementId.Value);
        }

        /// <summary>
        /// Reads BuiltInCategoryId from the line style details; null details or a null id give
        /// false instead of throwing, and any other id is checked against the enum.
        /// </summary>
        public static bool IsValidBuiltInCategory(this LineStylePropertyDetails lineStylePropertyDetails)
        {
            var categoryId = lineStylePropertyDetails?.BuiltInCategoryId;

            if (categoryId == null)
            {
                return false;
            }
            return Enum.IsDefined(typeof(BuiltInCategory), (BuiltInCategory)categoryId.Value);
        }

        /// <summary>
        /// True only for the id of the Lines built-in category; a null id gives false.
        /// </summary>
        public static bool IsLineStyleCategory(long? categoryId)
        {
            return categoryId != null && (long)BuiltInCategory.OST_Lines == categoryId;
        }

        /// <summary>
        /// Unlike GetCategoryOrNull there is no null check or catch here, so the caller must pass a
        /// valid document.
        /// </summary>
        public static Category GetLineStyleCategory(Document document)
        {
            return document.Settings.Categories[BuiltInCategory.OST_Lines];
        }

        /// <summary>
        /// Gives the id of an Element or Category, returns an ElementId itself, and gives null for
        /// any other object, null included.
        /// </summary>
        public static ElementId GetIdIfElementOrCategory(this object unknownObject)
        {
            if (unknownObject is Element element)
            {
                return element.Id;
            }

            if (unknownObject is Category category)
            {
                return category.Id;
            }

            if (unknownObject is ElementId elementId)
            {
                return elementId;
            }

            return null;
        }

        /// <summary>
        /// An element reports its own UniqueId; for a category the id is resolved to an element of
        /// the document and that element's UniqueId is returned, so a null document or a category
        /// with no element behind it gives null. Other objects give null.
        /// </summary>
        public static string GetUniqueIdIfElementOrCategory(Document doc, object unknownObject)
        {
            if (unknownObject is Element element)
            {
                return element.UniqueId;
            }

            if (unknownObject is Category category)
            {
                return doc?.GetElement(category.Id)?.UniqueId;
            }
            return null;
        }

        /// <summary>
        /// An element belongs to a group when its GroupId is set to anything other than
        /// InvalidElementId.
        /// </summary>
        public static bool IsElementPartOfAGroup(Element e)
        {
            return e.GroupId != null && e.GroupId != ElementId.InvalidElementId;
        }

        /// <summary>
        /// True when the element sits in a group whose group type has more than one dependent Group
        /// element. The path is element, GroupId, group element, its type id, then
        /// GetDependentElements filtered to Group; a type placed twice yields two ids, so the count
        /// of 2 returns true, while a single placement returns false.
        /// </summary>
        public static bool IsElementPartOfAGroupWithMultipleInstances(Element element)
        {
            if (IsElementPartOfAGroup(element))
            {
                ElementId grpId = element.GroupId;
                if (grpId != null && grpId != ElementId.InvalidElementId)
                {
                    ElementId typeId = element.Document.GetElement(grpId)?.GetTypeId();
                    bool valid = typeId != null && typeId != ElementId.InvalidElementId;
                    if (valid)
                    {
                        ICollection<ElementId> ids = element.Document.GetElement(typeId).GetDependentElements(new ElementClassFilter(typeof(Group)));
                        if (ids.Count > 1)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first open document, in the application's own order, whose Title occurs
        /// anywhere in the text. A title that is part of a longer title can therefore match a
        /// message about the other document. The text must not be null while any document is open,
        /// since Contains is called on it.
        /// </summary>
        public static Document GetDocumentWhoseTitleIsPresentInSuppliedText(Autodesk.Revit.ApplicationServices.Application application, string textMessage)
        {
            if (application?.Documents != null)
            {
                foreach (Document loadedDoc in application.Documents)
                {
                    if (textMessage.Contains(loadedDoc.Title))
                    {
                        return loadedDoc;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves element by element id; returns null if the element does not exist; 
        /// </summary>
        /// <param name="document"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Element GetElement(Document document, ElementId id)
        {
            // Any exception from the lookup, including one caused by a null document, is
            // swallowed, so the caller only ever receives an element or null.
            try
            {
                return document.GetElement(id);
            }
            catch
            {
            }
            return null;
        }

        //Returns true if the input object is non-null and has valid ID property
        public static bool IsElementValid_Valvonia(Element ele)
        {
            // Family instances only need a real id. Families must also still be valid objects,
            // have a FamilyCategory with a real id, be editable and not be in-place. Any other
            // element, and null, is judged by its id alone.
            if (ele is FamilyInstance fInst)
            {
                return fInst != null && fInst.Id != null && fInst.Id != ElementId.InvalidElementId;
            }
            else if (ele is Family family)
            {
                return family != null && family.IsValidObject && family.Id != null && family.Id != ElementId.InvalidElementId && family.FamilyCategory != null && family.FamilyCategory.Id != null && family.FamilyCategory.Id != ElementId.InvalidElementId && family.IsEditable && !family.IsInPlace;
            }
            return ele != null && ele.Id != null && ele.Id != ElementId.InvalidElementId;
        }
        /// <summary>
        /// Wraps Family.GetFamilyTypeParameterValues and returns null instead of passing on any
        /// exception Revit raises for the given parameter id.
        /// </summary>
        public static ISet<ElementId> GetFamilyTypeParameterValues(Family family, ElementId parameterId)
        {
            try
            {
                return family.GetFamilyTypeParameterValues(parameterId);
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Tries the id as a category first and returns it when the category is valid; only
        /// otherwise is the id resolved as an element of the document. A null document or id, a
        /// result that is no longer valid, or any exception gives null.
        /// </summary>
        public static object GetElementOrCategory(this Document document, ElementId elementId)
        {
            try
            {
                if (document != null
                    && elementId != null)
                {
                    var category = GetCategoryOrNull(document, elementId.GetIdValue());
                    if (category != null && category.IsValidObject())
                    {
                        return category;
                    }

                    var element = document.GetElement(elementId);
                    if (element != null && element.IsValidObject)
                    {
                        return element;
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Same lookup with the arguments swapped, so it can be chained from an ElementId.
        /// </summary>
        public static object GetElementOrCategory(this ElementId elementId, Document document)
        {
            return GetElementOrCategory(document, elementId);
        }

        /// <summary>
        /// The document's top-level categories.
        /// </summary>
        public static List<Category> GetCategories(this Document document)
        {
            // Any null along the chain yields a new empty list, so callers can iterate without a
            // null check; the list is a snapshot taken at the time of the call.
            return document?.Settings?.Categories?.Cast<Category>().ToList() ?? new List<Category>();
        }

        /// <summary>
        /// The unit as fill and line pattern details store it: the PropertyUnit's name.
        /// </summary>
        public static string GetPropertyUnit(Soap.Models.Enums.PropertyUnit propertyUnit)
        {
            // The enum member's name is the stored form, so renaming a member changes the text
            // written and read for every stored pattern.
            return propertyUnit.ToString();
        }

        /// <summary>
        /// A stored unit name shortened to its initial for display ("Metric" shows as "M").
        /// </summary>
        public static string GetPatternUnitInitial(string unit)
        {
            // Null, empty or whitespace input gives an empty string; otherwise the first character
            // after trimming is taken and upper-cased with the invariant culture.
            return string.IsNullOrWhiteSpace(unit) ? string.Empty : unit.Trim().Substring(0, 1).ToUpperInvariant();
        }

        /// <summary>
        /// For a live document the name is built by ProjectInfo from the title, whether the
        /// document is a family, and whether its path is a project template path. A null or no
        /// longer valid document gets the default, a dash unless the caller passes another value.
        /// </summary>
        public static string GetProjectNameWithExtension(this Document document, string defaultValue = "-")
        {
            string value = null;
            if (document?.IsValidObject == true)
            {
                var isProjectTemplate = DocumentInformation.IsProjectTemplatePath(document.PathName);
                value = Soap.Models.ProjectInfo.GetProjectNameWithExtension(document.Title,
                                                                document.IsFamilyDocument,
                                                                isProjectTemplate);
            }
            else
            {
                value = defaultValue;
            }
            return value;
        }

        /// <summary>
        /// Lets a caller write element.GetValidElementOrNull()?.Member so a deleted or stale
        /// element reads as null; the generic parameter keeps the caller's static type.
        /// </summary>
        public static T GetValidElementOrNull<T>(this T element) where T : Element
        {
            if (element != null && element.IsValidObject)
            {
                return element;
            }
            return null;
        }

        /// <summary>
        /// For an element, its own id is looked up as a category and that category's parent id is
        /// returned; for a category, the parent id directly. A top-level category gives null, and a
        /// lookup that finds no category ends in the catch and also gives null, as does any other
        /// input.
        /// </summary>
        public static long? GetParentCategoryId(object elementOrCategory)
        {
            try
            {
                if (elementOrCategory is Element element)
                {
                    return GetCategoryOrNull(element.Document, element.Id.GetIdValue())
                                  .Parent?.Id?.GetIdValue();
                }

                if (elementOrCategory is Category category)
                {
                    return category.Parent?.Id?.GetIdValue();
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Parses the text as a GUID, builds a FailureDefinitionId from it and returns the
        /// description of a new FailureMessage. Text that is not a GUID, or any exception from
        /// Revit, leaves the result empty rather than null.
        /// </summary>
        internal static string GetWarningTooltip(string failureDefiniationId)
        {
            string toolTip = string.Empty;
            if (Guid.TryParse(failureDefiniationId, out Guid guidVal))
            {
                try
                {
                    var failureDefinitionId = new FailureDefinitionId(guidVal);
                    toolTip = new FailureMessage(failureDefinitionId)?.GetDescriptionText();
                }
                catch (Exception)
                {
                }
            }
            return toolTip;
        }

        /// <summary>
        /// Returns 0 rather than null when the entity is null or its Revit category or parent
        /// cannot be found, so callers test the result against 0.
        /// </summary>
        public static long GetParentCategoryId(IPropertyItem entity)
        {
            if (entity != null)
            {
                return entity.GetRevitCategory(entity.DocumentEntityManager.DocumentWrapper)
                             ?.Parent?.Id?.GetIdValue()
                             ?? 0;
            }
            return 0;
        }

        /// <summary>
        /// Looks the element's id up as a category, like the other subcategory helpers, and returns
        /// the parent's name; any missing step gives null.
        /// </summary>
        public static string GetParentCategoryName(Element subCategoryElement)
        {
            if (subCategoryElement != null)
            {
                return GetCategoryOrNull(subCategoryElement.Document, subCategoryElement.Id.GetIdValue())?.Parent?.Name;
            }
            return null;
        }

        /// <summary>
        /// Extension shorthand that sends the enum, widened to long, through GetCategoryName.
        /// </summary>
        public static string GetLabelFor(this Document document, BuiltInCategory builtInCategory)
        {
            return GetCategoryName((long)builtInCategory, document);
        }

        /// <summary>
        /// Ids below -1 are treated as built-in and labeled by LabelUtils without any document. -1
        /// and non-negative ids are looked up in the document, which may be null and then gives an
        /// empty string. So (long)BuiltInCategory.OST_Walls gets its label even with no document,
        /// while a custom subcategory id needs one.
        /// </summary>
        public static string GetCategoryName(long categoryId, Document document = null)
        {
            if (categoryId < -1)
            {
                return LabelUtils.GetLabelFor((BuiltInCategory)categoryId);
            }

            var category = GetCategoryOrNull(document, categoryId);
            if (category != null)
            {
                return category.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Unlike the other overload, it checks Category.IsBuiltInCategoryValid before asking
        /// LabelUtils for a label. Non-negative ids and negative ids that are not valid built-ins
        /// fall back to the name the caller supplied.
        /// </summary>
        public static string GetCategoryName(long categoryId, string categoryName)
        {
            if (categoryId < 0 && long.TryParse(categoryId.ToString(), out long unknownCategoryId))
            {
                var builtInCategory = (BuiltInCategory)categoryId;
                if (Category.IsBuiltInCategoryValid(builtInCategory))
                {
                    return LabelUtils.GetLabelFor(builtInCategory);
                }
            }
            return categoryName;
        }

        /// <summary>
        /// Label of the parameter group the definition belongs to, taken from its group type id.
        /// </summary>
        public static string GetGroupCaption(Definition definition)
        {
            return LabelUtils.GetLabelForGroup(definition.GetGroupTypeId());
        }

        /// <summary>
        /// Annotation has two captions, the annotation-symbols caption when forExternalFamilies is
        /// set and the common one otherwise. Internal, Invalid and any unlisted value get fixed
        /// English words instead of resource strings.
        /// </summary>
        public static string GetCategoryTypeLabel(this CategoryType categoryType, bool forExternalFamilies = false)
        {
            switch (categoryType)
            {
                case CategoryType.AnalyticalModel:
                    return Resources.Common_Analytical_Model;

                case CategoryType.Annotation:
                    {
                        return (forExternalFamilies) ? Resources.AnnotationSymbols : Resources.Common_Annotation;
                    }

                case CategoryType.Internal:
                    return "Internal";

                case CategoryType.Invalid:
                    return "Invalid";

                case CategoryType.Model:
                    return Resources.Common_Model;

                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Enum.IsDefined guards the cast, so a null code or one with no CategoryType member gives
        /// "Unknown" without reaching the switch.
        /// </summary>
        public static string GetCategoryTypeLabel(int? categoryTypeCode, bool forExternalFamilies = false)
        {
            if (categoryTypeCode != null && Enum.IsDefined(typeof(CategoryType), categoryTypeCode.Value))
            {
                return GetCategoryTypeLabel((CategoryType)categoryTypeCode.Value, forExternalFamilies);
            }
            return "Unknown";
        }

        /// <summary>
        /// Compares each open document's Title, ignoring case, with both the bare name and the name
        /// plus ".rfa", so for "Door" both "Door" and "Door.rfa" count as open. A document without
        /// a title is compared by the file name of its path instead. The title test stops at the
        /// first match, while the path test keeps scanning, which gives the same result.
        /// </summary>
        internal static bool IsFamilyOpenInRevitUI(this Document document, string familyName)
        {
            bool familyIsOpen = false;
            string familyNameWithoutEXT = familyName;
            familyName += ".rfa";
            foreach (Document doc in document.Application.Documents)
            {
                if (!string.IsNullOrEmpty(doc.Title))
                {
                    if (doc.Title.Equals(familyNameWithoutEXT, StringComparison.OrdinalIgnoreCase) || doc.Title.Equals(familyName, StringComparison.OrdinalIgnoreCase))
                    {
                        familyIsOpen = true;
                        break;
                    }
                }
                else if (!string.IsNullOrEmpty(doc.PathName))
                {
                    var projectPath = SoapCommonUtils.GetProjectPathFileInfo(doc.PathName);
                    if (familyName.Equals(projectPath?.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        familyIsOpen = true;
                    }
                }
            }

            return familyIsOpen;
        }

        /// <summary>
        /// Tries "seed (1)", "seed (2)" and so on until no Family in the document has that exact
        /// name and no open document has it as a title. The counter starts at 1, so the bare seed
        /// is never returned; with "Chair (1)" already present, "Chair (2)" is returned. Restricted
        /// characters are stripped only after the search.
        /// </summary>
        internal static string GetUniqueFamilyName(this Document document, string seedName)
        {
            string newName;
            bool found;
            int i = 1;
            do
            {
                newName = string.Format(seedName + " ({0})", i++);
                found = new FilteredElementCollector(document)
                    .OfClass(typeof(Family))
                    .Any(x => newName.Equals(x.Name));

                if (!found && IsFamilyOpenInRevitUI(document, newName))
                    found = true;
            }
            while (found);
            newName = RemoveElementNameSpecialChars(newName);
            return newName;
        }

        /// <summary>
        /// Removes each restricted character wherever it occurs, so "A:B|C" becomes "ABC". Angle
        /// brackets are removed too, although ValidateName tolerates them in built-in category
        /// mode.
        /// </summary>
        public static string RemoveElementNameSpecialChars(this string newName)
        {
            string revitValidName = newName;

            foreach (char charToRemove in restrictedCharacters)
            {
                revitValidName = revitValidName.Replace(charToRemove.ToString(), string.Empty);
            }

            return revitValidName;
        }

        /// <summary>
        /// Elements are named by GetElementName and categories by GetCategoryName with the optional
        /// document; null, other objects, or any exception give null.
        /// </summary>
        public static string GetElementOrCategoryName(this object elementOrCat, Document document = null)
        {
            try
            {
                if (elementOrCat is Element element)
                {
                    return GetElementName(element);
                }

                if (elementOrCat is Category category)
                {
                    return GetCategoryName(category.Id.GetIdValue(), document);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// The name a namesake of an item goes by: the element's or category's name, empty when it
        /// has none.
        /// </summary>
        public static string GetUniquePropertyStringFromObject(this object elementOrCategory)
        {
            return GetElementOrCategoryName(elementOrCategory) ?? string.Empty;
        }

        /// <summary>
        /// A text that tells the object apart from others of its kind: an element's unique id, a
        /// category's id, a cloud property's GUID.
        /// </summary>
        public static string IdentifyingString(this object dataObject)
        {
            switch (dataObject)
            {
                case Element element:
                    return element.UniqueId;
                case Category category:
                    return "Category:" + category.Id?.GetIdValue();
                case CloudProperty cloudProperty:
                    return cloudProperty.CloudPropertyGuid;
                default:
                    return dataObject?.ToString();
            }
        }

        /// <summary>
        /// Parameter elements are named by their definition, falling back to the element's Name
        /// when no definition name is returned; null or no longer valid elements give null.
        /// </summary>
        public static string GetElementName(this Element element)
        {
            if (element?.IsValidObject == true)
            {
                if (element is ParameterElement pe)
                {
                    return pe?.GetDefinition()?.Name ?? pe.Name;
                }
                return element.Name;
            }
            return null;
        }

        /// <summary>
        /// Any exception from reading ActiveUIDocument is swallowed, so callers receive the active
        /// UI document or null.
        /// </summary>
        public static UIDocument GetActiveUIDocument(UIApplication uIApplication)
        {
            try
            {
                return uIApplication.ActiveUIDocument;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Reads the same built-in parameter from both elements and compares them with the
        /// Parameter overload; both elements must be non-null, though either parameter may be
        /// missing.
        /// </summary>
        public static bool IsParamValueEqual(Element element1, Element element2, BuiltInParameter parameter)
        {
            return IsParamValueEqual(element1.get_Parameter(parameter),
                                     element2.get_Parameter(parameter));
        }

        /// <summary>
        /// Parameters match only when both exist and share an id and a storage type. Doubles are
        /// equal within 0.0001 internal units, so 1.00005 and 1.0 match. Strings are trimmed and
        /// null, empty and whitespace count as the same, so " " equals null. StorageType.None
        /// compares the display strings.
        /// </summary>
        public static bool IsParamValueEqual(Parameter parameter1, Parameter parameter2)
        {
            if (parameter1 != null && parameter2 != null
                && parameter1.Id == parameter2.Id
                && parameter1.StorageType == parameter2.StorageType)
            {
                switch (parameter1.StorageType)
                {
                    case StorageType.Double:
                        return Math.Abs(parameter1.AsDouble() - parameter2.AsDouble()) < 0.0001;

                    case StorageType.ElementId:
                        return parameter1.AsElementId() == parameter2.AsElementId();

                    case StorageType.Integer:
                        return parameter1.AsInteger() == parameter2.AsInteger();

                    case StorageType.None:
                        return string.Equals(parameter1.AsValueString(), parameter2.AsValueString());

                    case StorageType.String:
                        string str1 = parameter1.AsString()?.Trim();
                        string str2 = parameter2.AsString()?.Trim();
                        str1 = string.IsNullOrWhiteSpace(str1) ? null : str1;
                        str2 = string.IsNullOrWhiteSpace(str2) ? null : str2;
                        return str1 == str2;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts from valid and rules out model lines, element types, families, elements whose
        /// exact runtime type is HostObject, and a view-specific element named ExtentElem. A null
        /// element counts as valid.
        /// </summary>
        public static bool IsValidDependentType(this Element element)
        {
            bool valid = true;
            if (element != null)
            {
                // The model line test compares the full type name as a string rather than using an
                // is test.
                var isModelLine = element?.GetType()?.FullName == "Autodesk.Revit.DB.ModelLine";
                if (isModelLine)
                {
                    valid = false;
                }
                // The exact-type test catches only elements whose runtime class is HostObject
                // itself; walls, floors and other subclasses pass, which an is test would not
                // allow.
                if (valid && ((element is ElementType) ||
                    (element is Family) ||
                    (element.GetType() == typeof(HostObject))))//Note: GetType difference is required here
                {
                    valid = false;
                }
                if (valid && element.ViewSpecific && string.Equals(element.Name, "ExtentElem"))
                {
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// Decides by category whether a dependent element is listed for the current delete
        /// context. An element without a category is never valid. The first test and the switch set
        /// the result, and an unlisted category keeps whatever the first test gave.
        /// </summary>
        public static bool IsValidDependentElementCategory(Element element, bool showDependentViews, bool isDeletingView, bool isDeletingSheetOrSchedule, bool strikeOutFloors)
        {
            bool valid = false;

            if (element != null
                && element.Category != null)
            {
                // Any annotation category, or one listed in RevitStatics.TagCategories, starts as
                // valid; the switch below can add further categories, and for floors and bridge
                // fabric areas can take validity away.
                if (element.Category.CategoryType == CategoryType.Annotation
                        || RevitStatics.TagCategories.Any(x => (long)x == element?.Category?.Id?.GetIdValue()))
                {
                    valid = true;
                }

                // The cast takes the long id value to BuiltInCategory; a positive custom category
                // id matches no case and reaches the default branch.
                switch ((BuiltInCategory)element?.Category?.Id?.GetIdValue())
                {
                    case BuiltInCategory.OST_Areas:
                    case BuiltInCategory.OST_Mass:
                    case BuiltInCategory.OST_StackedWalls:
                    case BuiltInCategory.OST_Cornices:
                    case BuiltInCategory.OST_Curtain_Systems:
                    case BuiltInCategory.OST_FabricReinforcement:
                    case BuiltInCategory.OST_Fabric_Areas:
                    case BuiltInCategory.OST_Grids:
                    case BuiltInCategory.OST_Ramps:
                    case BuiltInCategory.OST_Rooms:
                    case BuiltInCategory.OST_FabricAreas:
                    case BuiltInCategory.OST_StructuralFraming:
                    case BuiltInCategory.OST_Viewers:
                    case BuiltInCategory.OST_BridgeAbutment:
                    case BuiltInCategory.OST_BridgeBearingAssembly:
                    case BuiltInCategory.OST_BridgeCables:
                    case BuiltInCategory.OST_BridgeDecks:
                    case BuiltInCategory.OST_BridgePierCopings:
                    case BuiltInCategory.OST_BridgeSuperstructure:
                    case BuiltInCategory.OST_BridgeCompoundStructures:
                    case BuiltInCategory.OST_BridgeGeneralModel:
                    case BuiltInCategory.OST_BridgeTendons:
                    case BuiltInCategory.OST_BridgeBearingAssemblyType:
                    case BuiltInCategory.OST_BridgeFabricAreaTypes:
                    case BuiltInCategory.OST_BridgeCableTypes:
                    case BuiltInCategory.OST_BridgeDeckTypes:
                    case BuiltInCategory.OST_BridgeTendonTypes:
                    case BuiltInCategory.OST_BridgeSuperstructureTypes:
                    case BuiltInCategory.OST_TrackProfiles:
                    case BuiltInCategory.OST_RailingSystems:
                    case BuiltInCategory.OST_RailAlignment:
                    case BuiltInCategory.OST_RailingSupports:
                    case BuiltInCategory.OST_RailingSystemTypes:
                    case BuiltInCategory.OST_TrackProfileTypes:
                    case BuiltInCategory.OST_TrackTransitionTypes:
                    case BuiltInCategory.OST_TrackingTransition:
                    case BuiltInCategory.OST_RailingHandRailType:
                    case BuiltInCategory.OST_RailingNewelType:
                    case BuiltInCategory.OST_RailingPanelType:
                    case BuiltInCategory.OST_RailingStyle:
                    case BuiltInCategory.OST_RailingSupportType:
                        {
                            valid = true;
                            break;
                        }
                    case BuiltInCategory.OST_DetailComponents:
                    case BuiltInCategory.OST_ImportObjectStyles:
                    case BuiltInCategory.OST_DetailCurves:
                    case BuiltInCategory.OST_Lines:
                    case BuiltInCategory.OST_TextNotes:
                    case BuiltInCategory.OST_Divisions:
                    case BuiltInCategory.OST_ProjectInformation:
                    case BuiltInCategory.OST_AreaTags:
                    case BuiltInCategory.OST_CeilingTags:
                    case BuiltInCategory.OST_ColumnTags:
                    case BuiltInCategory.OST_CurtaSystemTags:
                    case BuiltInCategory.OST_CurtainWallMullionTags:
                    case BuiltInCategory.OST_CommunicationDeviceTags:
                    case BuiltInCategory.OST_CurtainWallPanelTags:
                    case BuiltInCategory.OST_DataDeviceTags:
                    case BuiltInCategory.OST_DoorTags:
                    case BuiltInCategory.OST_DuctTags:
                    case BuiltInCategory.OST_DuctAccessoryTags:
                    case BuiltInCategory.OST_DuctFittingTags:
                    case BuiltInCategory.OST_DuctTerminalTags:
                    case BuiltInCategory.OST_ElectricalCircuitTags:
                    case BuiltInCategory.OST_ElectricalEquipmentTags:
                    case BuiltInCategory.OST_ElectricalFixtureTags:
                    case BuiltInCategory.OST_FabricAreaTags:
                    case BuiltInCategory.OST_FabricationHangerTags:
                    case BuiltInCategory.OST_ElectricalFixtureFCTags:
                    case BuiltInCategory.OST_FireAlarmDeviceTags:
                    case BuiltInCategory.OST_FireProtectionTags:
                    case BuiltInCategory.OST_FloorTags:
                    case BuiltInCategory.OST_FormworkTags:
                    case BuiltInCategory.OST_FurnitureSystemTags:
                    case BuiltInCategory.OST_FurnitureTags:
                    case BuiltInCategory.OST_GenericModelTags:
                    case BuiltInCategory.OST_WindowTags:
                    case BuiltInCategory.OST_MEPSpaceTags:
                    case BuiltInCategory.OST_MechanicalEquipmentTags:
                    case BuiltInCategory.OST_MechanicalEquipmentSetTags:
                    case BuiltInCategory.OST_PipeTags:
                    case BuiltInCategory.OST_PipeAccessoryTags:
                    case BuiltInCategory.OST_PipeFittingTags:
                    case BuiltInCategory.OST_PipingSystemTags:
                    case BuiltInCategory.OST_PlumbingFixtureTags:
                    case BuiltInCategory.OST_RailingSystemTags:
                    case BuiltInCategory.OST_RoofTags:
                    case BuiltInCategory.OST_SecurityDeviceTags:
                    case BuiltInCategory.OST_SpecialityEquipmentTags:
                    case BuiltInCategory.OST_SprinklerTags:
                    case BuiltInCategory.OST_StairsTags:
                    case BuiltInCategory.OST_StructuralColumnTags:
                    case BuiltInCategory.OST_StructuralFoundationTags:
                    case BuiltInCategory.OST_StructuralFramingTags:
                    case BuiltInCategory.OST_StructuralTruss:
                    case BuiltInCategory.OST_StructuralTrussTags:
                    case BuiltInCategory.OST_TelephoneDeviceTags:
                    case BuiltInCategory.OST_TopographyTags:
                    case BuiltInCategory.OST_WallTags:
                    case BuiltInCategory.OST_ScheduleGraphics:
                    case BuiltInCategory.OST_Defpoints:
                    case BuiltInCategory.OST_MultiCategoryTags:
                    case BuiltInCategory.OST_BridgeAbutmentTags:
                    case BuiltInCategory.OST_BridgeCableTags:
                    case BuiltInCategory.OST_BridgeDeckTags:
                    case BuiltInCategory.OST_BridgePierCopingTags:
                    case BuiltInCategory.OST_BridgeSuperstructureTags:
                    case BuiltInCategory.OST_BridgeTendonTags:
                    case BuiltInCategory.OST_RebarTags:
                    case BuiltInCategory.OST_FabricReinforcementTags:
                    case BuiltInCategory.OST_GenericAnnotation:
                    case BuiltInCategory.OST_PointLoadTags:
                    case BuiltInCategory.OST_LinearLoadTags:
                    case BuiltInCategory.OST_NodeLoadTags:
                    case BuiltInCategory.OST_MassTags:
                    case BuiltInCategory.OST_StructuralStiffenerTags:
                    case BuiltInCategory.OST_ExteriorFrameTags:
                    case BuiltInCategory.OST_StructuralReinforcementTags:
                        {
                            // Because && binds more loosely than |, this reads (isDeletingView |
                            // isDeletingSheetOrSchedule) && element.ViewSpecific: a view-specific
                            // element qualifies when either delete flag is set. This group never
                            // sets the result back to false, so a category already accepted as
                            // annotation stays accepted.
                            if (isDeletingView | isDeletingSheetOrSchedule && element.ViewSpecific)
                            {
                                valid = true;
                            }
                            break;
                        }
                    case BuiltInCategory.OST_Views:
                        {
                            // The non-short-circuit | evaluates both flags; either being set
                            // admits views.
                            if (showDependentViews | isDeletingView)
                            {
                                valid = true;
                            }
                            break;
                        }
                    case BuiltInCategory.OST_Schedules:
                    case BuiltInCategory.OST_Sheets:
                    {
                            // Schedules and sheets only count when a sheet or schedule is being
                            // deleted.
                            if (isDeletingSheetOrSchedule)
                            {
                                valid = true;
                            }
                            break;
                        }
                    case BuiltInCategory.OST_GridChains:
                    case BuiltInCategory.OST_Levels:
                        {
                            // Grid chains and levels only count when a view is being deleted and
                            // the element belongs to a view.
                            if (isDeletingView && element.ViewSpecific)
                            {
                                valid = true;
                            }
                            break;
                        }
                    case BuiltInCategory.OST_Floors:
                        {
                            // Floors keep whatever the first test gave unless strikeOutFloors is
                            // set, which always takes them out.
                            if (strikeOutFloors)
                            {
                                valid = false;
                            }
                            break;
                        }
                    case BuiltInCategory.OST_BridgeFabricAreas:
                    {
                        // Bridge fabric areas are always excluded, even when the annotation or tag
                        // test above accepted them.
                        valid = false;
                        break;
                    }
                    default:
                        break;
                }
            }

            return valid;
        }

        public static bool IsValidDependentElementCategoryForRuleBased(this Element element, bool showDependentViews, bool isDeletingView, bool isDeletingSheetOrSchedule, bool strikeOutFloors)
        {
            // Stricter variant: valid starts true for any categorized element, but the default
            // branch sets it false, so only the listed categories can pass, each under its own
            // condition. Every case sets the result explicitly in both directions, so nothing
            // carries over from an earlier test.
            bool valid = false;

            if (element != null
                && element.Category != null)
            {
                valid = true;
                switch ((BuiltInCategory)element?.Category?.Id?.GetIdValue())
                {
                    case BuiltInCategory.OST_DetailComponents:
                    case BuiltInCategory.OST_ImportObjectStyles:
                    case BuiltInCategory.OST_DetailCurves:
                    case BuiltInCategory.OST_Lines:
                    case BuiltInCategory.OST_TextNotes:
                    case BuiltInCategory.OST_Divisions:
                    case BuiltInCategory.OST_ProjectInformation:
                    case BuiltInCategory.OST_AreaTags:
                    case BuiltInCategory.OST_CeilingTags:
                    case BuiltInCategory.OST_ColumnTags:
                    case BuiltInCategory.OST_CurtaSystemTags:
                    case BuiltInCategory.OST_CurtainWallMullionTags:
                    case BuiltInCategory.OST_CommunicationDeviceTags:
                    case BuiltInCategory.OST_CurtainWallPanelTags:
                    case BuiltInCategory.OST_DataDeviceTags:
                    case BuiltInCategory.OST_DoorTags:
                    case BuiltInCategory.OST_DuctTags:
                    case BuiltInCategory.OST_DuctAccessoryTags:
                    case BuiltInCategory.OST_DuctFittingTags:
                    case BuiltInCategory.OST_DuctTerminalTags:
                    case BuiltInCategory.OST_ElectricalCircuitTags:
                    case BuiltInCategory.OST_ElectricalEquipmentTags:
                    case BuiltInCategory.OST_ElectricalFixtureTags:
                    case BuiltInCategory.OST_FabricAreaTags:
                    case BuiltInCategory.OST_FabricationHangerTags:
                    case BuiltInCategory.OST_ElectricalFixtureFCTags:
                    case BuiltInCategory.OST_FireAlarmDeviceTags:
                    case BuiltInCategory.OST_FireProtectionTags:
                    case BuiltInCategory.OST_FloorTags:
                    case BuiltInCategory.OST_FormworkTags:
                    case BuiltInCategory.OST_FurnitureSystemTags:
                    case BuiltInCategory.OST_FurnitureTags:
                    case BuiltInCategory.OST_GenericModelTags:
                    case BuiltInCategory.OST_WindowTags:
                    case BuiltInCategory.OST_MEPSpaceTags:
                    case BuiltInCategory.OST_MechanicalEquipmentTags:
                    case BuiltInCategory.OST_MechanicalEquipmentSetTags:
                    case BuiltInCategory.OST_PipeTags:
                    case BuiltInCategory.OST_PipeAccessoryTags:
                    case BuiltInCategory.OST_PipeFittingTags:
                    case BuiltInCategory.OST_PipingSystemTags:
                    case BuiltInCategory.OST_PlumbingFixtureTags:
                    case BuiltInCategory.OST_RailingSystemTags:
                    case BuiltInCategory.OST_RoofTags:
                    case BuiltInCategory.OST_SecurityDeviceTags:
                    case BuiltInCategory.OST_SpecialityEquipmentTags:
                    case BuiltInCategory.OST_SprinklerTags:
                    case BuiltInCategory.OST_StairsTags:
                    case BuiltInCategory.OST_StructuralColumnTags:
                    case BuiltInCategory.OST_StructuralFoundationTags:
                    case BuiltInCategory.OST_StructuralFramingTags:
                    case BuiltInCategory.OST_StructuralTruss:
                    case BuiltInCategory.OST_StructuralTrussTags:
                    case BuiltInCategory.OST_TelephoneDeviceTags:
                    case BuiltInCategory.OST_TopographyTags:
                    case BuiltInCategory.OST_WallTags:
                    case BuiltInCategory.OST_ScheduleGraphics:
                    case BuiltInCategory.OST_Defpoints:
                    case BuiltInCategory.OST_MultiCategoryTags:
                    case BuiltInCategory.OST_BridgeAbutmentTags:
                    case BuiltInCategory.OST_BridgeCableTags:
                    case BuiltInCategory.OST_BridgeDeckTags:
                    case BuiltInCategory.OST_BridgePierCopingTags:
                    case BuiltInCategory.OST_BridgeSuperstructureTags:
                    case BuiltInCategory.OST_BridgeTendonTags:
                    case BuiltInCategory.OST_RebarTags:
                    case BuiltInCategory.OST_FabricReinforcementTags:
                    case BuiltInCategory.OST_GenericAnnotation:
                    case BuiltInCategory.OST_PointLoadTags:
                    case BuiltInCategory.OST_LinearLoadTags:
                    case BuiltInCategory.OST_NodeLoadTags:
                    case BuiltInCategory.OST_MassTags:
                    case BuiltInCategory.OST_StructuralStiffenerTags:
                    case BuiltInCategory.OST_ExteriorFrameTags:
                    case BuiltInCategory.OST_StructuralReinforcementTags:
                        {
                            // Same precedence as the method above, (isDeletingView |
                            // isDeletingSheetOrSchedule) && element.ViewSpecific, but a failed
                            // test now rejects the element outright.
                            if (isDeletingView | isDeletingSheetOrSchedule && element.ViewSpecific)
                            {
                                valid = true;
                            }
                            else
                            {
                                valid = false;
                            }
                            break;
                        }
                    case BuiltInCategory.OST_Views:
                        {
                            // Views pass when dependent views are shown or a view is being
                            // deleted; otherwise they are rejected.
                            if (showDependentViews | isDeletingView)
                            {
                                valid = true;
                            }
                            else
                            {
                                valid = false;
                            }
                            break;
                        }
                    case BuiltInCategory.OST_Schedules:
                    case BuiltInCategory.OST_Sheets:
                        {
                            // Schedules and sheets pass only while a sheet or schedule is being
                            // deleted.
                            if (isDeletingSheetOrSchedule)
                            {
                                valid = true;
                            }
                            else
                            {
                                valid = false;
                            }
                            break;
                        }
                    case BuiltInCategory.OST_GridChains:
                    case BuiltInCategory.OST_Levels:
                        {
                            // Grid chains and levels pass only when a view is being deleted and
                            // the element is view-specific.
                            if (isDeletingView && element.ViewSpecific)
                            {
                                valid = true;
                            }
                            else
                            {
                                valid = false;
                            }
                            break;
                        }
                    case BuiltInCategory.OST_Floors:
                        {
                            // Floors are the only category that passes with no flag set, because
                            // valid is already true here; strikeOutFloors turns them off.
                            if (!strikeOutFloors)
                            {
                                break;
                            }
                            valid = false;
                            break;
                        }
                    default:
                        valid = false;
                        break;
                }
            }

            return valid;
        }

        /// <summary>
        /// Returns false if the supplied view is null or is of a type that takes no graphics overrides, such as schedules and reports
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        internal static bool QueryViewForGraphicsOverrides(View view)
        {
            if (view != null)
            {
                // Schedules, the browsers, reports, engineering plans, Detail, panel and column
                // schedules, Internal and Undefined are rejected; every other view type, plans,
                // sections, 3D views, sheets and legends among them, returns true.
                switch (view.ViewType)
                {
                    case ViewType.Undefined:
                    case ViewType.Schedule:
                    case ViewType.ProjectBrowser:
                    case ViewType.Report:
                    case ViewType.SystemBrowser:
                    case ViewType.EngineeringPlan:
                    case ViewType.Detail:
                    case ViewType.CostReport:
                    case ViewType.LoadsReport:
                    case ViewType.PresureLossReport:
                    case ViewType.ColumnSchedule:
                    case ViewType.PanelSchedule:
                    case ViewType.Internal: return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the spec's display label; when LabelUtils throws, the raw TypeId string is
        /// returned instead, or null for a null id.
        /// </summary>
        internal static string GetLabelForParameterType(this ForgeTypeId parameterTypeId)
        {
            try
            {
                return LabelUtils.GetLabelForSpec(parameterTypeId);
            }
            catch
            {
                return parameterTypeId?.TypeId?.ToString();
            }
        }

        /// <summary>
        /// Drafting and Model have their own captions; any other value falls to the None caption.
        /// </summary>
        public static string GetFillPatternTargetTypeCaption(FillPatternTarget fpTarget)
        {
            switch (fpTarget)
            {
                case FillPatternTarget.Drafting:
                    return Resources.ContentLoader_View_FillPatternType_Drafting;
                case FillPatternTarget.Model:
                    return Resources.ContentLoader_View_FillPatternType_Model;
                default:
                    return Resources.ContentLoader_View_FillPatternType_None;
            }
        }

        /// <summary>
        /// Uses exact runtime type equality, so only these three classes qualify and not any
        /// subclass; the element must not be null.
        /// </summary>
        public static bool IsMaterialAsset(Element element)
        {
            Type targetType = element.GetType();
            return targetType == typeof(AppearanceAssetElement)
                   || targetType == typeof(PropertySetElement)
                   || targetType == typeof(FillPatternElement);
        }

        /// <summary>
        /// Reads the FAMILY_SHARED integer: a missing parameter or 0 means not shared and any other
        /// value means shared; a null family also gives false.
        /// </summary>
        public static bool IsSharedFamily(this Family family)
        {
            Parameter sharedParameter = family?.get_Parameter(BuiltInParameter.FAMILY_SHARED);
            if (sharedParameter == null || sharedParameter.AsInteger() == 0) return false;
            return true;
        }

        /// <summary>
        /// A workshared document reports the user-visible path of its central model, which for a
        /// local copy differs from its own PathName; other documents report PathName, and a null
        /// document gives null.
        /// </summary>
        public static string GetCentralFilePath(Document document)
        {
            string filePath = null;

            if (document?.IsWorkshared == true)
            {
                filePath = ModelPathUtils.ConvertModelPathToUserVisiblePath(document.GetWorksharingCentralModelPath());
            }
            else
            {
                filePath = document?.PathName;
            }
            return filePath;
        }
        /// <summary>
        /// Normalized form of GetCentralFilePath: the workshared branch maps a mapped drive letter
        /// back to the original path, and the other branch uses PathName_normalized.
        /// </summary>
        public static string GetCentralFilePath_normalized(this Document document)
        {
            string filePath = null;

            if (document?.IsWorkshared == true)
            {
                filePath = ConvertModelPathToUserVisiblePath_normalized(document);
            }
            else
            {
                filePath = document.PathName_normalized();
            }
            return filePath;
        }

        /// <summary>
        /// An empty central path is returned as is; a non-empty one goes through SoapCommonUtils
        /// drive normalization.
        /// </summary>
        public static string ConvertModelPathToUserVisiblePath_normalized(Document document)
        {
            var filePath = ModelPathUtils.ConvertModelPathToUserVisiblePath(document.GetWorksharingCentralModelPath());
            if (!string.IsNullOrEmpty(filePath))
            {
                filePath = SoapCommonUtils.ReplaceMappedDriveWithOriginal(filePath);
            }
            return filePath;
        }

        /// <summary>
        /// File name part of the central path, or of the document's own path when not workshared,
        /// so a full path ending in Tower.rvt gives "Tower.rvt". An empty path, as for a document
        /// never saved, falls back to the Title.
        /// </summary>
        public static string GetCentralFileName(this Document document)
        {
            string filePath = GetCentralFilePath(document);
            if (!string.IsNullOrEmpty(filePath))
            {
                return SoapCommonUtils.GetProjectPathFileInfo(filePath).Name;
            }
            return document.Title;
        }

        /// <summary>
        /// Null or empty names are invalid. Line styles are checked in built-in category mode when
        /// asked; the other listed property types use the full restricted set; shared parameters,
        /// fill patterns and any unlisted type are accepted without a check; a null type uses the
        /// full check. So "Wall:A" fails as a material name but passes as a fill pattern name.
        /// </summary>
        public static bool IsValidRevitName(this string name, PropertyType? propertyType, bool isBuiltInCategory = false)
        {
            if (!string.IsNullOrEmpty(name))
            {
                var isValidName = false;
                if (propertyType != null)
                {
                    switch ((PropertyType)propertyType)
                    {
                        case PropertyType.LineStyle:
                            {
                                isValidName = ValidateName(name, isBuiltInCategory);
                                break;
                            }
                        case PropertyType.ExternalFamily:
                        case PropertyType.SystemFamily:
                        case PropertyType.Material:
                        case PropertyType.LinePattern:
                        case PropertyType.Subcategory:
                        case PropertyType.ViewTemplate:
                        case PropertyType.ViewFilter:
                            {
                                isValidName = ValidateName(name);
                                break;
                            }
                        case PropertyType.SharedParameter:
                        case PropertyType.FillPattern:
                        default:
                            {
                                isValidName = true;
                                break;
                            }
                    }
                }
                else
                {
                    isValidName = ValidateName(name);
                }
                return isValidName;
            }
            return false;
        }

        /// <summary>
        /// Built-in category mode subtracts the angle brackets from the restricted set, so
        /// "&lt;Hidden&gt;" passes there but fails in normal mode. The set difference is recomputed
        /// for each character examined.
        /// </summary>
        internal static bool ValidateName(string name, bool isBuiltInCategory = false)
        {
            if (!isBuiltInCategory)
            {
                return !name.Any(x => restrictedCharacters.Contains(x));
            }
            else
            {
                return !name.Any(x => restrictedCharacters.Except(inBuiltNameCharacters).Contains(x));
            }
        }

        /// <summary>
        /// Equal only when both documents are live and both Title and PathName match ordinally; two
        /// unsaved documents with the same title and empty paths therefore compare equal.
        /// </summary>
        public static bool AreDocumentSame_ByTitleAndPath(this Document document1, Document document2)
        {
            if (document1?.IsValidObject == true)
            {
                if (document2?.IsValidObject == true)
                {
                    if (string.Equals(document1.Title, document2.Title))
                    {
                        if (string.Equals(document1.PathName, document2.PathName))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A view counts as a callout when its PARENT_VIEW parameter holds a real id; elements that
        /// are not views, and views without that parameter, give false.
        /// </summary>
        public static bool IsCalloutView(this Element element)
        {
            if (element is View view)
            {
                var parentViewId = view.get_Parameter(BuiltInParameter.PARENT_VIEW)?.AsElementId();
                if (parentViewId != null && parentViewId != ElementId.InvalidElementId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only for elements in the ViewerData category: it collects the views that depend on the
        /// element and returns the first whose Name equals the element's name. Any other element,
        /// or no name match, gives null.
        /// </summary>
        public static View GetRelatedViewByViewHandle(Document document, Element element)
        {
            if (element?.Category?.Id?.GetIdValue() == (long)BuiltInCategory.OST_ViewerData)
            {
                var viewHandleId = element.GetDependentElements(new ElementClassFilter(typeof(View)));
                var dependentViews = viewHandleId?.Select(x => document.GetElement(x));
                var dependentView = dependentViews?.FirstOrDefault(x => string.Equals(x?.Name, element?.Name));

                return dependentView as View;
            }
            return null;
        }

        /// <summary>
        /// True for a live document when the application has at least one of the electrical,
        /// mechanical or piping disciplines enabled.
        /// </summary>
        public static bool IsElectricalMechnicalOrPipingEnabled(Document document)
        {
            return document?.IsValidObject == true
                && (document.Application.IsElectricalEnabled
                    || document.Application.IsMechanicalEnabled
                    || document.Application.IsPipingEnabled);
        }

        /// <summary>
        /// Text longer than 25 characters is cut to its first 25 and gets "..." appended, so a
        /// 30-character string becomes 28 characters; text of 25 characters or fewer is returned
        /// unchanged.
        /// </summary>
        public static string GetSearchContentSubstring(string searchText)
        {
            var maxLength = 25;
            var contentToAdd = searchText;
            if (searchText.Length > maxLength)
            {
                contentToAdd = contentToAdd.Substring(0, maxLength) + "...";
            }
            return contentToAdd;
        }

        public static Tuple<string, string, long, DateTime> GetFileDetails_PathSizeDate(Document document)
        {
            // Returns the project path, the normalized file path, the size in bytes and the UTC
            // last write time. The project path comes from the session cache when it has one, else
            // from DocumentInformation. The tuple is only built when a file exists at the
            // normalized path, so a document without one on disk gives null.
            if (document?.IsValidObject == true)
            {
                var basicFileInfo = DocumentInformation.Create(document, null);
                var projectPath = SessionLightCache.Instance.GetProjectInfo(document, false, "GetFileDetails_PathSizeDate")?.ProjectPath
                    ?? basicFileInfo?.ProjectPath;

                var pathName = document.PathName_normalized();

                var sizeDate = GetFileDetails_PathSizeDate(pathName);
                if (sizeDate != null)
                {
                    return new Tuple<string, string, long, DateTime>(projectPath, pathName, sizeDate.Item1, sizeDate.Item2);
                }
            }
            return null;
        }

        public static WorksharedBasicInfo GetFileDetails_WorksharedDetails(this Document document)
        {
            // Takes one of two routes. For cloud models it finds the cached local copy in the
            // user's collaboration cache and reads its header; for other documents with a path it
            // reads the document's own file. Each route fills version GUID and number, the
            // all-changes-saved flag, size and date where it can, logging rather than failing at
            // each step; anything else returns null.
            if (document?.IsValidObject == true)
            {
                try
                {
                    if (IsBIM360Project(document))
                    {
                        ModelPath modelPath = null;
                        // Workshared cloud models use the central model path and others the cloud
                        // model path; either one carries the project and model GUIDs that name the
                        // cache folders below.
                        if (document.IsWorkshared)
                        {
                            modelPath = document.GetWorksharingCentralModelPath();
                        }
                        else
                        {
                            modelPath = document.GetCloudModelPath();
                            // The document cookie is only logged, to help trace cache lookups for
                            // non-workshared cloud models.
                            var projectCookie = MappingHelper.GetSoapDocumentCookie(document);
                            DiagnosticLogging.Instance.LogIfEnabled(() => "CollabCache - non worksharing BIM360 model. ProjectCookie: " + projectCookie + " in RevitUtils.GetFileDetails_WorksharedDetails");
                        }

                        if (modelPath != null)
                        {
                            // The cache is searched at LocalApplicationData, then Autodesk\Revit\
                            // plus VersionName\CollaborationCache, then a folder named by the
                            // login user id, then one named by the project GUID, which holds the
                            // model GUID plus ".rvt".
                            var collaborationCachePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                            var collabCachePath = @"Autodesk\Revit\" + document.Application.VersionName + @"\CollaborationCache";
                            var appLocalCollabCachePath = Path.Combine(collaborationCachePath, collabCachePath);
                            var projectGuid = modelPath.GetProjectGUID().ToString();
                            var modelGuid = modelPath.GetModelGUID().ToString();
                            var userId = document.Application.LoginUserId;
                            if (!string.IsNullOrEmpty(userId))
                            {
                                string userFolder = null;
                                // The user folder is taken only when exactly one directory
                                // matches; no match is logged, and more than one is left
                                // unresolved, so the method ends with null.
                                var subDirectories = Directory.GetDirectories(appLocalCollabCachePath, userId, SearchOption.TopDirectoryOnly);
                                if (subDirectories.Count() == 0)
                                {
                                    DiagnosticLogging.Instance.LogIfEnabled(() => "CollabCache - user folder not found. UserId: " + userId + " in RevitUtils.GetFileDetails_WorksharedDetails");
                                }
                                else if (subDirectories.Count() == 1)//only one is expected; others are suspect
                                {
                                    userFolder = subDirectories.FirstOrDefault();
                                }

                                if (!string.IsNullOrEmpty(userFolder))
                                {
                                    var projectFolders = Directory.GetDirectories(userFolder, projectGuid, SearchOption.TopDirectoryOnly);
                                    // A count other than one is only logged; every matching
                                    // project folder is still searched in turn.
                                    if (projectFolders.Count() != 1)
                                    {
                                        DiagnosticLogging.Instance.LogIfEnabled(() =>"CollabCache - multiple matching project folder. Count: " + projectFolders.Count() + " inRevitUtils.GetFileDetails_WorksharedDetails");
                                    }

                                    string projectFile = null;
                                    var projectFileName = modelGuid + ".rvt";
                                    // Stops at the first project folder that contains the model
                                    // file and takes the first file found there.
                                    foreach (var folder in projectFolders)
                                    {
                                        var projectFilesNames = Directory.GetFiles(folder, projectFileName, SearchOption.TopDirectoryOnly);
                                        if (projectFolders.Count() != 1)
                                        {
                                            var message = "CollabCache - multiple matching project files. Count: ";
                                            var count = projectFilesNames.Count();
                                            if (count > 1)
                                            {
                                                message += count + " Files: " + string.Join(";", projectFilesNames);
                                            }
                                            else
                                            {
                                                message += "0";
                                            }
                                            DiagnosticLogging.Instance.LogIfEnabled(() => message + ". In GetFileDetails_WorksharedDetails");
                                        }

                                        if (projectFilesNames.Count() > 0)
                                        {
                                            projectFile = projectFilesNames.FirstOrDefault();
                                            break;
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(projectFile))
                                    {
                                        // Once the cached file is found, a result is returned even
                                        // if its header cannot be read, so callers may receive
                                        // size and date with the version fields left at their
                                        // defaults.
                                        var basicInfo = new WorksharedBasicInfo();
                                        bool allLocalChangesSavedToCentral = false;
                                        BasicFileInfo basicFileInfo = null;
                                        try
                                        {
                                            basicFileInfo = DocumentInformation.ExtractBasicFileInfo(document, projectFile);
                                            try
                                            {
                                                // Read in its own try so a failure on this one
                                                // property keeps the rest of the header that was
                                                // already extracted.
                                                allLocalChangesSavedToCentral = basicFileInfo.AllLocalChangesSavedToCentral;
                                            }
                                            catch (Exception ex1)
                                            {
                                                DiagnosticLogging.Instance.LogIfEnabled(() => "GetFileDetails_WorksharedDetails 4 - cannot access AllLocalChangesSavedToCentral for BIM360 project - ex1: " + ex1.AllDetails());
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DiagnosticLogging.Instance.LogIfEnabled(() => "GetFileDetails_WorksharedDetails 5 - cannot extract basic from for local BIM360 project - ex: " + ex.AllDetails());
                                        }

                                        try
                                        {
                                            var sizeDate = GetFileDetails_PathSizeDate(projectFile);
                                            basicInfo.FileSize = sizeDate?.Item1;
                                            basicInfo.FileModifiedDate = sizeDate?.Item2;
                                        }
                                        catch (Exception ex)
                                        {
                                            DiagnosticLogging.Instance.LogIfEnabled(() => "GetFileDetails_WorksharedDetails 6 - cannot extract size and date for BIM360 project - ex: " + ex.AllDetails());
                                        }

                                        // Version details are set only when the header was read;
                                        // otherwise LocalFileVersionInfo stays null and the saved
                                        // flag stays false.
                                        if (basicFileInfo != null)
                                        {
                                            basicInfo.LocalFileVersionInfo = new WorksharedBasicInfo.VersionInfo
                                            {
                                                VersionGuid = basicFileInfo.LatestCentralEpisodeGUID.ToString() ?? "---",
                                                VersionNumber = basicFileInfo.LatestCentralVersion
                                            };
                                            basicInfo.AllLocalChangesSavedToCentral = allLocalChangesSavedToCentral;
                                        }

                                        return basicInfo;
                                    }
                                    else
                                    {
                                        DiagnosticLogging.Instance.LogIfEnabled(() => "CollabCache - project file not found. ProjectGuid: " + projectGuid + " in RevitUtils.GetFileDetails_WorksharedDetails");
                                    }
                                }
                            }
                            else
                            {
                                DiagnosticLogging.Instance.LogIfEnabled(() => "CollabCache - userid is blank. In RevitUtils.GetFileDetails_WorksharedDetails");
                            }
                        }
                        else
                        {
                            DiagnosticLogging.Instance.LogIfEnabled(() => "CollabCache - ModelPath is null. In RevitUtils.GetFileDetails_WorksharedDetails");
                        }
                    }
                    else if (!string.IsNullOrEmpty(document.PathName_normalized()))
                    {
                        // Non-cloud route, taken only when the document has a normalized path; the
                        // header is read from the document itself rather than from a cache file.
                        var basicInfo = new WorksharedBasicInfo();
                        var allLocalChangesSavedToCentral = false;
                        BasicFileInfo basicFileInfo = null;
                        try
                        {
                            basicFileInfo = DocumentInformation.ExtractBasicFileInfo(document);
                            try
                            {
                                allLocalChangesSavedToCentral = basicFileInfo?.AllLocalChangesSavedToCentral ?? false;
                            }
                            catch (Exception ex)
                            {
                                DiagnosticLogging.Instance.LogIfEnabled(() => "GetFileDetails_WorksharedDetails 1 - cannot access AllLocalChangesSavedToCentral - ex" + ex.AllDetails());
                            }
                        }
                        catch (Exception ex)
                        {
                            DiagnosticLogging.Instance.LogIfEnabled(() => "GetFileDetails_WorksharedDetails 2 - cannot extract basic from for local - ex" + ex.AllDetails());
                        }

                        if (basicFileInfo != null)
                        {
                            basicInfo.LocalFileVersionInfo = new WorksharedBasicInfo.VersionInfo
                            {
                                VersionGuid = basicFileInfo.LatestCentralEpisodeGUID.ToString() ?? "---",
                                VersionNumber = basicFileInfo.LatestCentralVersion
                            };
                            basicInfo.AllLocalChangesSavedToCentral = allLocalChangesSavedToCentral;
                        }

                        try
                        {
                            var sizeDate = GetFileDetails_PathSizeDate(document.PathName_normalized());
                            basicInfo.FileSize = sizeDate?.Item1;
                            basicInfo.FileModifiedDate = sizeDate?.Item2;
                        }
                        catch (Exception ex)
                        {
                            DiagnosticLogging.Instance.LogIfEnabled(() => "GetFileDetails_WorksharedDetails 3 - cannot extract size and date for local project - ex: " + ex.AllDetails());
                        }

                        return basicInfo;
                    }
                }
                catch (Exception ex)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandle exception in RevitUtils.GetFileDetails_WorksharedDetails for document: " + (document?.Title ?? "null document") + " Ex: " + ex.AllDetails());
                }
            }
            return null;
        }

        public static Tuple<long, DateTime> GetFileDetails_PathSizeDate(string filePath)
        {
            // Size in bytes and last write time in UTC for an existing file; a null, empty or
            // missing path, or any I/O exception, gives null.
            try
            {
                var path = filePath;
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    var projectInfo = SystemUtils.GetFileInfo(path);
                    if (projectInfo != null && projectInfo.Exists)
                    {
                        return new Tuple<long, DateTime>(projectInfo.Length, projectInfo.LastWriteTimeUtc);
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        public static void NudgeElement(Element element)
        {
            // Moves the element one inch along X and back, 1/12 of a foot in Revit's internal
            // length unit, so the net position is unchanged although the element has been edited.
            // A pinned element is unpinned for the moves and pinned again. Elements without a
            // Location are left alone, and the call needs an open transaction.
            var pinned = element.Pinned;

            if (element.Location != null)
            {
                if (pinned)
                    element.Pinned = false;
                element.Location.Move(XYZ.BasisX / 12.0);
                element.Location.Move(-XYZ.BasisX / 12.0);
                if (pinned)
                    element.Pinned = true;
            }
        }

        public static string GetFamilyFileNameWithExtension(this string famName)
        {
            // Appends the family suffix from resources unless the name already ends with it.
            string familyName = famName;
            if (!StringUtils.StringEndsWith(familyName, Resources.Common_FamilySuffix, true))
            {
                familyName += Resources.Common_FamilySuffix;
            }
            return familyName;
        }

        public static string GetFamilyFileNameWithoutExtension(string famNameWithExtension)
        {
            // Removes the last four characters when the name ends with the family suffix; the cut
            // length is fixed at four, so it only matches a suffix of that length.
            if (StringUtils.StringEndsWith(famNameWithExtension, Resources.Common_FamilySuffix, true))
            {
                famNameWithExtension = famNameWithExtension.Substring(0, famNameWithExtension.Length - 4);
            }
            return famNameWithExtension;
        }

        public static void SaveFamily(this Document ownerDocument, Family family, string familyFilePath)
        {
            // Only editable families are saved. The open check runs before EditFamily, which
            // itself opens the family document; afterwards a family that was not open before is
            // closed without saving again, while one already open stays open. SaveAs overwrites
            // the target file and keeps at most one backup.
            if (family.IsEditable)
            {
                bool familyIsOpen = IsFamilyOpenInRevitUI(ownerDocument, family.Name);
                Document document = ownerDocument.EditFamily(family);
                document.SaveAs(familyFilePath, new SaveAsOptions { OverwriteExistingFile = true, MaximumBackups = 1 });
                if (!familyIsOpen)
                    document.Close(false);
            }
        }

        public static bool CanAccessCategoryMaterial(Category cat)
        {
            // True only when the category's material and that material's document are live; a null
            // category, no material, or an exception while reading them gives false.
            try
            {
                if (cat != null && cat.Material?.Document?.IsValidObject == true)
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        public static T GetItemWithSuperiorName<T>(Func<T, string> nameAccessor,
                                                   IEnumerable<T> itemList,
                                                   params T[] otherItems) where T : class
        {
            // ToList copies itemList, so AddRange below extends the copy and never the caller's
            // collection.
            var list = itemList?.ToList();
            if (list == null)
            {
                list = otherItems?.ToList();
            }
            else if (otherItems != null && otherItems.Any())
            {
                list.AddRange(otherItems);
            }

            // Returns the item whose name sorts first in descending order by the default string
            // comparer, so from "Type 1", "Type 2" and "Type 10" it returns "Type 2", because
            // names compare as text, not as numbers. An empty or null combined list gives null.
            if (list?.Any() == true)
            {
                return (
                       from x in list
                       orderby nameAccessor(x) descending
                       select x
                       ).FirstOrDefault();
            }
            return null;
        }

        public static bool IsFamilyAnnotationCategoryType(Document familyDocument)
        {
            // True when the owner family's category is an annotation category; a missing owner
            // family or category gives false.
            return familyDocument.OwnerFamily?.FamilyCategory?.CategoryType == CategoryType.Annotation;
        }

        public static Category GetElementCategory(Element element)
        {
            try
            {
                // Any exception from reading Category is swallowed and gives null.
                return element?.Category;
            }
            catch
            {
            }
            return null;
        }

        public static bool ElementExists(Document document, string uniqueId)
        {
            // The check requires a valid document and a non-null result from GetElement.
            return document?.IsValidObject == true && document.GetElement(uniqueId) != null;
        }

        public static Element GetElement(Document document, string uniqueId)
        {
            // Returns the element for a unique id only when both the document and the element are
            // live; a missing element or any exception gives null.
            try
            {
                if (document?.IsValidObject == true)
                {
                    var element = document.GetElement(uniqueId);
                    if (element?.IsValidObject == true)
                    {
                        return element;
                    }
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        public static void ShowInProject(Document document, List<ElementId> elementIds)
        {
            // For a single element that belongs to a legend view, switches to that legend and
            // selects the element. Otherwise every id is shown with ShowElements and then
            // selected. A null or no longer valid document, or a null list, does nothing.
            if (document?.IsValidObject == true
                && elementIds != null)
            {
                if (elementIds?.Count == 1)
                {
                    var element = document.GetElement(elementIds[0]);
                    var legend = isElementInALegendView(document, element);
                    if (legend != null)
                    {
                        var uiDocument = new UIDocument(document);
                        uiDocument.RequestViewChange(legend);
                        uiDocument.Selection.SetElementIds(elementIds);
                        return;
                    }
                }

                var uiDoc = new UIDocument(document);
                if (uiDoc != null)
                {
                    uiDoc.ShowElements(elementIds);
                    uiDoc.Selection.SetElementIds(elementIds);
                } 
            }
        }

        private static View isElementInALegendView(Document document, Element element)
        {
            // Returns the element's owner view when that view is a legend; an element with no
            // owner view, or one owned by another view type, gives null.
            if (element.OwnerViewId != null
                && element.OwnerViewId != ElementId.InvalidElementId)
            {
                var view = document.GetElement(element.OwnerViewId) as View;
                if (view != null && view.ViewType == ViewType.Legend)
                {
                    return view;
                }
            }
            return null;
        }

        public static Category GetFamilyHostCategory(this Document document)
        {
            // For a family document, reads the host concept's display string and maps Wall, Roof,
            // Ceiling and Floor, ignoring case, to their built-in categories. Any other host, a
            // missing parameter, or a project document gives null.
            if (document.IsFamilyDocument)
            {
                var hostParameter = document.OwnerFamily?.get_Parameter(BuiltInParameter.FAMILY_HOST_CONCEPT_NAME)?.AsValueString();

                if (string.Equals(hostParameter, "Wall", StringComparison.InvariantCultureIgnoreCase))
                {
                    return document.Settings.Categories[BuiltInCategory.OST_Walls];
                }

                if (string.Equals(hostParameter, "Roof", StringComparison.InvariantCultureIgnoreCase))
                {
                    return document.Settings.Categories[BuiltInCategory.OST_Roofs];
                }

                if (string.Equals(hostParameter, "Ceiling", StringComparison.InvariantCultureIgnoreCase))
                {
                    return document.Settings.Categories[BuiltInCategory.OST_Ceilings];
                }

                if (string.Equals(hostParameter, "Floor", StringComparison.InvariantCultureIgnoreCase))
                {
                    return document.Settings.Categories[BuiltInCategory.OST_Floors];
                }
            }
            return null;
        }

        public static bool IsBIM360Project(Document document)
        {
            // True when the document is live and IsModelInCloud reports it; an invalid document or
            // any exception gives false.
            try
            {
                if (document?.IsValidObject == true)
                {
                    return document.IsModelInCloud;
                }
            }
            catch
            {
            }
            return false;
        }

        public static long GetBIM360LocalFileSize(Document document)
        {
            // Finds the cached local copy of a cloud model by searching the collaboration cache
            // folder and all its subfolders for the GUID plus ".rvt", skipping any path containing
            // CentralCache, and returns the first match's size. The file name uses
            // WorksharingCentralGUID for workshared models and the cloud model GUID otherwise. No
            // match, a local document or any exception gives 0.
            if (IsBIM360Project(document))
            {
                try
                {
                    string projectGUID;
                    if (document.IsWorkshared)
                    {
                        projectGUID = ModelPathUtils.ConvertModelPathToUserVisiblePath(document.GetWorksharingCentralModelPath());
                    }
                    else
                    {
                        projectGUID = ModelPathUtils.ConvertModelPathToUserVisiblePath(document.GetCloudModelPath());
                    }
                    // This folder name is built from VersionNumber with a fixed prefix, while
                    // GetFileDetails_WorksharedDetails builds its folder from VersionName.
                    string collaborationCachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                                                 "Autodesk\\Revit\\Autodesk Revit " + document.Application.VersionNumber + "\\CollaborationCache");
                    string projectPath = "";

                    if (document.IsWorkshared)
                    {
                        projectPath = document.WorksharingCentralGUID.ToString() + ".rvt";
                    }
                    else
                    {
                        projectPath = document.GetCloudModelPath().GetModelGUID().ToString() + ".rvt";
                    }

                    var fileTaskInformationName = Directory.GetFiles(collaborationCachePath, projectPath, SearchOption.AllDirectories)
                                                                      .Where(c => !c.Contains("CentralCache")).ToArray();
                    if (fileTaskInformationName.Length != 0)
                    {
                        return SystemUtils.GetFileSize(fileTaskInformationName[0]);
                    }
                }
                catch
                {
                }
            }
            return 0;
        }

        public static IEnumerable<ElementId> GetDependentElements(Document document, IEnumerable<ElementId> elementsToInspect,
                                                                 bool skipDeletingCheckedoutElements, out bool anyNonDeletable,
                                                                 out IList<ElementId> nonDeletables, bool removeElementsToInspect = true)
        {
            // Passes straight to ElementRelationUtils; anyNonDeletable and nonDeletables are
            // filled by that call.
            return ElementRelationUtils.GetDependentElements(document, elementsToInspect,
                                                             skipDeletingCheckedoutElements, out anyNonDeletable,
                                                             out nonDeletables, removeElementsToInspect);
        }

        public static IEnumerable<ElementId> GetDependentElements_OnlyDeleted(Document document, IEnumerable<ElementId> elementsToInspect, bool removeElementsToInspect = true)
        {
            // Passes straight to ElementRelationUtils with the same removeElementsToInspect
            // default.
            return ElementRelationUtils.GetDependentElements_OnlyDeleted(document, elementsToInspect, removeElementsToInspect);
        }

        public static IEnumerable<ElementId> GetDependentElements_Light(Document document, ElementId elementIdToInspect)
        {
            // Passes straight to ElementRelationUtils for a single id.
            return ElementRelationUtils.GetDependentElements_Light(document, elementIdToInspect);
        }

        public static bool IsFamilyWithElevationMarkParamSetToPointer(Element element)
        {
            // Accepts a FamilySymbol, which is resolved to its Family, or a Family itself; other
            // elements, or a family without this parameter, give false.
            Family family = null;
            if (element is FamilySymbol symbol)
            {
                family = symbol?.Family;
            }

            family = family ?? element as Family;
            if (family != null)
            {
                var valueElement = family.get_Parameter(BuiltInParameter.ISVIEW_FAMILY_KEYNOTE_ELEVATIONTYPE_PARAM);
                if (valueElement != null)
                {
                    return valueElement?.AsInteger() == 0;//0 - First parameter means pointer. 1 Second Parameter means arrow
                }
            }
            return false;
        }
        public static bool IsHalftoneUnderlayElement(Element element)
        {
            // Matches by exact, case-sensitive element name on a live element.
            return element?.IsValidObject == true && string.Equals(element.Name, "Halftone and Underlay Settings");
        }
        public static bool IsProjectPhaseInformationElement(Element element)
        {
            // Matches by exact, case-sensitive element name on a live element.
            return element?.IsValidObject == true && string.Equals(element.Name, "Project Phase Information");
        }

        public static bool SkipFamilyFromScanningAndProcessing(this string familyName)
        {
            // Null or empty names, and three family names matched exactly and case-sensitively,
            // are skipped; every other name is scanned and processed.
            if (string.IsNullOrEmpty(familyName))
            {
                return true;
            }
            if (string.Equals(familyName, "Section Head - Min") || string.Equals(familyName, "Level Head - Upgrade") || string.Equals(familyName, "Section Tail - Upgrade"))
            {
                return true;
            }
            return false;
        }

        public static bool IsSheetOrViewList(View view)
        {
            // Scans the schedule's parameters for SCHEDULE_FILTER_BY_SHEET and returns true when
            // it is absent; views that are not schedules give false.
            if (view is ViewSchedule)
            {
                Parameter parameter = null;
                foreach (Parameter item in (view as ViewSchedule)?.Parameters)
                {
                    var value = item?.Id.GetIdValue();
                    if (value == (long)BuiltInParameter.SCHEDULE_FILTER_BY_SHEET)
                    {
                        parameter = item;
                        break;
                    }
                }

                return parameter == null;
            }

            return false;
        }

        public static bool IsCentralModel(string filePath)
        {
            // True only when the file header says the file is both workshared and central; a file
            // that cannot be read gives false.
            try
            {
                var fileInfo = DocumentInformation.ExtractBasicFileInfo(filePath);
                if (fileInfo != null)
                {
                    return fileInfo.IsWorkshared && fileInfo.IsCentral;
                }
            }
            catch
            {
            }
            return false;
        }

        public static bool IsCentralModel(this Document document)
        {
            // For a workshared document whose header says central, it also requires the document's
            // own path to equal the central path, ignoring case, so a local copy is not taken for
            // the central model. Any exception gives false.
            if (document?.IsWorkshared == true)
            {
                try
                {
                    var fileInfo = DocumentInformation.ExtractBasicFileInfo(document);
                    if ((fileInfo?.IsCentral ?? false))
                    {
                        string centralPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(document.GetWorksharingCentralModelPath());
                        if (string.Equals(document.PathName, centralPath, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }

            return false;
        }

        public static bool IsCheckedoutByOthers(this Document document, ElementId id)
        {
            // A document that is not workshared is never checked out by others; otherwise
            // WorksharingUtils reports the element's checkout status.
            return document.IsWorkshared && WorksharingUtils.GetCheckoutStatus(document, id) == CheckoutStatus.OwnedByOtherUser;
        }

        public static List<ElementId> TryCheckoutElements(this Document document, IEnumerable<ElementId> idList)
        {
            // Returns the ids Revit actually checked out. In a document that is not workshared, a
            // null one included, every id counts as available and the whole list comes back. Null
            // or empty input, or an exception during checkout, gives null, which callers must tell
            // apart from an empty list.
            if (idList != null && idList.Any())
            {
                if (document?.IsWorkshared == true)
                {
                    try
                    {
                        return WorksharingUtils.CheckoutElements(document, idList.ToList()).ToList();
                    }
                    catch
                    {
                    }
                }
                else
                {
                    return idList.ToList();
                }
            }

            return null;
        }

        public static bool CheckoutElement(Document document, ElementId id)
        {
            // A document that is not workshared always succeeds; otherwise success means the id is
            // among those returned. The document must not be null.
            if (document.IsWorkshared)
            {
                try
                {
                    return WorksharingUtils.CheckoutElements(document, new List<ElementId> { id }).Contains(id);
                }
                catch
                {
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        public static bool CheckoutFamilyWorkset(Document document, Family family)
        {
            // The family counts as ready without checkout when the document is not workshared, the
            // family is null or invalid, it is current with central, or the central model has not
            // been saved. Only then is the family's workset checked out, and the answer is whether
            // that workset came back. An exception gives false.
            if (document.IsWorkshared && family?.IsValidObject == true)
            {
                try
                {
                    var worksetId = family.WorksetId;

                    if (WorksharingUtils.GetModelUpdatesStatus(document, family.Id) == ModelUpdatesStatus.CurrentWithCentral)
                    {
                        return true;
                    }

                    if (!DocumentInformation.IsCentralSaved(document))
                    {
                        return true;
                    }

                    return WorksharingUtils.CheckoutWorksets(document, new[] { worksetId }).Contains(worksetId);
                }
                catch
                {
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        public static List<WorksetId> CheckoutWorkset(Document document, List<WorksetId> worksetIds)
        {
            // Returns the worksets Revit checked out; a document that is not workshared, or an
            // exception, gives an empty list.
            if (document?.IsWorkshared == true)
            {
                try
                {
                    return WorksharingUtils.CheckoutWorksets(document, worksetIds)?.ToList();
                }
                catch
                {
                }
            }

            return new List<WorksetId>();
        }

        public static bool ShowRevitCheckoutPromptIfCheckedout(Document document, List<Element> elementList)
        {
            bool result;
            // Probes editability by appending spaces and a dot to every element's name inside a
            // transaction and committing it, so any checkout conflict surfaces at that commit. The
            // surrounding group is then rolled back, so no rename survives. Documents that are not
            // workshared return true untouched; no transaction may be open when this is called.
            if (document.IsWorkshared)
            {
                using (TransactionGroup trd = new TransactionGroup(document))
                {
                    trd.Start("Temparory Guardian Transaction Group");
                    using (Transaction tr = new Transaction(document))
                    {
                        tr.Start("Temparory Guardian Transaction Group");
                        foreach (Element element in elementList)
                        {
                            element.Name += "     .";
                        }
                        // The commit status is the answer: Committed means every rename was
                        // accepted.
                        result = tr.Commit() == TransactionStatus.Committed;
                    }
                    // Rolling back the group undoes the inner transaction even though it was
                    // committed.
                    trd.RollBack();
                }
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Groups of view types for labeling and sorting; values start at 1000, and
        /// GetViewTypeGroup maps each ViewType to one group or to none.
        /// </summary>
        public enum ViewTypeGroup
        {
            ThreeDAndWalkThroughs = 1000,
            CeilingPlans = 1001,
            ElevationSectionDetailViews = 1002,
            FloorStructuralAreaPlan = 1003,
            Schedule = 1004,
            RenderingDraftingView = 1005,
            Legends = 1006,
        }

        public static ViewTypeGroup? GetViewTypeGroup(this ViewType viewType)
        {
            // Browsers, Undefined, sheets, reports, engineering plans, panel and column schedules,
            // systems analysis reports and Internal have no group and give null. Any ViewType
            // without a case falls to Schedule.
            switch (viewType)
            {
                case ViewType.Undefined:
                case ViewType.ProjectBrowser:
                case ViewType.SystemBrowser:
                        return null;
                case ViewType.FloorPlan:
                case ViewType.AreaPlan:
                    return ViewTypeGroup.FloorStructuralAreaPlan;

                case ViewType.CeilingPlan:
                    return ViewTypeGroup.CeilingPlans;

                case ViewType.Elevation:
                case ViewType.Section:
                case ViewType.Detail:
                    return ViewTypeGroup.ElevationSectionDetailViews;

                case ViewType.ThreeD:
                case ViewType.Walkthrough:
                    return ViewTypeGroup.ThreeDAndWalkThroughs;

                case ViewType.Schedule:
                    return ViewTypeGroup.Schedule;

                case ViewType.DraftingView:
                case ViewType.Rendering:
                    return ViewTypeGroup.RenderingDraftingView;

                case ViewType.Legend:
                    return ViewTypeGroup.Legends;

                case ViewType.DrawingSheet:
                case ViewType.Report:
                case ViewType.EngineeringPlan:
                case ViewType.CostReport:
                case ViewType.LoadsReport:
                case ViewType.PresureLossReport:
                case ViewType.ColumnSchedule:
                case ViewType.PanelSchedule:
                case ViewType.SystemsAnalysisReport:
                    return null;

                case ViewType.Internal:
                    return null;

                default:
                    return ViewTypeGroup.Schedule;
            }
        }

        public static string GetViewTypeGroupLabel(this ViewTypeGroup viewTypegGroup)
        {
            // English labels for each group; RenderingDraftingView is labeled "Rendering" only,
            // and a value outside the enum gives "Other View Types".
            switch (viewTypegGroup)
            {
                case ViewTypeGroup.ThreeDAndWalkThroughs:
                    return "3D Views, Walkthroughs";
                case ViewTypeGroup.CeilingPlans:
                    return "Ceiling Plans";
                case ViewTypeGroup.ElevationSectionDetailViews:
                    return "Elevations, Sections, Detail Views";
                case ViewTypeGroup.FloorStructuralAreaPlan:
                    return "Floor, Structural, Area Plans";
                case ViewTypeGroup.Schedule:
                    return "Schedule";
                case ViewTypeGroup.RenderingDraftingView:
                    return "Rendering";
                case ViewTypeGroup.Legends:
                    return "Legends";
                default:
                    return "Other View Types";
            }
        }

        public static string GetViewTypeLabel(this ViewType viewType)
        {
            // English label per ViewType; Walkthrough shares the 3D View label, and a type without
            // a case is labeled "Schedule", matching the default of GetViewTypeGroup.
            switch (viewType)
            {
                case ViewType.Undefined:
                    return "Undefined";

                case ViewType.ProjectBrowser:
                    return "Project Browser";

                case ViewType.SystemBrowser:
                    return "System Browser";

                case ViewType.Internal:
                    return "Internal";

                case ViewType.FloorPlan:
                    return "Floor Plan";

                case ViewType.AreaPlan:
                    return "Area Plan";

                case ViewType.CeilingPlan:
                    return "Ceiling Plan";

                case ViewType.Elevation:
                    return "Elevation";

                case ViewType.Section:
                    return "Section";

                case ViewType.Detail:
                    return "Detail";

                case ViewType.ThreeD:
                    return "3D View";

                case ViewType.Walkthrough:
                    return "3D View";

                case ViewType.DraftingView:
                    return "Drafting View";

                case ViewType.Rendering:
                    return "Rendering";

                case ViewType.Legend:
                    return "Legend";

                case ViewType.DrawingSheet:
                    return "Drawing Sheet";

                case ViewType.Report:
                    return "Report";

                case ViewType.EngineeringPlan:
                    return "Engineering Plan";

                case ViewType.CostReport:
                    return "Cost Report";

                case ViewType.LoadsReport:
                    return "Loads Report";

                case ViewType.PresureLossReport:
                    return "Presure Loss Report";

                case ViewType.ColumnSchedule:
                    return "Column Schedule";

                case ViewType.PanelSchedule:
                    return "Panel Schedule";

                case ViewType.SystemsAnalysisReport:
                    return "Systems Analysis Report";

                default:
                    return "Schedule";
            }
        }

        public static IEnumerable<ElementId> GetLoadClassifications(FamilyInstance e)
        {
            // Lazily yields the id of each load classification named by the instance's electrical
            // systems. LoadClassifications holds names separated by semicolons, each matched
            // exactly against the document's load classifications. Unmatched names are skipped, a
            // name used by two systems is yielded twice, and the classification list is fetched
            // again for each name.
            var systems = e.MEPModel?.GetElectricalSystems();
            if (systems != null)
            {
                foreach (ElectricalSystem system in systems)
                {
                    var valueString = system.LoadClassifications;
                    if (!string.IsNullOrEmpty(valueString))
                    {
                        var classificationsInString = valueString.Split(new[] { ';' }, StringSplitOptions.None);
                        foreach (var classification in classificationsInString)
                        {
                            var classificationId = ElementStore.GetAllLoadClassifications(e.Document, true, null, false).FirstOrDefault(x => string.Equals(x?.Name, classification))?.Id;
                            if (classificationId != null)
                            {
                                yield return classificationId;
                            }
                        }
                    }
                }
            }
        }

        public static IEnumerable<ElementId> GetAssociatedSharedParameters(Document famDoc, FamilyParameter familyParameter)
        {
            // Lazily yields the ids of associated parameters that resolve to a
            // SharedParameterElement in the family document; other associated parameters are
            // skipped, and a null family parameter yields nothing.
            if (familyParameter != null)
            {
                foreach (Parameter parameter in familyParameter.AssociatedParameters)
                {
                    if ((famDoc.GetElement(parameter.Id) as SharedParameterElement) is SharedParameterElement sharedParameterDefinition)
                    {
                        yield return sharedParameterDefinition.Id;
                    }
                }
            }
        }

        public static FamilyParameter GetDimensionLabelParameter(Dimension dimension)
        {
            // Returns the dimension's family label parameter, or null when reading it throws.
            try
            {
                return dimension.FamilyLabel;
            }
            catch
            {
            }
            return null;
        }
        public static bool SetDimensionLabelParameter(Dimension dimension, ElementId sharedParameterElementId)
        {
            // Sets the label only when the dimension already has one: the id is resolved to a
            // SharedParameterElement in the dimension's own document and passed to the other
            // overload. Any failure gives false, and the change needs an open transaction.
            try
            {
                if (dimension.FamilyLabel != null)
                {
                    var document = dimension.Document;
                    if (document.IsValidObject)
                    {
                        var sharedParameterElement = document.GetElement(sharedParameterElementId) as SharedParameterElement;
                        return SetDimensionLabelParameter(dimension, sharedParameterElement);
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        public static bool SetDimensionLabelParameter(Dimension dimension, SharedParameterElement sharedParameterElement)
        {
            // Finds the family parameter backed by the shared parameter and assigns it as the
            // label; false when none matches or Revit throws on the assignment.
            try
            {
                if (sharedParameterElement != null)
                {
                    var parameter = GetFamilyParameterMatchingSharedParameter(sharedParameterElement);
                    if (parameter != null)
                    {
                        dimension.FamilyLabel = parameter;
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static FamilyParameter GetFamilyParameterMatchingSharedParameter(SharedParameterElement sharedParameterElement)
        {
            // Matches the family manager's parameters by comparing GUID text with the shared
            // parameter's GuidValue and returns the first match; an invalid element or no match
            // gives null.
            if (sharedParameterElement?.IsValidObject == true)
            {
                return ElementStore.GetAllFamilyManager_Parameters(sharedParameterElement.Document, false, null)
                                             .FirstOrDefault(x => string.Equals(x.GUID.ToString(),
                                             sharedParameterElement.GuidValue.ToString()));
            }
            return null;
        }

        /// <param name="selectedPatternList">Contain list of all selected Items</param>
        public static bool IsPropertyNameMatchedInProject(List<IPropertyItem> selectedPatternList)
        {
            // Collects items whose name equals their counterpart's name, ignoring case: the
            // same-name counterpart for local items, the syncable counterpart for linked ones. The
            // first two matches are listed by name and a third adds "Etc.", after which further
            // matches are ignored; so for matches A, B, C and D the text lists A and B, then Etc.
            // Anything listed shows a warning and returns true.
            int count = 0;
            bool stopLoop = false;
            bool hasNameMatching = false;
            string propertyNameMatched = string.Empty;
            string counterPartName = string.Empty;
            selectedPatternList.ForEach(x =>
            {
                if (!x.IsLinked)
                {
                    counterPartName = x?.CounterpartWithSameName?.Name;
                }
                else
                {
                    counterPartName = x?.CounterpartSyncableItem?.Name;
                }
                // An item with no name and no counterpart also counts as a match, since two nulls
                // compare equal.
                hasNameMatching = string.Equals(x?.Name, counterPartName, StringComparison.OrdinalIgnoreCase);

                if (hasNameMatching && !stopLoop)
                {
                    if (++count > 2)
                    {
                        propertyNameMatched += Environment.NewLine + "   Etc.";
                        if (!stopLoop)
                        {
                            stopLoop = true;
                        }
                    }
                    else
                    {
                        propertyNameMatched += Environment.NewLine + "   - " + x.Name;
                    }
                }
            });
            if (!string.IsNullOrWhiteSpace(propertyNameMatched))
            {
                MessageDialog.ShowOKDialog($"{Resources.CloudPattern_PropertyNameMatching_Message}{propertyNameMatched}", MessageDialogStyle.Warning);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Raised by OpenFamilyInUI for the duration of its work and lowered in its finally block,
        /// whether or not opening succeeded.
        /// </summary>
        public static bool OPENING_FAMILY_VIA_CODE { get; set; }

        /// <summary>
        /// Held false while OpenFamilyInUI runs and set back to true when it finishes, on success
        /// or failure.
        /// </summary>
        public static bool OPENING_FAMILY_VIA_CODE_CLOSENONDEFAULT { get; set; }

        public static void OpenFamilyInUI(Document currentDocument, Family family)
        {
            // Opens the family for editing, chooses a view, frames the first selectable annotation
            // or model element in it with nothing left selected, then asks the UI to switch to
            // that view. All exceptions are swallowed, so the caller gets no signal of failure.
            try
            {
                OPENING_FAMILY_VIA_CODE = true;
                OPENING_FAMILY_VIA_CODE_CLOSENONDEFAULT = false;

                // EditFamily cannot be called while a transaction is open in the owning document.
                var newDocument = currentDocument.EditFamily(family);
                var newDocUiDocument = new UIDocument(newDocument);

                // The preview view from the family's preview settings is used; when the settings
                // or their id are null, the first view instance ElementStore returns is used
                // instead.
                var previewViewId = newDocument.GetDocumentPreviewSettings()?.PreviewViewId
                                    ?? ElementStore.GetAllViewInstances(newDocument, false, null, false, true)?.FirstOrDefault()?.Id;
                var selectableInViewFilter = new Autodesk.Revit.UI.Selection.SelectableInViewFilter(newDocument, previewViewId);
                // Picks the first non-type element that is selectable in that view and whose
                // category is annotation or model, skipping elements without a category.
                var p0Element = new FilteredElementCollector(newDocument, previewViewId)
                                .WhereElementIsNotElementType()
                                .WherePasses(selectableInViewFilter)
                                .Where(x => x.Category?.CategoryType != null
                                            ).FirstOrDefault(x => x.Category.CategoryType == CategoryType.Annotation
                                                                  || x.Category.CategoryType == CategoryType.Model);
                if (p0Element != null)
                {
                    newDocUiDocument.ShowElements(new List<ElementId> { p0Element.Id });
                    // The selection is cleared after zooming, so the element is framed but not
                    // left selected.
                    newDocUiDocument.Selection.SetElementIds(new List<ElementId>());
                }

                if (previewViewId != null)
                {
                    newDocUiDocument.RequestViewChange(newDocument.GetElement(previewViewId) as View);
                }
            }
            catch
            {
            }
            finally
            {
                // The flags are restored in the finally block, so they never stay raised after an
                // exception.
                OPENING_FAMILY_VIA_CODE_CLOSENONDEFAULT = true;
                OPENING_FAMILY_VIA_CODE = false;
            }
        }

        /// <summary>
        /// Shared application reference for the journal, context and active-document helpers;
        /// WriteToJournal replaces it whenever it is handed a live application.
        /// </summary>
        public static Autodesk.Revit.ApplicationServices.Application Application { get; set; }

        public static void WriteToJournal(string message)
        {
            // Writes with the last stored application and does nothing until one has been stored.
            WriteToJournal(null, message);
        }
        public static void WriteToJournal(Autodesk.Revit.ApplicationServices.Application app, string message)
        {
            // A live application passed in replaces the stored one before the comment is written,
            // with a time stamp, through the stored application.
            if (app?.IsValidObject == true)
            {
                Application = app;
            }

            if (Application?.IsValidObject == true)
            {
                Application.WriteJournalComment(message, true);
            }
        }

        public static string RevitJournalFile()
        {
            // Path of the journal being recorded, or null when no live application is stored or
            // reading the property throws.
            try
            {
                if (Application?.IsValidObject == true)
                {
                    return Application.RecordingJournalFilename;
                }
            }
            catch
            {
            }
            return null;
        }

        public static bool IsSharedParamUsedForParamExistsRule(ParameterFilterElement viewFilter, SharedParameterElement forSharedParam)
        {
            // True when the view filter's element filter, searched through nested logical filters,
            // holds a SharedParameterApplicableRule whose parameter name equals the shared
            // parameter's name; matching is by name, not by GUID.
            return HasParamExistRule(viewFilter.GetElementFilter(), forSharedParam);
        }

        private static bool HasParamExistRule(ElementFilter elementFilter, SharedParameterElement forSharedParam)
        {
            // Recurses into each filter of a logical filter and returns at the first hit; a
            // parameter filter is checked rule by rule; any other kind of filter gives false.
            if (elementFilter is ElementLogicalFilter logicalFilter)
            {
                foreach (var nestedFilter in logicalFilter.GetFilters())
                {
                    var used = HasParamExistRule(nestedFilter, forSharedParam);
                    if (used)
                    {
                        return used;
                    }
                }
            }
            else if (elementFilter is ElementParameterFilter elementParameterfilter)
            {
                var used = HasParamExistRule(elementParameterfilter.GetRules(), forSharedParam);
                if (used)
                {
                    return used;
                }
            }
            return false;
        }

        private static bool HasParamExistRule(IList<FilterRule> filterList, SharedParameterElement forSharedParam)
        {
            // Rules other than SharedParameterApplicableRule never match, and names compare
            // ordinally and case-sensitively; a null or empty list gives false.
            if (filterList != null && filterList.Any())
            {
                foreach (var filterRule in filterList)
                {
                    var used = (filterRule is SharedParameterApplicableRule sharedParamApplicableRule &&
                                string.Equals(sharedParamApplicableRule.ParameterName, forSharedParam.Name));
                    if (used)
                    {
                        return used;
                    }
                }
            }
            return false;
        }

        internal static bool IsSharedParamUsedInForumulaColumn(ViewSchedule viewSchedule, SharedParameterElement sharedParamElement)
        {
            return false;
        }

        internal static bool IsValidSetParameterValue(Parameter parameter, object value)
        {
            // Predicts whether SetParameterValue can store the value. Integers accept anything
            // Convert.ToInt32 converts, such as 3.7, which becomes 4, or the string "12". Strings
            // and element ids need exactly that type. Doubles need a boxed double, since unboxing
            // with (double) fails for a boxed int. Null, StorageType.None and any conversion
            // failure give false.
            try
            {
                if (value == null)
                {
                    return false;
                }
                switch (parameter.StorageType)
                {
                    case StorageType.Integer:
                        Convert.ToInt32(value);
                        return true;

                    case StorageType.String:
                        {
                            if (value != null)
                            {
                                return value is string;
                            }
                        }
                        break;

                    case StorageType.Double:
                        var dbl = (double)value;
                        return true;

                    case StorageType.ElementId:
                        {
                            if (value != null)
                            {
                                return value is ElementId;
                            }
                        }
                        break;
                }
            }
            catch
            {
            }
            return false;
        }

        internal static void SetParameterValue(Parameter parameter, object value)
        {
            // Values that fail the check above, and read-only parameters, are skipped without
            // notice; otherwise the value is stored with the Set overload for its storage type,
            // which needs an open transaction.
            if (IsValidSetParameterValue(parameter, value) == false)
            {
                return;
            }

            if (parameter.IsReadOnly)
            {
                return;
            }

            switch (parameter.StorageType)
            {
                case StorageType.Integer:
                    parameter.Set(Convert.ToInt32(value));
                    break;

                case StorageType.String:
                    parameter.Set((string)value);
                    break;

                case StorageType.Double:
                    parameter.Set((double)value);
                    break;

                case StorageType.ElementId:
                    parameter.Set(value as ElementId);
                    break;
            }
        }

        public static object GetElementParameterValue_ParameterPrompt(Parameter parameter)
        {
            // Same as GetElementParameterValue except for integers: when the crop-region or
            // volume-of-interest crop parameter reads -1, the element's VIEWER_CROP_REGION_VISIBLE
            // value is returned instead, or 0 when that parameter is missing. Any other integer is
            // returned as read.
            if (parameter != null)
            {
                if (parameter.StorageType == StorageType.Integer)
                {
                    var value = parameter.AsInteger();
                    if (value == -1)
                    {
                        if (parameter.Id.GetIdValue() == (long)BuiltInParameter.VIEWER_VOLUME_OF_INTEREST_CROP ||
                            parameter.Id.GetIdValue() == (long)BuiltInParameter.VIEWER_CROP_REGION)
                        {
                            value = parameter.Element.get_Parameter(BuiltInParameter.VIEWER_CROP_REGION_VISIBLE)?.AsInteger() ?? 0;
                        }
                    }
                    return value;
                }
                return GetElementParameterValue(parameter);
            }
            return null;
        }

        public static object GetElementParameterValue(this Parameter parameter)
        {
            // Boxes the value by storage type as double, ElementId, int or string; doubles are in
            // Revit's internal units. A null parameter or StorageType.None gives null.
            if (parameter != null)
            {
                if (parameter.StorageType == StorageType.Double)
                {
                    return parameter.AsDouble();
                }
                else if (parameter.StorageType == StorageType.ElementId)
                {
                    return parameter.AsElementId();
                }
                else if (parameter.StorageType == StorageType.Integer)
                {
                    return parameter.AsInteger();
                }
                else if (parameter.StorageType == StorageType.String)
                {
                    return parameter.AsString();
                }
            }
            return null;
        }

        public static string GetAssemblyDescription(Document revitDocument, string assemblyCode)
        {
            // Looks the code up in the document's assembly code table and returns its description;
            // a null document, blank code, missing table or unknown code gives null.
            if (revitDocument != null && !string.IsNullOrWhiteSpace(assemblyCode))
            {
                var assemblyCodeTable = AssemblyCodeTable.GetAssemblyCodeTable(revitDocument);
                if (assemblyCodeTable?.GetKeyBasedTreeEntries() is ClassificationEntries classificationEntries)
                {
                    if (classificationEntries.FindEntry(assemblyCode) is ClassificationEntry classficationEntry)
                    {
                        return classficationEntry.Description;
                    }
                }
            }
            return null;
        }

        public static List<WorksetId> GetViewAndDependentViewsWorksetIds(Document document, Element viewElement)
        {
            // Collects the distinct worksets of the views and elevation markers that depend on the
            // given view, dropping null ids and ids whose value is -1. Null comes back only for a
            // null view or a null dependent list; otherwise the list may be empty. Every dependent
            // id is expected to resolve to an element.
            var filterCategories = new LogicalOrFilter(new ElementClassFilter(typeof(View)), new ElementClassFilter(typeof(ElevationMarker))); // Eg: Level 1 Floor Plan, All Elevation Markers around the floor plan, 3Ds which refers the level, etc.,

            if (viewElement == null)
            {
                return null;
            }

            var dependentIdList = viewElement.GetDependentElements(filterCategories);
            if (dependentIdList == null)
            {
                return null;
            }

            var worksetList = dependentIdList.Select(x => document.GetElement(x).WorksetId);

            if (worksetList == null)
            {
                return null;
            }

            var filteredWorkset = worksetList.Where(x => x != null && !(x.IntegerValue == ElementId.InvalidElementId.GetIdValue()));

            if (filteredWorkset == null)
            {
                return null;
            }

            var distinctWorkset = filteredWorkset.Distinct();

            if (distinctWorkset == null)
            {
                return null;
            }
            return distinctWorkset.ToList();
        }

        public static string GetCategoryCaptionFromBuiltInCategory(string builtinCategoryEnumName)
        {
            // Turns an enum member name into a caption: underscores are removed, a leading "OST"
            // is dropped, and the rest goes through StringUtils.SplitCamelCase and is trimmed;
            // OST_StructuralColumns reaches the split as StructuralColumns. Null or empty input is
            // returned unchanged.
            if (!string.IsNullOrEmpty(builtinCategoryEnumName))
            {
                var enumValue = builtinCategoryEnumName.Replace("_", string.Empty);
                if (enumValue.StartsWith("OST"))
                {
                    enumValue = enumValue.Substring(3);//Length of OST
                }
                return StringUtils.SplitCamelCase(enumValue).Trim();
            }
            return builtinCategoryEnumName;
        }

        public static string GetDisciplineName(string dataType)
        {
            // Starts from the common discipline caption; only a measurable spec gets the label of
            // its own discipline. The text must be a ForgeTypeId type id string.
            var disciplineName = Resources.Discipline_Common;
            var forgeTypeId = new ForgeTypeId(dataType);
            if (UnitUtils.IsMeasurableSpec(forgeTypeId))
            {
                disciplineName = LabelUtils.GetLabelForDiscipline(GetDiscipline(forgeTypeId));
            }

            return disciplineName;
        }

        public static ForgeTypeId GetDiscipline(ForgeTypeId dataTypeId)
        {
            // Measurable specs get their discipline from UnitUtils; any other spec gives an empty
            // ForgeTypeId.
            if (UnitUtils.IsMeasurableSpec(dataTypeId))
            {
                return UnitUtils.GetDiscipline(dataTypeId);
            }

            return new ForgeTypeId(); // empty id
        }

        public static bool IsTransmitted(string path)
        {
            // Converts the user-visible path to a model path and asks TransmissionData whether the
            // file is marked as transmitted; any exception gives false.
            var result = true;
            try
            {
                result = TransmissionData.IsDocumentTransmitted(ModelPathUtils.ConvertUserVisiblePathToModelPath(path));
            }
            catch
            {
                result = false;
            }
            return result;
        }

        public static bool IsInRevitContext()
        {
            // Probes API context by starting and rolling back an empty transaction on the active
            // document. Only an InvalidOperationException whose message mentions being outside API
            // context gives false. Success, no application, and any other
            // InvalidOperationException give true, and other exception types are not caught here.
            var application = Application ?? SoapApplication.TryGettingRevitApplication();
            if (application != null)
            {
                try
                {
                    using (var transaction = new Transaction(new UIApplication(application).ActiveUIDocument_safe().Document))
                    {
                        transaction.Start("Test API context transaction");
                        transaction.RollBack();
                    }
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
                {
                    if (ex.Message?.Contains("outside of API context") == true)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public static string GetActiveDocumentTitle()
        {
            // Title of the active document, or null when there is none.
            return GetActiveDocument()?.Title;
        }

        public static string GetActiveDocumentProjectGuid()
        {
            // Document cookie from MappingHelper for the active document, or null when there is
            // none.
            var document = GetActiveDocument();
            if (document != null)
            {
                return MappingHelper.GetSoapDocumentCookie(document);
            }
            return null;
        }
        public static Document GetActiveDocument()
        {
            // Uses the stored Application, else asks SoapApplication for one; any exception while
            // reaching the active UI document gives null.
            var application = Application ?? SoapApplication.TryGettingRevitApplication();
            if (application != null)
            {
                try
                {
                    return new UIApplication(application)?.ActiveUIDocument_safe()?.Document;
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Cached result of the version check; null means it has not been evaluated yet.
        /// </summary>
        private static bool? isLatestSignalrLibraryAvailable { get; set; } = null;

        public static bool IsLatestSignalrLibraryAvailable(out string loadedVersion, bool forceEvaluate = false)
        {
            // Reads the version of the assembly that defines HubConnection and accepts it when it
            // starts with any of the three declared prefixes. The result is cached, so
            // loadedVersion is filled only on the call that evaluates and is null on cached calls;
            // forceEvaluate runs the check again. Any exception gives false with a null version.
            try
            {
                if (isLatestSignalrLibraryAvailable == null || forceEvaluate)
                {
                    var microsoftClientVersion = Assembly.GetAssembly(typeof(global::Microsoft.AspNet.SignalR.Client.HubConnection))?.GetName().Version.ToString();
                    loadedVersion = microsoftClientVersion;
                    isLatestSignalrLibraryAvailable = StringUtils.StringStartsWith(microsoftClientVersion, SIGNALR_LATEST_VERSION, true)
                                                       || StringUtils.StringStartsWith(microsoftClientVersion, SIGNALR_LATEST_VERSION_nextBuild, true)
                                                       || StringUtils.StringStartsWith(microsoftClientVersion, SIGNALR_LATEST_VERSION_nextMinor, true);
                    return (bool)isLatestSignalrLibraryAvailable;
                }

                loadedVersion = null;
                return (bool)isLatestSignalrLibraryAvailable;
            }
            catch
            {
            }
            loadedVersion = null;
            return false;
        }

        public static string GetWorksharingCentralGUID(Document document)
        {
            // GUID of the central model as text for workshared documents; null for other
            // documents, invalid ones, or on any exception.
            try
            {
                if (document == null || document.IsValidObject == false)
                {
                    return null;
                }

                if (document.IsWorkshared)
                {
                    return document.WorksharingCentralGUID.ToString();
                }
            }
            catch
            {
            }
            return null;
        }

        public static string GetACCCreationGUID(Document document)
        {
            // Creation GUID as text, returned only for cloud models; null for local or invalid
            // documents and on any exception.
            try
            {
                if (document == null || document.IsValidObject == false)
                {
                    return null;
                }

                if (document.IsModelInCloud)
                {
                    return document.CreationGUID.ToString();
                }
            }
            catch
            {
            }
            return null;
        }

        public static string GetCloudModelUrn(Document document)
        {
            // URN of a cloud model; null for local or invalid documents and on any exception.
            try
            {
                if (document == null || document.IsValidObject == false)
                {
                    return null;
                }

                if (document.IsModelInCloud)
                {
                    return document.GetCloudModelUrn();
                }
            }
            catch
            {
            }
            return null;
        }

        public static string GetUpdateProjectPathName(Document document)
        {
            try
            {
                // Returns the value cached in RevitSessionLocal once a document has been
                // processed, even when that value was null, so the conversion runs only once per
                // document; wasProcessedEarlier tells a cached null apart from no entry.
                var currentPathInCache = RevitSessionLocal.Instance.GetDocumentACCCurrentPathCache(document, out bool wasProcessedEarlier);
                if (wasProcessedEarlier)
                {
                    return currentPathInCache;
                }

                var currentPath = getUpdateProjectPathName(document);
                RevitSessionLocal.Instance.SetDocumentACCCurrentPathCache(document, currentPath);
                return currentPath;
            }
            catch
            {

            }
            return null;
        }

        private static string getUpdateProjectPathName(Document document)
        {
            // Rebuilds a user-visible cloud path from the model path's region, project GUID and
            // model GUID; null for local or invalid documents and on any failure.
            try
            {
                if (document == null || document.IsValidObject == false)
                {
                    return null;
                }

                if (document.IsModelInCloud == false)
                {
                    return null;
                }

                var cloudModelPath = document.GetCloudModelPath();
                return ModelPathUtils.ConvertModelPathToUserVisiblePath(
                    ModelPathUtils.ConvertCloudGUIDsToCloudPath(cloudModelPath.Region,
                                                                cloudModelPath.GetProjectGUID(),
                                                                cloudModelPath.GetModelGUID()));
            }
            catch
            {
            }
            return null;
        }

        public static string GetUpdateProjectName_ForCloudProjects(string pathName, Document document)
        {
            // Takes the last '/'-separated segment of the path as the name and lets ProjectInfo
            // add the extension, so a path ending in "/Tower" gives the name built from "Tower".
            // Local or invalid documents, an empty path, or an empty last segment, as after a
            // trailing slash, give null.
            try
            {
                if (document == null || document.IsValidObject == false)
                {
                    return null;
                }

                if (document.IsModelInCloud == false)
                {
                    return null;
                }

                if (!string.IsNullOrEmpty(pathName))
                {
                    var nameOnly = pathName.Split('/').LastOrDefault();
                    if (!string.IsNullOrEmpty(nameOnly))
                    {
                        var isProjectTemplate = DocumentInformation.IsProjectTemplatePath(pathName);
                        return Soap.Models.ProjectInfo.GetProjectNameWithExtension(nameOnly,
                                                                       document.IsFamilyDocument,
                                                                       isProjectTemplate);

                    }
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        public static string GetDocumentKey(Document document)
        {
            // The key joins the title, or "000" when it is null, the creation GUID and the
            // object's hash code; a null or no longer valid document gives null.
            if (document == null)
            {
                return null;
            }

            if (document.IsValidObject == false)
            {
                return null;
            }

            return ($"{document?.Title ?? "000"}-{document?.CreationGUID}-{document?.GetHashCode()}");
        }

        /// <summary>
        /// Result of GetFileDetails_WorksharedDetails: version details, the all-changes-saved flag,
        /// and nullable size and date that stay null when the file could not be read.
        /// </summary>
        public class WorksharedBasicInfo
        {
            public VersionInfo LocalFileVersionInfo { get; set; }

            public bool AllLocalChangesSavedToCentral { get; set; }

            public long? FileSize { get; set; }

            public DateTime? FileModifiedDate { get; set; }

            public class VersionInfo
            {
                public string VersionGuid { get; set; }

                public int VersionNumber { get; set; }
            }
        }

        /// <summary>
        /// Parses a shared parameter text file. Lines starting with GROUP become GroupInfo, the
        /// *PARAM line supplies the column names, and each PARAM line becomes a record whose fields
        /// are found by column name, so column order in the file does not matter. The private
        /// constructor leaves Parse as the only way to build one.
        /// </summary>
        public class SharedParameterFileInfo
        {
            public string FileName { get; set; }

            public List<SharedParameterFileParamInfo> SharedParamList { get; set; }

            private SharedParameterFileInfo()
            {
            }

            public static SharedParameterFileInfo Parse(string filePath)
            {
                // An empty path gives an object with no file name and a null parameter list; a
                // missing file throws from the reader.
                var fileInfo = new SharedParameterFileInfo();
                if (!string.IsNullOrEmpty(filePath))
                {
                    fileInfo.FileName = filePath;
                    var lines = readFileLines(filePath);
                    var groupLines = getAllGroupLines(lines);
                    var paramHeaders = getParamHeaderLine(lines);
                    var paramLines = getAllParamsLines(lines);
                    var groupList = groupLines.Select(groupLine => GroupInfo.Create(groupLine)).ToList();
                    fileInfo.SharedParamList = paramLines.Select(x => SharedParameterFileParamInfo.Create(x, paramHeaders, groupList)).ToList();
                }
                return fileInfo;
            }

            /// <summary>
            /// Reads every line into memory; ReadLine returning null marks the end of the file.
            /// </summary>
            private static List<string> readFileLines(string path)
            {
                var lines = new List<string>();
                using (var reader = new StreamReader(path))
                {
                    string line;
                    do
                    {
                        line = reader.ReadLine();
                        if (line != null)
                        {
                            lines.Add(line);
                        }
                    }
                    while (line != null);
                }
                return lines;
            }

            private static List<string> getAllGroupLines(List<string> lineList)
            {
                // The prefix test is case-sensitive, and header lines starting with "*GROUP" do
                // not start with "GROUP", so they are excluded.
                return lineList.Where(line => line?.StartsWith("GROUP") ?? false).ToList();
            }

            private static List<string> getAllParamsLines(List<string> lineList)
            {
                return lineList.Where(line => line?.StartsWith("PARAM") ?? false).ToList();
            }

            private static List<string> getParamHeaderLine(List<string> lineList)
            {
                // Splits the *PARAM header on tabs so each column name's position is its index in
                // the data rows; null when the file has no such header.
                var headerLine = lineList.FirstOrDefault(line => line?.StartsWith("*PARAM") ?? false);
                if (headerLine == null)
                {
                    return null;
                }

                return headerLine.Split('\t').ToList();
            }

            public class GroupInfo
            {
                public string Name { get; set; }

                public int ID { get; set; }

                public static GroupInfo Create(string groupRow)
                {
                    // Expects tab-separated "GROUP", id and name, so "GROUP\t2\tDoors" gives ID 2
                    // and Name "Doors". Rows with fewer than three fields give null, and a
                    // non-numeric id throws from int.Parse.
                    var values = groupRow.Split('\t');
                    if (values.Length > 2)
                    {
                        return new GroupInfo { ID = int.Parse(values[1]), Name = values[2] };
                    }
                    return null;
                }
            }

            public class SharedParameterFileParamInfo
            {
                public string Name { get; set; }

                public string Description { get; set; }

                public string DataTypeCaption { get; set; }

                public string Guid { get; set; }

                public long DataCategory { get; set; }

                public int GroupIndex { get; set; }

                public string GroupName { get; set; }

                public bool Visible { get; set; }

                public bool UserModifiable { get; set; }

                public bool HideWhenNoValue { get; set; }

                public static SharedParameterFileParamInfo Create(string line, List<string> paramHeaders, List<GroupInfo> groups)
                {
                    // Each field is found by the column position of its enum member name in the
                    // header, so with a header "*PARAM\tGUID\tNAME", NAME is read from index 2.
                    // Missing columns give null text, and DATACATEGORY stays 0 unless it parses.
                    var values = line.Split('\t');
                    if (values != null)
                    {
                        var paramInfo = new SharedParameterFileParamInfo();

                        var index = paramHeaders.IndexOf(FileParamRowDescriptor.NAME.ToString());
                        var value = safeFetch(values, index);
                        paramInfo.Name = value;

                        index = paramHeaders.IndexOf(FileParamRowDescriptor.DESCRIPTION.ToString());
                        value = safeFetch(values, index);
                        paramInfo.Description = value;

                        index = paramHeaders.IndexOf(FileParamRowDescriptor.DATATYPE.ToString());
                        value = safeFetch(values, index);
                        paramInfo.DataTypeCaption = value;

                        index = paramHeaders.IndexOf(FileParamRowDescriptor.GUID.ToString());
                        value = safeFetch(values, index);
                        paramInfo.Guid = value;

                        index = paramHeaders.IndexOf(FileParamRowDescriptor.DATACATEGORY.ToString());
                        value = safeFetch(values, index);
                        if (long.TryParse(value, out long dataCategory))
                        {
                            paramInfo.DataCategory = dataCategory;
                        }

                        index = paramHeaders.IndexOf(FileParamRowDescriptor.GROUP.ToString());
                        value = safeFetch(values, index);
                        // Convert.ToInt32 turns null, from a missing column, into 0 and throws on
                        // non-numeric text; the same holds for the three flags below, which are
                        // true only for 1.
                        var groupIndex = Convert.ToInt32(value);
                        // The group name comes from the parsed GROUP lines by matching ID; an
                        // unknown index leaves GroupName null while GroupIndex keeps the number.
                        var group = groups?.FirstOrDefault(x => x.ID == groupIndex);
                        paramInfo.GroupIndex = groupIndex;
                        paramInfo.GroupName = group?.Name;

                        index = paramHeaders.IndexOf(FileParamRowDescriptor.VISIBLE.ToString());
                        value = safeFetch(values, index);
                        paramInfo.Visible = Convert.ToInt32(value) == 1;

                        index = paramHeaders.IndexOf(FileParamRowDescriptor.USERMODIFIABLE.ToString());
                        value = safeFetch(values, index);
                        paramInfo.UserModifiable = Convert.ToInt32(value) == 1;

                        index = paramHeaders.IndexOf(FileParamRowDescriptor.HIDEWHENNOVALUE.ToString());
                        value = safeFetch(values, index);
                        paramInfo.HideWhenNoValue = Convert.ToInt32(value) == 1;

                        return paramInfo;
                    }
                    return null;
                }

                public static string safeFetch(string[] vals, int index)
                {
                    // Returns the value at the index, or null for a null array, a missing column
                    // (-1), or an index past the end of a short row, so short rows do not throw.
                    if (vals != null && index != -1 && index < vals.Count())
                    {
                        return vals[index];
                    }
                    return null;
                }

                /// <summary>
                /// Only the member names are used, as header column names; the numeric values are
                /// never read.
                /// </summary>
                private enum FileParamRowDescriptor
                {
                    PARAM = 0,
                    GUID = 1,
                    NAME = 2,
                    DATATYPE = 3,
                    DATACATEGORY = 4,
                    GROUP = 5,
                    VISIBLE = 6,
                    DESCRIPTION = 7,
                    USERMODIFIABLE = 8,
                    HIDEWHENNOVALUE = 9,
                }
            }
        }

        /// <summary>
        /// Operations on the application's current shared parameter file. LoadTemporaryFile points
        /// the application at a new empty file and returns its path;
        /// RevertToOriginalSharedParameterFile switches back and deletes that file, so the two
        /// calls must be paired. Definitions are matched by GUID text across all groups.
        /// </summary>
        public static class SharedParams
        {
            public static string LoadTemporaryFile(Autodesk.Revit.ApplicationServices.Application application)
            {
                // Each call creates a new GUID-named .txt file in a fixed subfolder of the temp
                // path, creating the folder if needed, and opens it so the definition file is
                // ready for use.
                var tempFolder = Path.Combine(Path.GetTempPath(), "Guardian");
                var tempFilePath = Path.Combine(tempFolder, Guid.NewGuid().ToString() + ".txt");
                Directory.CreateDirectory(tempFolder);
                SystemUtils.CreateTextFile(tempFilePath);
                application.SharedParametersFilename = tempFilePath;
                OpenSharedParameterFile(application);
                return tempFilePath;
            }

            public static void RevertToOriginalSharedParameterFile(Autodesk.Revit.ApplicationServices.Application application, string originalSharedParamFilePath, string currentTempSharedParamFilePath)
            {
                // The application is switched back before the temporary file is deleted, so the
                // deleted file is never the active one.
                application.SharedParametersFilename = originalSharedParamFilePath;
                OpenSharedParameterFile(application);
                SystemUtils.DeleteFile(currentTempSharedParamFilePath);
            }

            public static Definition CreateNewDefinition(Autodesk.Revit.ApplicationServices.Application application, string paramName, SharedParameterInfo sharedParameterInfoToAdd)
            {
                // Reuses a definition with the same GUID from any group before creating anything;
                // otherwise finds or creates the group named by GroupCaption and creates the
                // definition there. A blank caption, no file or null inputs give null.
                if (application != null && sharedParameterInfoToAdd != null)
                {
                    var definitionFile = OpenSharedParameterFile(application);
                    if (definitionFile != null)
                    {
                        var existingDefinition = GetDefinitionAcrossGroups(definitionFile, sharedParameterInfoToAdd);
                        if (existingDefinition != null)
                        {
                            return existingDefinition;
                        }

                        var targetGroup = GetOrCreateDefinitionGroup(definitionFile, sharedParameterInfoToAdd.GroupCaption);
                        if (targetGroup != null)
                        {
                            return GetOrCreateDefinition(definitionFile, targetGroup, paramName, sharedParameterInfoToAdd);
                        }
                    }
                }
                return null;
            }

            public static Definition GetExternalDefinitionFrom(Autodesk.Revit.ApplicationServices.Application application, SharedParameterInfo sharedParameterInfoToAdd)
            {
                // Returns the first definition in any group whose GUID text equals GuidValue.
                // Guid.ToString gives lower-case text with hyphens and the comparison is ordinal,
                // so GuidValue must be in that form to match.
                if (application != null && sharedParameterInfoToAdd != null)
                {
                    var definitionFile = OpenSharedParameterFile(application);
                    if (definitionFile != null)
                    {
                        return definitionFile.Groups
                                             .Select(x => x.Definitions.OfType<ExternalDefinition>()
                                                           .FirstOrDefault(y => string.Equals(y.GUID.ToString(), sharedParameterInfoToAdd.GuidValue)))
                                             .FirstOrDefault(x => x != null);
                    }
                }
                return null;
            }

            public static ExternalDefinition GetExternalDefinition(Autodesk.Revit.ApplicationServices.Application application, string sharedParameterGuid)
            {
                // Same search for a plain GUID string, with the same rule on the text form of the
                // GUID.
                if (application != null)
                {
                    var definitionFile = OpenSharedParameterFile(application);
                    if (definitionFile != null)
                    {
                        return definitionFile.Groups
                                             .Select(x => x.Definitions.OfType<ExternalDefinition>()
                                                           .FirstOrDefault(y => string.Equals(y.GUID.ToString(), sharedParameterGuid)))
                                             .FirstOrDefault(x => x != null);
                    }
                }
                return null;
            }

            public static IEnumerable<ExternalDefinition> GetExternalDefinitions(Autodesk.Revit.ApplicationServices.Application application)
            {
                // Every external definition across all groups, enumerated lazily; empty when there
                // is no application or no file.
                if (application != null)
                {
                    var definitionFile = OpenSharedParameterFile(application);
                    if (definitionFile != null)
                    {
                        return definitionFile.Groups.SelectMany(x => x.Definitions.OfType<ExternalDefinition>());
                    }
                }
                return new List<ExternalDefinition>();
            }

            private static Definition GetDefinitionAcrossGroups(DefinitionFile definitionFile, SharedParameterInfo sharedParameterInfoToAdd)
            {
                // Searched before creating, so a definition already in another group is reused
                // rather than duplicated.
                if (definitionFile != null)
                {
                    foreach (DefinitionGroup group in definitionFile.Groups)
                    {
                        var definition = group.Definitions.OfType<ExternalDefinition>()
                                              .FirstOrDefault(y => string.Equals(y.GUID.ToString(), sharedParameterInfoToAdd.GuidValue));
                        if (definition != null)
                        {
                            return definition;
                        }
                    }
                }
                return null;
            }

            private static Definition GetOrCreateDefinition(DefinitionFile definitionFile, DefinitionGroup targetGroup, string paramName, SharedParameterInfo sharedParameterInfoToAdd)
            {
                // Returns a definition with the GUID if the target group already has one, else
                // creates one named paramName with the creation options built from the info.
                if (definitionFile != null && sharedParameterInfoToAdd != null)
                {
                    var definition = targetGroup.Definitions.OfType<ExternalDefinition>()
                                                .FirstOrDefault(x => string.Equals(x.GUID.ToString(), sharedParameterInfoToAdd.GuidValue));
                    if (definition != null)
                    {
                        return definition;
                    }
                    return targetGroup.Definitions.Create(sharedParameterInfoToAdd.AsExternalDefinitionCreationOptions(paramName));
                }
                return null;
            }

            private static DefinitionGroup GetOrCreateDefinitionGroup(DefinitionFile definitionFile, string groupCaption)
            {
                // Group names match ignoring case, so "Doors" finds an existing "DOORS" group
                // instead of creating a second; a blank caption gives null.
                if (!string.IsNullOrEmpty(groupCaption))
                {
                    var group = definitionFile.Groups.FirstOrDefault(x => string.Equals(x.Name, groupCaption, StringComparison.OrdinalIgnoreCase));
                    if (group == null)
                    {
                        return definitionFile.Groups.Create(groupCaption);
                    }
                    return group;
                }
                return null;
            }

            public static DefinitionFile OpenSharedParameterFile(Autodesk.Revit.ApplicationServices.Application application)
            {
                // Returns null when Revit throws while opening the file.
                try
                {
                    return application.OpenSharedParameterFile();
                }
                catch
                {
                }
                return null;
            }

            public static List<SharedParameterElementInfo> LoadSharedParameterFile(Autodesk.Revit.ApplicationServices.Application application)
            {
                // Builds a record for every definition in every group using the current workspace
                // id, 0 when unset, then parses the same file as text to fill in data categories
                // from its DATACATEGORY column. Null when there is no workspace or no file.
                var definitionFile = OpenSharedParameterFile(application);
                var workspace = RevitSessionLocal.Instance.FetchWorkspaceInfo();
                if (workspace != null && definitionFile != null)
                {
                    var sharedParameterElementInfos = definitionFile.Groups
                        .SelectMany(x => x.Definitions.Select(y => SharedParameterElementInfo.Create(workspace.WorkspaceId.GetValueOrDefault(0),
                                                                                                      y,
                                                                                                      definitionFile?.Groups?.ToList())))
                        .ToList();
                    var fileInfo = SharedParameterFileInfo.Parse(definitionFile.Filename);
                    AddMissingInfoFromParsedFile(sharedParameterElementInfos, fileInfo);
                    return sharedParameterElementInfos;
                }
                return null;
            }

            public static void AddMissingInfoFromParsedFile(List<SharedParameterElementInfo> sharedParameterElementInfos, SharedParameterFileInfo fileInfo)
            {
                // Each record takes the parsed row with the same GUID, ignoring case; a non-zero
                // data category is copied, and the caption is set only when the code is a
                // BuiltInCategory member.
                if (sharedParameterElementInfos != null && fileInfo?.SharedParamList != null)
                {
                    foreach (var elementInfo in sharedParameterElementInfos)
                    {
                        if (elementInfo?.SharedParameterInfo != null)
                        {
                            var paramInfo = fileInfo.SharedParamList.FirstOrDefault(x => string.Equals(x.Guid, elementInfo.Guid, StringComparison.OrdinalIgnoreCase));
                            if (paramInfo != null && paramInfo.DataCategory != 0)
                            {
                                elementInfo.SharedParameterInfo.CategoryCode = paramInfo.DataCategory;
                                if (IsValidBuiltInCategory(paramInfo))
                                {
                                    elementInfo.SharedParameterInfo.CategoryCaption = LabelUtils.GetLabelFor((BuiltInCategory)paramInfo.DataCategory);
                                }
                            }
                        }
                    }
                }
            }

            public static bool IsValidBuiltInCategory(SharedParameterFileInfo.SharedParameterFileParamInfo sharedParameterFileParamInfo)
            {
                // DataCategory is a non-nullable long, so only a null record gives false before
                // the enum check.
                var categoryId = sharedParameterFileParamInfo?.DataCategory;
                if (categoryId == null)
                {
                    return false;
                }
                return Enum.IsDefined(typeof(BuiltInCategory), (BuiltInCategory)categoryId.Value);
            }

            public static string GetShortGuid(string guid)
            {
                // Returns " (...", the last four characters and ")", so a GUID ending in "9f3a"
                // gives " (...9f3a)"; null or empty input gives an empty string.
                if (!string.IsNullOrEmpty(guid))
                {
                    return " (..." + guid.Substring(guid.Length - 4) + ")";
                }
                return string.Empty;
            }

            public static object GetFamilyParameterValue(FamilyParameter parameter, FamilyType currentType)
            {
                // Reads the value for the given family type according to its storage type; missing
                // inputs or StorageType.None give null.
                if (parameter != null && currentType != null)
                {
                    if (parameter.StorageType == StorageType.Double)
                    {
                        return currentType.AsDouble(parameter);
                    }
                    else if (parameter.StorageType == StorageType.ElementId)
                    {
                        return currentType.AsElementId(parameter);
                    }
                    else if (parameter.StorageType == StorageType.Integer)
                    {
                        return currentType.AsInteger(parameter);
                    }
                    else if (parameter.StorageType == StorageType.String)
                    {
                        return currentType.AsString(parameter);
                    }
                }
                return null;
            }

            public static void SetFamilyParameterValue(FamilyParameter parameter, FamilyManager familyManager, object value)
            {
                // Writes through FamilyManager to the current type. The casts are unboxing casts,
                // so an Integer parameter needs a boxed int and a boxed long throws. A null value
                // does nothing, and the call needs an open transaction.
                if (parameter != null && familyManager != null && value != null)
                {
                    if (parameter.StorageType == StorageType.Double)
                    {
                        familyManager.Set(parameter, (double)value);
                    }
                    else if (parameter.StorageType == StorageType.ElementId)
                    {
                        familyManager.Set(parameter, (ElementId)value);
                    }
                    else if (parameter.StorageType == StorageType.Integer)
                    {
                        familyManager.Set(parameter, (int)value);
                    }
                    else if (parameter.StorageType == StorageType.String)
                    {
                        familyManager.Set(parameter, (string)value);
                    }
                }
            }

            public static void SetElementParameterValue(Parameter parameter, object value)
            {
                // No conversion is attempted, unlike SetParameterValue: the value must already be
                // the exact boxed type. Read-only parameters and null values are skipped, and an
                // empty string is never written, so a string parameter cannot be cleared through
                // this method.
                if (parameter != null && !parameter.IsReadOnly)
                {
                    if (parameter.StorageType == StorageType.Double)
                    {
                        if (value != null)
                        {
                            parameter.Set((double)value);
                        }
                    }
                    else if (parameter.StorageType == StorageType.ElementId)
                    {
                        if (value != null)
                        {
                            parameter.Set((ElementId)value);
                        }
                    }
                    else if (parameter.StorageType == StorageType.Integer)
                    {
                        if (value != null)
                        {
                            parameter.Set((int)value);
                        }
                    }
                    else if (parameter.StorageType == StorageType.String && value != null && !string.IsNullOrEmpty((string)value))
                    {
                        parameter.Set((string)value);
                    }
                }
            }
        }
    }
}
