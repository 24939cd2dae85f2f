/*
 * Converts between Revit line-style subcategories and CloudProperty records, in both directions.
 * Create and Update write weight, color and projection line pattern from LineStylePropertyDetails
 * onto a category; GetCloudPropertyForRevitLineStyle reads a category back into a new
 * CloudProperty. Line patterns are resolved by name, and Create builds a pattern element when none
 * matches. Cloud property guids go into extensible storage under the current workspace guid, after
 * the same guid is cleared from every line style. The association methods link a line style's
 * LinePattern association to the matching line-pattern property held by a Revit or cloud document
 * entity manager. Nothing here opens a Revit transaction, so the document-changing calls need one
 * already open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.GuardianPropertyContract;
using Soap.Extensions;
using Autodesk.Revit.UI;
using System.Windows.Threading;
using Soap.GuardianDTOContract;

namespace Soap.CloudProperties
{
    public class LineStylesAdapter
    {
        /// <summary>
        /// Returns null when PropertyBasicInfo or LineStyleDetails is missing, or when the document
        /// has no line styles. Otherwise it returns the new subcategory, named after PropertyName.
        /// The new subcategory gets its weight, color and pattern set here, and the pattern outcome
        /// is written back into cloudProperty.LineStyleDetails.
        /// </summary>
        public static Category Create(Document document, CloudProperty cloudProperty)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            if (cloudProperty == null)
            {
                throw new ArgumentNullException(nameof(cloudProperty));
            }
            LineStylePropertyDetails lineStylesDetails = cloudProperty?.LineStyleDetails;
            if (cloudProperty?.PropertyBasicInfo != null && lineStylesDetails != null)
            {
                // Only the Parent of this first line style is used, as the parent of the new
                // subcategory.
                Category lineStyleCategory = ElementStore.GetAllLineStyles(document).FirstOrDefault();
                if (lineStyleCategory != null)
                {
                    var category = document.Settings.Categories.NewSubcategory(lineStyleCategory.Parent, cloudProperty?.PropertyBasicInfo?.PropertyName);

                    SetLineStyleWeight(lineStylesDetails, category);
                    // A null LineColor becomes 0 through GetValueOrDefault before ColorUtils
                    // converts it.
                    category.LineColor = ColorUtils.AsRevitColor(lineStylesDetails.LineColor.GetValueOrDefault());

                    var linePatternElement = GetLinePatternElement(document, lineStylesDetails.LinePatternName);
                    if (linePatternElement == null)
                    {
                        LinePattern newPattern = new LinePattern(lineStylesDetails.LinePatternName);
                        // The segments are built before the name check, so they are computed even
                        // when one of the four names below skips pattern creation.
                        var newSegments = LinePatternHelper.PopulateLinePatternSegmentForSelectedLinePattern(lineStylesDetails?.LinePattern?.PatternSegments.Select(x => x).ToList());

                        // These are ordinal, case-sensitive comparisons. For these four names no
                        // element is created, linePatternElement stays null, and SetLinePattern
                        // assigns the solid pattern instead.
                        if (!(string.Equals(lineStylesDetails.LinePatternName, "Solid")
                            || string.Equals(lineStylesDetails.LinePatternName, "Plein")
                            || string.Equals(lineStylesDetails.LinePatternName, "Kompakt")
                            || string.Equals(lineStylesDetails.LinePatternName, "Sólido")))
                        {
                            newPattern.SetSegments(newSegments);
                            linePatternElement = LinePatternElement.Create(document, newPattern);
                            // The new pattern element is tagged with the pattern's cloud guid, so
                            // a later GetCloudPropertyGuidInStorage on it returns that guid.
                            SetCloudPropertyGuid(document, lineStylesDetails.LinePatternCloudPropertyGuid, linePatternElement);
                        }
                    }
                    // Runs whether or not a pattern was found or created. A null element falls
                    // back to solid and overwrites LinePatternName.
                    SetLinePattern(document, category, lineStylesDetails, linePatternElement);

                    return category;
                }
            }

            return null;
        }

        /// <summary>
        /// Each flag in saveOptions is applied on its own, in the order name, content, guid. The
        /// call does nothing when LineStyleDetails is null. PropertyBasicInfo is read only when
        /// SaveName is set.
        /// </summary>
        public static void Update(Document document, Category lineStyleCategory, CloudProperty cloudProperty, PropertySaveOptions saveOptions)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            if (lineStyleCategory == null)
            {
                throw new ArgumentNullException(nameof(lineStyleCategory));
            }
            if (cloudProperty == null)
            {
                throw new ArgumentNullException(nameof(cloudProperty));
            }
            if (saveOptions == null)
            {
                throw new ArgumentNullException(nameof(saveOptions));
            }
            LineStylePropertyDetails lineStylesDetails = cloudProperty.LineStyleDetails;
            if (lineStylesDetails != null)
            {
                if (saveOptions.SaveName)
                {
                    ((CategoryNameMap)document.Settings.Categories)[cloudProperty.PropertyBasicInfo.PropertyName] = lineStyleCategory;
                }

                if (saveOptions.SaveContent)
                {
                    SetLineStyleWeight(lineStylesDetails, lineStyleCategory);
                    lineStyleCategory.LineColor = ColorUtils.AsRevitColor(lineStylesDetails.LineColor.GetValueOrDefault());

                    // Unlike Create, no pattern is created here. A name that matches no element
                    // leads SetLinePattern to the solid pattern, and the details' LinePatternName
                    // is reset to the Solid resource string.
                    var linePatternElement = GetLinePatternElement(document, lineStylesDetails.LinePatternName);
                    SetLinePattern(document, lineStyleCategory, lineStylesDetails, linePatternElement);
                }

                if (saveOptions.SaveGuid == true)
                {
                    // The guid is stored on the element that shares the category's id. When no
                    // such element exists, the guid step is skipped silently.
                    var element = document.GetElement(lineStyleCategory.Id);
                    if (element != null)
                    {
                        SetCloudPropertyGuid(document, cloudProperty.CloudPropertyGuid, element);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a fresh CloudProperty from a category, or returns null for a null category. Which
        /// pattern fields get filled depends on the runtime type of documentEntityManager. Any
        /// object that is not a RevitDocumentEntityManager, including null, leaves LinePattern,
        /// LinePatternName and the pattern guid unset, except for the space marker set at the end.
        /// </summary>
        public static CloudProperty GetCloudPropertyForRevitLineStyle(Category lineStyleCategory, object documentEntityManager = null)
        {
            if (lineStyleCategory == null)
            {
                return null;
            }

            // A missing projection weight becomes 0.
            var weight = lineStyleCategory.GetLineWeight(GraphicsStyleType.Projection).GetValueOrDefault();
            // This fixed value is kept when reading or converting LineColor throws.
            var color = -16777216;
            try
            {
                color = lineStyleCategory.LineColor.ToColorValue();
            }
            catch { }

            long? builtInCategoryId = null;

            // BuiltInCategoryId is set only for ids RevitUtils accepts as built-in.
            // UpdateBuiltInLineStyleNames later relies on this to swap names for Revit labels.
            if (RevitUtils.IsValidBuiltInCategory(lineStyleCategory.Id))
            {
                builtInCategoryId = lineStyleCategory.Id.GetIdValue();
            }

            var um = new CloudProperty
            {
                PropertyType = (int)MelreNix.Model.PropertyType.LineStyle,
                PropertyBasicInfo = new PropertyBasicInfo { PropertyName = lineStyleCategory?.Name },
                LineStyleDetails = new LineStylePropertyDetails()
                {
                    LineWeight = weight,
                    LineColor = color,
                    BuiltInCategoryId = builtInCategoryId
                },
                ParameterCollection = new List<GuardianParameter>()
            };
            var parentCategory = lineStyleCategory?.Parent;
            if (parentCategory != null)
            {
                um.LineStyleDetails.ParentCategory = new GuardianCategory
                {
                    CategoryId = parentCategory.Id.GetIdValue(),
                    CategoryName = parentCategory.Name,
                    CategoryType = (int)parentCategory.CategoryType
                };
            }

            // A manager that already holds line patterns hands pattern setup to
            // GuardianPropertyFactory. A manager with none reads the pattern straight from its
            // Revit document in the branch below.
            if (documentEntityManager is RevitDocumentEntityManager revitEntityManager2 && revitEntityManager2.LinePatterns_All.Any())
            {
                GuardianPropertyFactory.InitializePropertyType(um, documentEntityManager, lineStyleCategory);
            }
            else if (documentEntityManager is RevitDocumentEntityManager revitEntityManager)
            {
                var pattern = LinePatternElement.GetLinePattern(revitEntityManager.RevitDocument, lineStyleCategory.GetLinePatternId(GraphicsStyleType.Projection));
                var detail = um.LineStyleDetails;
                if (pattern != null)
                {
                    // The element is fetched by the pattern's name only to read its stored cloud
                    // guid for the current workspace.
                    var linePat = LinePatternElement.GetLinePatternElementByName(revitEntityManager.RevitDocument, pattern.Name);
                    detail.LinePatternName = pattern.Name;
                    detail.LinePattern = LinePatternHelper.GetLinePatternPropertyDetails(pattern);
                    detail.LinePatternCloudPropertyGuid = RevitExtensibleStorageHelper.GetCloudPropertyGuidInStorage(linePat, RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid);
                }
                else
                {
                    // No pattern at the projection id: the details are reported as solid, with no
                    // segments and an empty pattern guid.
                    detail.LinePattern = null;
                    detail.LinePatternCloudPropertyGuid = String.Empty;
                    detail.LinePatternName = Soap.Properties.Resources.Solid;
                }
            }

            // This check runs after both branches. An invalid projection pattern id always ends
            // with LinePatternName set to a single space, replacing any name set above.
            if (lineStyleCategory.GetLinePatternId(GraphicsStyleType.Projection) == ElementId.InvalidElementId)
            {
                um.LineStyleDetails.LinePatternName = " ";
            }
            return um;
        }


        /// <summary>
        /// The guid is first removed from every line style category that holds it for the current
        /// workspace, so at most one line style keeps it afterwards. That scan covers line styles
        /// even when the target element is a line pattern element. A null or empty guid only
        /// triggers the removal pass.
        /// </summary>
        private static void SetCloudPropertyGuid(Document document, string cloudPropertyGuid, Element element)
        {
            var currentWorkspaceGuid = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid;
            RemoveGuidIfExistsInAnyElements(document, cloudPropertyGuid, currentWorkspaceGuid);
            if (!string.IsNullOrEmpty(cloudPropertyGuid))
            {
                RevitExtensibleStorageHelper.SetMultiCloudProperties(element, cloudPropertyGuid, currentWorkspaceGuid);
            }
        }

        /// <summary>
        /// Applies the pattern to the category's projection style and mirrors the result into
        /// lineStylesDetails. Anything that is not a LinePatternElement, null included, gives the
        /// solid pattern. In that case the details also get null segments, an empty guid and the
        /// Solid resource name.
        /// </summary>
        private static void SetLinePattern(Document document, Category lineStyleCategory, LineStylePropertyDetails lineStylesDetails, Element linePatternElement)
        {
            if (linePatternElement is LinePatternElement elem)
            {
                lineStyleCategory.SetLinePatternId(elem?.Id, GraphicsStyleType.Projection);
                // Segment details and guid are re-read from the element actually applied, so the
                // details match what Revit holds rather than what the caller sent.
                lineStylesDetails.LinePattern = LinePatternHelper.GetLinePatternPropertyDetails(elem.GetLinePattern());
                lineStylesDetails.LinePatternCloudPropertyGuid = RevitExtensibleStorageHelper.GetCloudPropertyGuidInStorage(elem, RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid);
            }
            else
            {
                lineStyleCategory.SetLinePatternId(LinePatternElement.GetSolidPatternId(), GraphicsStyleType.Projection);
                lineStylesDetails.LinePattern = null;
                lineStylesDetails.LinePatternCloudPropertyGuid = String.Empty;                
                lineStylesDetails.LinePatternName = Soap.Properties.Resources.Solid;              
            }
        }

        /// <summary>
        /// Returns null for a null or empty name. If the direct lookup by name returns null, a scan
        /// of non-type LinePatternElements matches names ignoring case, so "dash" can still find an
        /// element named "Dash". The first match wins.
        /// </summary>
        private static Element GetLinePatternElement(Document document, string linePatternName)
        {
            if (String.IsNullOrEmpty(linePatternName))
            {
                return null;
            }

            Element linePatternElement = LinePatternElement.GetLinePatternElementByName(document, linePatternName);
            if (linePatternElement == null)
            {
                linePatternElement = new FilteredElementCollector(document)
                    .WhereElementIsNotElementType()
                    .OfClass(typeof(LinePatternElement))
                    .Where(x => x.Name.Equals(linePatternName, StringComparison.OrdinalIgnoreCase))
                    .FirstOrDefault();
            }
            return linePatternElement;
        }

        /// <summary>
        /// Without a LineWeight value, the category keeps whatever projection weight it already
        /// has.
        /// </summary>
        private static void SetLineStyleWeight(LineStylePropertyDetails lineStylesDetails, Category newLineStyle)
        {
            if (lineStylesDetails.LineWeight.HasValue)
            {
                newLineStyle.SetLineWeight(lineStylesDetails.LineWeight.Value, GraphicsStyleType.Projection);
            }
        }

        /// <summary>
        /// Each line style's element is looked up by its category id. The stored guid for the given
        /// workspace is compared with Equals, and only that workspace's entry is cleared.
        /// </summary>
        private static void RemoveGuidIfExistsInAnyElements(Document document, string cloudPropertyGuid, string currentWorkspaceGuid)
        {
            IEnumerable<Category> categories = ElementStore.GetAllLineStyles(document);          
            foreach (Category lineStyleCategory in categories)
            {
                Element lineStyleElement = document.GetElement(lineStyleCategory.Id);              
                if (RevitExtensibleStorageHelper.GetCloudPropertyGuidInStorage(lineStyleElement, currentWorkspaceGuid).Equals(cloudPropertyGuid))
                {
                    RevitExtensibleStorageHelper.ClearMultiCloudPropertyFromStorage_woTransaction(lineStyleElement, currentWorkspaceGuid);
                }
            }
        }

        /// <summary>
        /// Only entries with a BuiltInCategoryId that RevitUtils accepts and a PropertyBasicInfo
        /// are touched. Their PropertyName is replaced in place with the label Revit gives that
        /// built-in category in this document. All other entries keep their names.
        /// </summary>
        public static void UpdateBuiltInLineStyleNames(Document revitDocument, IEnumerable<CloudProperty> lineStyles)
        {
            if (lineStyles != null && lineStyles.Any())
            {
                foreach (var lineStyle in lineStyles?.Where(x => x != null && x.LineStyleDetails?.BuiltInCategoryId != null))
                {
                    // The stored id is cast through long to BuiltInCategory, which assumes it was
                    // captured by GetCloudPropertyForRevitLineStyle from a built-in category id.
                    var id = (long)lineStyle.LineStyleDetails.BuiltInCategoryId;
                    if (lineStyle.PropertyBasicInfo != null && RevitUtils.IsValidBuiltInCategory(lineStyle.LineStyleDetails))
                    {
                        lineStyle.PropertyBasicInfo.PropertyName = RevitUtils.GetLabelFor(revitDocument, (BuiltInCategory)id);
                    }
                }
            }
        }

        /// <summary>
        /// The work runs through Dispatcher.CurrentDispatcher.Invoke. Because that is the calling
        /// thread's own dispatcher, the lambda runs synchronously before this method returns. The
        /// result replaces PropertyAssociations only when it is non-empty; otherwise the existing
        /// list is left as it was.
        /// </summary>
        public static void InitializeLineStylePropertyAssociations(CloudProperty cloudProperty, Category category, object documentEntityManager)
        {
            var lineStyleDetails = cloudProperty?.LineStyleDetails;
            if (lineStyleDetails != null)
            {
                Dispatcher.CurrentDispatcher.Invoke(new Action(()=>
                {

                    IList<IPropertyAssociation> propertyAssociations = lineStyleDetails.PropertyAssociations;


                    var propertyName = cloudProperty.PropertyBasicInfo.PropertyName;
                    propertyAssociations = InitializeLineStylePropertyAssociations(cloudProperty, propertyAssociations, category, documentEntityManager, propertyName: propertyName);

                    if (propertyAssociations != null && propertyAssociations.Any())
                    {
                        lineStyleDetails.PropertyAssociations = propertyAssociations;
                    }
                }));
            }
        }

        /// <summary>
        /// An empty or null input is replaced by a single new LinePattern association. That
        /// association is then filled from the Revit category when a category and a
        /// RevitDocumentEntityManager are supplied, or from the cloud property when the manager is
        /// a CloudDocumentEntityManager. The result is returned as a new list.
        /// </summary>
        public static IList<IPropertyAssociation> InitializeLineStylePropertyAssociations(
            CloudProperty cloudProperty, IEnumerable<IPropertyAssociation> propertyAssociations, Category category, 
            object documentEntityManager, string propertyName = null)
        {
            if (propertyAssociations == null || !propertyAssociations.Any())
            {
                propertyAssociations = CreateLineStylePropertyAssociations(cloudProperty, documentEntityManager);
            }

            if (category != null)
            {
                if (documentEntityManager is RevitDocumentEntityManager revitEntityManager)
                {
                    InitializePropertyAssociationsFromRevitCategory(category, propertyAssociations, revitEntityManager);
                }
            }

            if (documentEntityManager is CloudDocumentEntityManager cloudEntityManager)
            {
                InitializePropertyAssociationsFromCloudProperty(cloudProperty, propertyAssociations, cloudEntityManager);
            }

            return propertyAssociations?.ToList();
        }

        /// <summary>
        /// Produces exactly one association, of kind LinePattern, tied to cloudProperty.
        /// </summary>
        private static IList<IPropertyAssociation> CreateLineStylePropertyAssociations(CloudProperty cloudProperty, object documentEntityManager)
        {
            var propertyAssociations = new List<IPropertyAssociation>();

            IPropertyAssociation patternAssociation = new PropertyAssociation(cloudProperty,
                GuardianPropertyKinds.LinePattern);
            propertyAssociations.Add(patternAssociation);
            return propertyAssociations;
        }

        /// <summary>
        /// For each LinePattern association, the associated element id is set to the category's
        /// projection pattern id even when no managed pattern has that id. Example: a category
        /// whose pattern id matches no entry in LinePatterns_All gets only the element id, with no
        /// associated property. Associations of other kinds are left untouched.
        /// </summary>
        public static void InitializePropertyAssociationsFromRevitCategory(
            Category category, IEnumerable<IPropertyAssociation> propertyAssociations, DocumentEntityManagerBase documentEntityManager)
        {
            if (category != null)
            {
                foreach (var propertyAssociation in propertyAssociations)
                {
                    if (propertyAssociation.AssociatedPropertyType.Value == (int)GuardianPropertyKinds.LinePattern)
                    {
                        var linePatternId = category.GetLinePatternId(GraphicsStyleType.Projection).GetIdValue();

                        var property = documentEntityManager?.LinePatterns_All.Where(x => x.GetElementOrCategoryId().GetIdValue() == linePatternId)
                            .FirstOrDefault();

                        propertyAssociation.SetAssociatedElementId(linePatternId);
                        if (property != null)
                        {
                            // The sync cookie guid is ensured for the property's workspace before
                            // it is read, so the association receives a current cookie.
                            property.EnsureSyncCookieGuid(property.Context.GuardianContext.WorkspaceInfo?.WorkspaceGuid);
                            propertyAssociation.SetAssociatedProperty(property.GuardianPropertyRepresentation, property.SyncCookieGuid);
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Each LinePattern association is matched to the cloud line pattern whose
        /// CloudPropertyGuid equals the line style's LinePatternCloudPropertyGuid. Unlike the Revit
        /// path, no element id is set and the sync cookie is passed as null. Associations without a
        /// match are left as they were.
        /// </summary>
        public static void InitializePropertyAssociationsFromCloudProperty(
            CloudProperty cloudProperty, IEnumerable<IPropertyAssociation> propertyAssociations, CloudDocumentEntityManager documentEntityManager)
        {
            foreach (var propertyAssociation in propertyAssociations)
            {
                if (propertyAssociation.AssociatedPropertyType.Value == (int)GuardianPropertyKinds.LinePattern)
                {
                    var property = documentEntityManager?.LinePatterns_All.Where(
                        x => x.GuardianPropertyRepresentation.CloudPropertyGuid == cloudProperty.LineStyleDetails?.LinePatternCloudPropertyGuid)
                        .FirstOrDefault();
                    if (property != null)
                    {
                        propertyAssociation.SetAssociatedProperty(property.GuardianPropertyRepresentation, null);
                    }
                }
            }
        }
    }
}
