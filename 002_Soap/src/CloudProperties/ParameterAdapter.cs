/*
 * Converts Revit parameter elements to CloudProperty records and applies such records back to a
 * Revit document. GetCloudProperty reads a ParameterElement through GetGuardianParameterDefinition
 * and its binding. Create finds a shared parameter by GUID or makes one through a temporary shared
 * parameter file. Create and Update both bind categories through CreateOrUpdateParameterBinding
 * and then fix the vary-across-groups flag with SetVaryBetweenGroups. The remaining static helpers
 * list non-shared parameters, resolve parameters by id, build the parameter group picker list and
 * check for duplicate shared parameter names. The methods that change the document need the caller
 * to hold an open Revit transaction, as the Revit API requires for any model change.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.Extensions;
using Soap.GuardianLists.DisplayObject;
using Soap.GuardianParameters;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Mapping;
using Soap.MessageDialogs;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;

namespace Soap.CloudProperties
{
    public class ParameterAdapter
    {
        /// <summary>
        /// Returns null for anything other than a ParameterElement. documentEntityManager must be a
        /// RevitDocumentEntityManager, because its document is read straight away. A
        /// SharedParameterElement maps to PropertyType.SharedParameter; every other parameter
        /// element maps to ProjectParameter.
        /// </summary>
        public static CloudProperty GetCloudProperty(object revitObject, object documentEntityManager = null, GuardianParameterDefinition guardianParameterDefinition = null)
        {
            if (!(revitObject is ParameterElement paramElement))
            {
                return null;
            }

            PropertyType propertyType;
            Document document = (documentEntityManager as RevitDocumentEntityManager).RevitDocument;
            if (paramElement is SharedParameterElement)
            {
                propertyType = PropertyType.SharedParameter;
            }
            else
            {
                propertyType = PropertyType.ProjectParameter;
            }

            // A definition passed in by the caller is reused rather than copied, so the
            // BindingType and StorageType assignments below change the caller's object as well.
            if (guardianParameterDefinition == null) guardianParameterDefinition = GetGuardianParameterDefinition(document, paramElement);

            List<GuardianCategory> guardianCategories = null;
            ElementBinding elementBinding = null;
            // Family documents have no project parameter binding map, so for them Categories stays
            // null and BindingType keeps whatever value the definition already had.
            if (!document.IsFamilyDocument)
            {
                if (document.ParameterBindings != null)
                {
                    elementBinding = document.ParameterBindings.get_Item(paramElement.GetDefinition()) as ElementBinding;
                }
            }

            if (elementBinding != null)
            {
                // InstanceBinding gives the instance code; any other ElementBinding, which in
                // practice is TypeBinding, gives the type code.
                if (elementBinding is InstanceBinding)
                {
                    guardianParameterDefinition.BindingType = (int)InstanceTypeBindingEnum.InstanceBinding;
                }
                else
                {
                    guardianParameterDefinition.BindingType = (int)InstanceTypeBindingEnum.TypeBinding;
                }

                guardianCategories = new List<GuardianCategory>();
                foreach (Category category in elementBinding.Categories)
                {
                    // Stale or null categories in the binding are skipped, so the list can come
                    // out shorter than the binding's category set.
                    if (category == null || !category.IsValidObject()) continue;

                    guardianCategories.Add(new GuardianCategory()
                    {
                        CategoryId = category.Id.GetIdValue(),
                        CategoryName = category.Name,
                        CategoryType = (int)category.CategoryType
                    });
                }
            }
            CloudProperty cloudProperty = new CloudProperty
            {
                PropertyBasicInfo = new PropertyBasicInfo()
                {
                    PropertyName = paramElement?.Name,
                    IsDeleted = false
                },
                PropertyType = (int)propertyType,
                ParameterDetails = new ParameterPropertyDetails()
                {
                    GuardianParameterDefinition = guardianParameterDefinition,
                    Categories = guardianCategories
                },
            };
            // StorageType is derived from the DataType forge id. It is set after the CloudProperty
            // is built, but the object graph holds this same definition instance, so the value
            // still ends up in the result.
            guardianParameterDefinition.StorageType = (int)GuardianParameterHelper.GetStorageTypeBasedOnParameterType(MigrationUtils.GetParameterTypeCodeFromForgeId(guardianParameterDefinition.DataType));
            return cloudProperty;
        }

        /// <summary>
        /// Builds the definition record from the element's InternalDefinition. Shared parameters
        /// keep their own GUID and take group name, description and user-modifiable from the shared
        /// parameter file when that file holds the GUID; otherwise those three keep their defaults
        /// of null, null and true.
        /// </summary>
        public static GuardianParameterDefinition GetGuardianParameterDefinition(Document document, ParameterElement parameterElement)
        {
            if (parameterElement == null)
            {
                return null;
            }

            InternalDefinition definition = parameterElement.GetDefinition();
            GuardianParameterSourceType sourceType = GuardianParameterSourceType.Project;
            string guid;
            bool isShared = false;
            bool userModifiable = true;
            string definitionGroup = null;
            string description = null;
            if (parameterElement is SharedParameterElement sharedParameterElement)
            {
                sourceType = GuardianParameterSourceType.Shared;
                guid = sharedParameterElement.GuidValue.ToString();
                isShared = true;
                // The lookup key is the GUID in default "D" string form. A null document passes a
                // null Application to the lookup.
                var externalDefinition = RevitUtils.SharedParams.GetExternalDefinition(document?.Application, sharedParameterElement.GuidValue.ToString());
                if (externalDefinition != null)
                {
                    definitionGroup = externalDefinition.OwnerGroup.Name;
                    userModifiable = externalDefinition.UserModifiable;
                    description = externalDefinition.Description;
                }
            }
            else
            {
                // Project parameters have no GUID of their own, so a new random one is made on
                // every call; two calls for the same element give different GuardianParameterGuid
                // values.
                guid = System.Guid.NewGuid().ToString();
            }

            return new GuardianParameterDefinition()
            {
                GuardianParameterGuid = guid,
                Name = definition.Name,
                GroupId = definition.GetGroupTypeId()?.TypeId,
                SourceType = (int?)sourceType,
                DataType = definition.GetDataType().TypeId,
                Visible = definition.Visible,
                IsShared = isShared,
                UserModifiable = userModifiable,
                DefinitionGroup = definitionGroup,
                Description = description,
                VariesAcrossGroups = definition.VariesAcrossGroups,
            };
        }

        /// <summary>
        /// Returns null when the document, the basic info or the parameter details are missing.
        /// Otherwise it reuses the shared parameter whose GUID matches the cloud definition. Only
        /// when none exists does it create a definition and a SharedParameterElement. In both cases
        /// it then binds categories and applies the vary-across-groups setting.
        /// </summary>
        public static SharedParameterElement Create(Document document, CloudProperty cloudProperty)
        {
            SharedParameterElement sharedParamElement = null;
            if (document == null)
            {
                return sharedParamElement;
            }

            if (cloudProperty?.PropertyBasicInfo == null)
            {
                return sharedParamElement;
            }

            if (cloudProperty?.ParameterDetails == null)
            {
                return null;
            }

            string currentWorkspaceGuid = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid;
            var parameterPropertyDetails = cloudProperty.ParameterDetails;

            Definition definition = null;
            // Matching compares the element's GUID in default lowercase hyphenated form with the
            // stored string, so a stored GUID in another format or case finds nothing and a new
            // parameter is created.
            sharedParamElement =
                ElementStore.GetAllSharedParameters(document)?.FirstOrDefault(
                    x => x != null && x.GuidValue.ToString() == parameterPropertyDetails.GuardianParameterDefinition.GuardianParameterGuid);
            definition = sharedParamElement?.GetDefinition();
            InternalDefinition internalDefinition = null;

            if (definition == null) //create the new one
            {
                //store original config file name
                string originalConfigFile = document.Application.SharedParametersFilename;
                string tempSharedParamFile = RevitUtils.SharedParams.LoadTemporaryFile(document.Application);
                try
                {
                    var targetGuardianParameterDefinition = parameterPropertyDetails.GuardianParameterDefinition;
                    SharedParameterInfo sharedParameterParam = SharedParameterInfo.Create(targetGuardianParameterDefinition);
                    definition = RevitUtils.SharedParams.CreateNewDefinition(document.Application, targetGuardianParameterDefinition.Name, sharedParameterParam);

                    // If the new definition is not an ExternalDefinition, no element is created,
                    // but the binding step still runs with it.
                    if (definition is ExternalDefinition ed)
                    {
                        sharedParamElement = SharedParameterElement.Create(document, ed);
                    }
                    CreateOrUpdateParameterBinding(document, parameterPropertyDetails, definition);
                }
                finally
                {
                    // Runs on success and on exception alike, so the session never stays pointed
                    // at the temporary shared parameter file.
                    RevitUtils.SharedParams.RevertToOriginalSharedParameterFile(document.Application, originalConfigFile, tempSharedParamFile);
                }
            }
            else
            {
                CreateOrUpdateParameterBinding(document, parameterPropertyDetails, definition);
            }
            // The definition is read again from the element so that the newly created and the
            // reused paths both hand SetVaryBetweenGroups the document's InternalDefinition. It is
            // null when no element was made.
            internalDefinition = sharedParamElement?.GetDefinition();
            // A null VariesAcrossGroups is treated as false, so the flag is switched off if it was
            // on.
            SetVaryBetweenGroups(document, internalDefinition, cloudProperty.ParameterDetails.GuardianParameterDefinition.VariesAcrossGroups ?? false);

            return sharedParamElement;
        }

        /// <summary>
        /// Calls SetAllowVaryBetweenGroups only when the current flag differs from the wanted one.
        /// Any exception is swallowed, so a refusal leaves the flag as it was and the caller
        /// carries on.
        /// </summary>
        private static void SetVaryBetweenGroups(Document document, InternalDefinition internalDefinition, bool variesAcrossGroups)
        {
            try
            {
                if (internalDefinition != null && internalDefinition.VariesAcrossGroups != variesAcrossGroups)
                {
                    internalDefinition?.SetAllowVaryBetweenGroups(document, variesAcrossGroups);
                }

            }
            catch (System.Exception)
            {
            }
        }

        /// <param name="allowParameterCategoryDelete">
        /// allow to delete category while updating project parameter. This can"t be allowed while updating shared paramater because it can effect to all other files/projects who are referring the parameter.
        /// This will be default allowed to false.
        /// </param>
        public static void Update(Document document, ParameterElement parameterElementToBeUpdated, CloudProperty cloudProperty, string projectPropertyGuid, PropertySaveOptions saveOptions, bool allowParameterCategoryDelete = false)
        {
            // Does nothing if the document, the element or the cloud property is null, or if the
            // parameter details are missing. The steps then run in a fixed order: rename, then
            // group and binding, then clearing stored GUIDs, each gated by its own save option.
            if (document == null || parameterElementToBeUpdated == null || cloudProperty == null)
            {
                return;
            }

            var parameterPropertyDetails = cloudProperty.ParameterDetails;
            if (parameterPropertyDetails == null)
            {
                return;
            }

            if (saveOptions.SaveName)
            {
                // PropertyBasicInfo is not null-checked here, so SaveName requires it to be
                // present.
                parameterElementToBeUpdated.Name = cloudProperty.PropertyBasicInfo.PropertyName;
            }

            if (saveOptions.SaveContent)
            {
                InternalDefinition internalDefinition = parameterElementToBeUpdated.GetDefinition();
                var targetGuardianParameterDefinition = parameterPropertyDetails.GuardianParameterDefinition;
                if (targetGuardianParameterDefinition != null)
                {
                    bool isGroupChanged = false;

                    // Any exception while reading or setting the group is ignored. isGroupChanged
                    // is only true if the mismatch was detected before a failure.
                    try
                    {
                        if (internalDefinition.GetGroupTypeId().TypeId != targetGuardianParameterDefinition.GroupId)
                        {
                            isGroupChanged = true;
                            internalDefinition.SetGroupTypeId(new ForgeTypeId(targetGuardianParameterDefinition.GroupId));
                        }
                    }
                    catch
                    { }

                    // A group change is passed as updateBinding, so the binding is reinserted
                    // under the new group even when no category changed.
                    CreateOrUpdateParameterBinding(document, parameterPropertyDetails, internalDefinition, isGroupChanged, allowParameterCategoryDelete);
                    SetVaryBetweenGroups(document, internalDefinition, targetGuardianParameterDefinition.VariesAcrossGroups ?? false);
                }
            }

            if (saveOptions.SaveGuid)
            {
                // The cloud property GUID, and the project property GUID when one is given, are
                // cleared from storage on every project parameter element where they are recorded
                // under the current workspace. This stops other elements from still claiming the
                // same cloud property.
                string currentWorkspaceGuid = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid;
                RemoveGuidIfExistsInAnyElements(document, cloudProperty.CloudPropertyGuid, currentWorkspaceGuid);
                if (!string.IsNullOrWhiteSpace(projectPropertyGuid))
                {
                    RemoveGuidIfExistsInAnyElements(document, projectPropertyGuid, currentWorkspaceGuid);
                }
            }
        }

        /// <param name="updateBinding">update binding even if its reinsert</param>
        /// <param name="allowParameterCategoryDelete">
        /// allow to delete category while updating project parameter. This can"t be allowed while updating shared paramater because it can effect to all other files/projects who are referring the parameter.
        /// This will be default allowed to false.
        /// </param>
        private static bool CreateOrUpdateParameterBinding(Document document, ParameterPropertyDetails parameterPropertyDetails, Definition definition, bool updateBinding = false, bool allowParameterCategoryDelete = false)
        {
            // Returns true only when Insert or ReInsert reports success, so family documents and
            // unchanged bindings return false. In a project document an empty or null category
            // list returns false before anything is touched. Each CategoryId is cast to
            // BuiltInCategory, so only ids of built-in categories resolve. Ids that do not resolve
            // are dropped silently.
            bool bindingResult = false;

            var targetGuardianParameterDefinition = parameterPropertyDetails.GuardianParameterDefinition;
            CategorySet categorySet = new CategorySet();
            if (!document.IsFamilyDocument)
            {
                if (parameterPropertyDetails.Categories == null || !parameterPropertyDetails.Categories.Any())
                {
                    return false;
                }

                foreach (var guardianCategory in parameterPropertyDetails.Categories)
                {
                    Category category = Category.GetCategory(document, (BuiltInCategory)guardianCategory.CategoryId);
                    if (category != null && category.IsValidObject())
                    {
                        categorySet.Insert(category);
                    }
                }
            }

            MigrationUtils.GetBuiltInParameterGroupFromForgeId(parameterPropertyDetails.GuardianParameterDefinition.GroupId);

            ExternalDefinition externalDefinition = definition as ExternalDefinition;
            // In a family document only an ExternalDefinition is applied. An existing family
            // parameter is replaced and a missing one is added, with BindingType 0 passed as the
            // instance flag. Category sets do not apply here.
            if (document.IsFamilyDocument && externalDefinition != null)
            {
                var familyParameter = document.FamilyManager.get_Parameter(definition);
                if (familyParameter != null)
                {
                    document.FamilyManager.ReplaceParameter(familyParameter, externalDefinition, new ForgeTypeId(parameterPropertyDetails.GuardianParameterDefinition.GroupId), parameterPropertyDetails.GuardianParameterDefinition.BindingType == 0);
                }
                else
                {
                    document.FamilyManager.AddParameter(externalDefinition, new ForgeTypeId(parameterPropertyDetails.GuardianParameterDefinition.GroupId), parameterPropertyDetails.GuardianParameterDefinition.BindingType == 0);
                }
            }

            ElementBinding elementBinding = null;
            if (!document.IsFamilyDocument && document.ParameterBindings != null)
            {
                elementBinding = document.ParameterBindings.get_Item(definition) as ElementBinding;

                // A definition with no binding yet gets a new InstanceBinding or TypeBinding over
                // the resolved categories, inserted under the definition's group.
                if (elementBinding == null)
                {
                    if (targetGuardianParameterDefinition.BindingType == (int)InstanceTypeBindingEnum.InstanceBinding)
                    {
                        elementBinding = new InstanceBinding(categorySet);
                    }
                    else
                    {
                        elementBinding = new TypeBinding(categorySet);
                    }

                    bindingResult = document.ParameterBindings.Insert(definition, elementBinding, new ForgeTypeId(parameterPropertyDetails.GuardianParameterDefinition.GroupId));
                }
                else
                {
                    // The existing categories are copied to a list first, so the binding's own set
                    // can be changed while the original membership is still being compared.
                    List<Category> linkedCategories = new List<Category>();
                    foreach (Category category in elementBinding.Categories)
                    {
                        linkedCategories.Add(category);
                    }

                    // Adds any target category not yet bound, matching by category id. For
                    // example, with Walls already bound and a target of Walls and Doors, only
                    // Doors is inserted and updateBinding becomes true.
                    foreach (Category category in categorySet)
                    {
                        if (!linkedCategories.Any(x => x.Id == category.Id))
                        {
                            elementBinding.Categories.Insert(category);
                            updateBinding = true;
                        }
                    }

                    // Bound categories missing from the target list are erased only when the
                    // caller allows it. Otherwise the binding only ever grows.
                    if (allowParameterCategoryDelete)
                    {
                        foreach (Category category in linkedCategories)
                        {
                            if (!parameterPropertyDetails.Categories.Any(x => x.CategoryId == category.Id.GetIdValue()))
                            {
                                elementBinding.Categories.Erase(category);
                                updateBinding = true;
                            }
                        }
                    }

                    if (updateBinding)
                    {
                        // Before ReInsert, vary-between-groups is switched off when the target
                        // wants it on; Create and Update switch it back on afterwards through
                        // SetVaryBetweenGroups. When the definition is an ExternalDefinition the
                        // cast gives null and this step does nothing.
                        if(targetGuardianParameterDefinition.VariesAcrossGroups ?? false)
                        {
                            SetVaryBetweenGroups(document, definition as InternalDefinition, false);
                        }
                        bindingResult = document.ParameterBindings.ReInsert(definition, elementBinding, new ForgeTypeId(parameterPropertyDetails.GuardianParameterDefinition.GroupId));
                    }
                }
            }
            return bindingResult;
        }

        /// <summary>
        /// Lists the valid categories currently bound to the element that the cloud property no
        /// longer names. If the cloud category list is null, every valid bound category is
        /// returned. The result is empty for null input, for family documents and for unbound
        /// parameters. This matches what Update erases when category deletion is allowed.
        /// </summary>
        public static IEnumerable<Category> GetCategoriesToRemoveFromProject(Document document, ParameterElement parameterElementToBeUpdated, CloudProperty cloudProperty)
        {
            ElementBinding elementBinding = null;
            List<Category> categoriesToRemove = new List<Category>();

            if (document == null || parameterElementToBeUpdated == null || cloudProperty?.ParameterDetails == null)
            {
                return categoriesToRemove;
            }

            var parameterPropertyDetails = cloudProperty.ParameterDetails;
            InternalDefinition internalDefinition = parameterElementToBeUpdated.GetDefinition();
            if (!document.IsFamilyDocument)
            {
                if (document.ParameterBindings != null)
                {
                    elementBinding = document.ParameterBindings.get_Item(internalDefinition) as ElementBinding;
                }
            }

            if (elementBinding != null)
            {
                foreach (Category category in elementBinding.Categories)
                {
                    if (category != null && category.IsValidObject())
                    {
                        if (parameterPropertyDetails.Categories == null || !parameterPropertyDetails.Categories.Any(x => x.CategoryId == category.Id.GetIdValue()))
                        {
                            categoriesToRemove.Add(category);
                        }
                    }
                }
            }
            return categoriesToRemove;
        }

        /// <summary>
        /// Negative ids are treated as built-in parameters and cast straight to BuiltInParameter.
        /// For any other id, parameterId itself is ignored and the lookup uses parameterElement's
        /// definition, returning null when that element is missing.
        /// </summary>
        public static Parameter GetParameter(long parameterId, Element element, ParameterElement parameterElement = null)
        {
            if (element == null)
            {
                return null;
            }

            if (IsBuiltInParameter(parameterId))
            {
                return element.get_Parameter((BuiltInParameter)parameterId);
            }
            else
            {
                if (parameterElement == null)
                {
                    return null;
                }

                return element?.get_Parameter(parameterElement.GetDefinition());
            }
        }

        /// <summary>
        /// Returns only parameters without a shared GUID, keyed by element id. Shared parameters
        /// are left out.
        /// </summary>
        public static IDictionary<long, string> GetProjectParameters(Document document)
        {
            IDictionary<long, string> projectParameters = new Dictionary<long, string>();

            // In a project document the binding map is walked. In a family document the
            // FamilyManager parameters are walked instead, skipping those without a definition.
            if (!document.IsFamilyDocument && document.ParameterBindings != null)
            {
                DefinitionBindingMapIterator iterator = document.ParameterBindings.ForwardIterator();
                while (iterator.MoveNext())
                {
                    string paramName = iterator.Key.Name;
                    string guid = string.Empty;
                    long id = 0;

                    if (iterator.Key is ExternalDefinition externalDefinition)
                    {
                        guid = externalDefinition.GUID.ToString();
                    }
                    else if (iterator.Key is InternalDefinition internalDefinition)
                    {
                        id = internalDefinition.Id.GetIdValue();
                    }

                    // Only definitions without a GUID are kept. An ExternalDefinition always has
                    // one, so only InternalDefinitions contribute, keyed by their element id
                    // value.
                    if (string.IsNullOrEmpty(guid))
                    {
                        projectParameters.Add(id, paramName);
                    }
                }
            }
            else if (document.IsFamilyDocument)
            {
                var familyParameters = document.FamilyManager.GetParameters();
                foreach (FamilyParameter fp in familyParameters)
                {
                    if (fp.Definition == null)
                    {
                        continue;
                    }

                    string paramName = fp.Definition.Name;
                    string guid = string.Empty;
                    long id = 0;

                    if (fp.Definition is ExternalDefinition externalDefinition)
                    {
                        guid = externalDefinition.GUID.ToString();
                    }
                    else if (fp.Definition is InternalDefinition internalDefinition)
                    {
                        id = internalDefinition.Id.GetIdValue();
                    }

                    if (string.IsNullOrEmpty(guid))
                    {
                        projectParameters.Add(id, paramName);
                    }
                }
            }


            return projectParameters;
        }

        /// <summary>
        /// Returns true when the id is among the non-shared parameters returned by
        /// GetProjectParameters. That dictionary is rebuilt on every call.
        /// </summary>
        public static bool IsProjectSharedParameter(Document document, long parameterId)
        {
            return GetProjectParameters(document).ContainsKey(parameterId);
        }
        /// <summary>
        /// Scans only definitions that are bound in the project and compares GUIDs as
        /// default-format strings with an exact, case-sensitive match. It returns the first match,
        /// or null when there is none.
        /// </summary>
        public static ExternalDefinition GetExternalDefinition(Document document, string guid)
        {
            DefinitionBindingMapIterator iterator = document.ParameterBindings.ForwardIterator();
            while (iterator.MoveNext())
            {
                if (iterator.Key is ExternalDefinition externalDefinition)
                {
                    if (string.Equals(guid, externalDefinition.GUID.ToString()))
                    {
                        return externalDefinition;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Only negative ids count as built-in, so zero and every positive id are treated as
        /// element ids.
        /// </summary>
        public static bool IsBuiltInParameter(long parameterId)
        {
            return parameterId < 0;
        }

        /// <summary>
        /// Lists every built-in parameter group except Structural Section Geometry, adds an "Other"
        /// entry with an empty key, and sorts the list by display text.
        /// </summary>
        public static List<KeyValueBasedDisplayObject<string>> GetParameterGroupList()
        {
            List<KeyValueBasedDisplayObject<string>> list = new List<KeyValueBasedDisplayObject<string>>();

            var builtInGroups = ParameterUtils.GetAllBuiltInGroups();

            foreach (var builtInParameterGroup in builtInGroups)
            {
                if (builtInParameterGroup == GroupTypeId.StructuralSectionGeometry)
                {
                    continue;
                }

                string strName = LabelUtils.GetLabelForGroup(builtInParameterGroup);
                list.Add(KeyValueBasedDisplayObject<string>.Create(new KeyValuePair<string, string>(builtInParameterGroup.TypeId, strName)));
            }
            list.Add(KeyValueBasedDisplayObject<string>.Create(new KeyValuePair<string, string>("", Resources.Other)));

            return list.OrderBy(x => x.DisplayText).ToList();
        }
        /// <summary>
        /// The parameter elements are collected into a list first, and then each element whose
        /// stored cloud property GUID for the workspace equals the given one has that storage
        /// cleared.
        /// </summary>
        private static void RemoveGuidIfExistsInAnyElements(Document document, string cloudPropertyGuid, string currentWorkspaceGuid)
        {
            var elements = ElementStore.GetAllProjectParameters(document).ToList();
            foreach (var element in elements)
            {
                if (RevitExtensibleStorageHelper.GetCloudPropertyGuidInStorage(element, currentWorkspaceGuid).Equals(cloudPropertyGuid))
                {
                    RevitExtensibleStorageHelper.ClearMultiCloudPropertyFromStorage_woTransaction(element, currentWorkspaceGuid);
                }
            }
        }
        /// <summary>
        /// Checks the counterpart provider's shared parameters for an exact, case-sensitive name
        /// match. On a match it shows an information dialog naming the property and returns true.
        /// It returns false when nothing matches or when the provider has no counterpart or no
        /// shared parameter list.
        /// </summary>
        public static bool IsSharedParameterNameExists(ISyncDataProvider syncDataProvider, string propertyName)
        {
            IPropertyItem existItem = syncDataProvider.CounterpartDEM?.SharedParameter_All?.FirstOrDefault(x => x.Name == propertyName);
            if (existItem != null)
            {
                MessageDialog.ShowOKDialog(string.Format(Resources.Shared_parameter_name_already_exist, propertyName), MessageDialogStyle.Information);
                return true;
            }
            return false;
        }
    }
}
