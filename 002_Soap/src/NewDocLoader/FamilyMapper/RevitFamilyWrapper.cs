/*
 * Captures a loadable family's project-level facts when it is built: category, placement type,
 * in-place and mass flags, the family element's parameters, and the first type's parameters with
 * the values its family-type parameters allow. It loads family-document details on demand by
 * opening the family for editing: FamilyManager parameters, per-type parameter values and nested
 * family names. IsFamilyEqualsTo compares two wrappers on these facts, project-level checks first.
 * For a merge, CreateRemainingFamilyTypesInTargetFamily maps each source type to an existing
 * destination type or duplicates a new one, recording names in
 * SourceTypeToNewDestinationTypeDictionary. ChangeMergingFamilyTypeToEquivalentInTargetFamily then
 * reads that dictionary to move instances and delete source types. Both wrappers need their family
 * details loaded before type creation, because it reads FamilyManager_FamilyTypeAndParamValues on
 * both.
 */
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Processor;
using Soap.ProgressDialogs;
using Soap.Properties;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Soap.NewDocLoader.FamilyMapper
{
    public partial class RevitFamilyWrapper
    {
        /// <summary>
        /// The two outcomes DetermineActionAndStoreMatchingTypeInDestFamily can choose for one
        /// source family type.
        /// </summary>
        private enum FamilyTypeMappingActionsType
        {
            MapToExisting,
            CreateNewType,
        }

        /// <summary>
        /// The result of that choice. Each factory method fills only the fields that belong to its
        /// ActionType: the destination name for MapToExisting, and the name, base name and source
        /// type for CreateNewType.
        /// </summary>
        private class FamilyTypeMappingAction
        {
            public FamilyTypeMappingActionsType ActionType { get; set; }
            public string MapToExisting_DestTypeName { get; set; }

            public string CreateType_SourceFullyName { get; set; }

            /// <summary>
            /// The source type name with any renumbering suffix split off by
            /// SplitRenumeredFamilyIfMatch, or the full name when nothing was split.
            /// GetNameForNewTypeInDestination uses it as the stem for a conflict-free new name.
            /// </summary>
            public string CreateType_SourceBaseName { get; set; }

            /// <summary>
            /// The project symbol of the source type, found by case-insensitive name. It may be
            /// null. CreateRemainingFamilyTypesInTargetFamily casts it to FamilySymbol and copies
            /// project and extended parameter values from it.
            /// </summary>
            public ElementType SourceFamilyType { get; set; }

            public static FamilyTypeMappingAction Create_MapToExisting(string destTypeName)
            {
                return new FamilyTypeMappingAction
                {
                    ActionType = FamilyTypeMappingActionsType.MapToExisting,
                    MapToExisting_DestTypeName = destTypeName
                };
            }

            public static FamilyTypeMappingAction Create_CreateType(string sourceFullName, string sourceBaseName, ElementType sourceFamilyType)
            {
                return new FamilyTypeMappingAction
                {
                    ActionType = FamilyTypeMappingActionsType.CreateNewType,
                    CreateType_SourceFullyName = sourceFullName,
                    CreateType_SourceBaseName = sourceBaseName,
                    SourceFamilyType = sourceFamilyType,
                };
            }
        }

        /// <summary>
        /// Set only when the wrapper is built from a Family, or re-pointed by
        /// RereferFamilyParticulars. Otherwise UPI falls back to PropertyItem.UPI.
        /// </summary>
        private UniversalPropertyInfo _upi;
        private ElementId _familyId;

        public IPropertyItem PropertyItem { get; set; }
        public Document RevitDocument { get; set; }

        public string FamilyName { get; set; }
        public List<string> NestedFamilyNames { get; set; } = new List<string>();
        /// <summary>
        /// Prefers the locally built info over the property item's, so a wrapper created straight
        /// from a Family works with no PropertyItem.
        /// </summary>
        public UniversalPropertyInfo UPI => this._upi ?? PropertyItem?.UPI;
        /// <summary>
        /// Same fallback for the id: the family's own id when it was captured, otherwise the
        /// element id carried by UPI. Null when neither exists, which makes IsMappingCompatible
        /// return false.
        /// </summary>
        public ElementId FamilyId => this._familyId ?? UPI?.ElementIdWrapper?.ElementId;
        public ElementId FamilyCategoryId { get; set; }
        /// <summary>
        /// Guards both LoadFamilyDetails overloads, so a wrapper opens and reads its family
        /// document at most once.
        /// </summary>
        public bool IsFamilyDocDataLoaded { get; set; } = false;

        public FamilyPlacementType FamilyPlacementType { get; set; }
        public bool IsInPlace { get; set; }
        public bool IsConceptualMassFamily { get; set; }

        /// <summary>
        /// Parameters of the family's first symbol as seen in the project.
        /// CompareForProjectLevelDetails compares them by count and definition, not by value.
        /// </summary>
        public List<InProjectParameterWrapper> Project_Family_AnyTypeParameters { get; set; }
        /// <summary>
        /// The family element's own parameters, minus those whose names match the ignore labels.
        /// CompareForProjectLevelDetails compares them including their values.
        /// </summary>
        public List<InProjectParameterWrapper> FamilyMainDocParameters { get; set; } = new List<InProjectParameterWrapper>();

        /// <summary>
        /// Filled from FamilyManager by LoadFamilyDetails(Document), split by IsInstance. These
        /// stay null until then, and CompareListParams treats a null list as a mismatch.
        /// </summary>
        public List<FamilyParameterWrapper> FamilyManager_FamilyTypeParameters { get; set; }
        public List<FamilyParameterWrapper> FamilyManager_FamilyInstanceParameters { get; set; }
        /// <summary>
        /// One (parameter name, family name, type name) triple for each value a family-type
        /// parameter on the first symbol may take. Filled by InitTypeParams.
        /// </summary>
        public List<Tuple<string, string, string>> FamilyParamValues_param_fam_type = new List<Tuple<string, string, string>>();
        /// <summary>
        /// Maps a family type name to that type's parameter wrappers with values. It is built from
        /// the family document and extended by LoadTypesMissingInFamilyDoc. During a merge, a
        /// source entry is removed when its type maps to an existing destination type, and the
        /// destination gets a new entry for each type that is created.
        /// </summary>
        public Dictionary<string, List<FamilyParameterWrapper>> FamilyManager_FamilyTypeAndParamValues { get; set; } = new Dictionary<string, List<FamilyParameterWrapper>>();
        /// <summary>
        /// Project type parameter values per type name. A source entry is removed when its type
        /// maps to an existing type, and is copied to the destination under the new name when a
        /// type is created. SetProjectParameters reads it.
        /// </summary>
        public Dictionary<string, List<FamilyParameterWrapper>> TypeProjectParametersPerFamilyTypeName { get; set; } = new Dictionary<string, List<FamilyParameterWrapper>>();

        /// <summary>
        /// Resolves the id to a Family. A null document, or an element that is not a Family, leaves
        /// everything except RevitDocument at its default.
        /// </summary>
        public RevitFamilyWrapper(Document revitDocument, ElementId familyId)
        {
            Family family = revitDocument?.GetElement(familyId) as Family;

            InitFromProject(revitDocument, family);
        }

        public RevitFamilyWrapper(Document revitDocument, Family family)
        {
            InitFromProject(revitDocument, family);
        }

        /// <summary>
        /// With a null family only RevitDocument is stored, so FamilyId, FamilyName and the
        /// parameter lists keep their defaults (null or empty).
        /// </summary>
        private void InitFromProject(Document revitDocument, Family family)
        {
            this.RevitDocument = revitDocument;

            if (family != null)
            {
                this._familyId = family.Id;
                this.FamilyName = family.Name;

                // This wrapper's own UPI, which the UPI and FamilyId properties then prefer over
                // any PropertyItem.
                this._upi = UniversalPropertyInfo.Create(family, revitDocument, true, false);

                this.FamilyCategoryId = family.FamilyCategoryId;

                this.FamilyMainDocParameters = GetFamilyDocumentParameters(family);
                this.FamilyPlacementType = family.FamilyPlacementType;
                this.IsInPlace = family.IsInPlace;
                this.IsConceptualMassFamily = family.IsConceptualMassFamily;

                InitTypeParams(family);
            }
        }

        /// <summary>
        /// Uses only the family's first symbol as the source of type-parameter definitions. Both
        /// lists are recreated first, so repeated calls do not accumulate entries. A family with no
        /// symbols leaves both lists empty.
        /// </summary>
        private void InitTypeParams(Family family)
        {
            Project_Family_AnyTypeParameters = new List<InProjectParameterWrapper>();
            FamilyParamValues_param_fam_type = new List<Tuple<string, string, string>>();

            var familyTypeElementId = family.GetFamilySymbolIds().FirstOrDefault();
            if (familyTypeElementId != null)
            {
                var familyType = family.Document.GetElement(familyTypeElementId);

                if (familyType != null)
                {
                    foreach (Parameter projectParam in familyType.Parameters)
                    {
                        InProjectParameterWrapper newParameterWrapper = new InProjectParameterWrapper(family.Document, projectParam);
                        Project_Family_AnyTypeParameters.Add(newParameterWrapper);

                        //DataType.FamilyType
                        if (projectParam.StorageType == StorageType.ElementId && Soap.Utils.ForgeTypeUtils.IsFamilyType(projectParam.Definition.GetDataType()))
                        {
                            // Records every value a family-type parameter may take.
                            // CompareForProjectLevelDetails then requires two families to offer
                            // the same (parameter, family, type) choices.
                            ISet<ElementId> idsOfPotentialValues = RevitUtils.GetFamilyTypeParameterValues(family, projectParam.Id);

                            if (idsOfPotentialValues != null)
                            {
                                foreach (var familyTypeId in idsOfPotentialValues)
                                {
                                    var matchingFamilyOrType = family.Document.GetElement(familyTypeId);
                                    // An allowed value may be a project FamilySymbol or a
                                    // NestedFamilyTypeReference. Elements of any other kind are
                                    // ignored.
                                    if (matchingFamilyOrType is FamilySymbol famType)
                                    {
                                        this.FamilyParamValues_param_fam_type.Add(new Tuple<string, string, string>(projectParam.Definition.Name, famType.FamilyName, famType.Name));
                                    }
                                    else if (matchingFamilyOrType is NestedFamilyTypeReference nestedFamTypeRef)
                                    {
                                        this.FamilyParamValues_param_fam_type.Add(new Tuple<string, string, string>(projectParam.Definition.Name, nestedFamTypeRef.FamilyName, nestedFamTypeRef.Name));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the wrapper from a document entity and registers itself as that RevitEntity's
        /// RevitFamilyWrapper. Name and category come from UPI, not from the Family. If the element
        /// is not a Family, nothing is set, not even PropertyItem.
        /// </summary>
        public RevitFamilyWrapper(IPropertyItem propertyItem)
        {
            Family family = propertyItem.DocumentEntityManager.DocumentWrapper.GetRevitDocument()?.GetElement(propertyItem.UPI.ElementIdWrapper.ElementId) as Family;

            var revitEntity = propertyItem as Entity.RevitEntity;
            if (family != null)
            {
                if (revitEntity != null)
                {
                    revitEntity.RevitFamilyWrapper = this;
                }
                this.PropertyItem = propertyItem;

                this.RevitDocument = propertyItem != null ? propertyItem.DocumentEntityManager?.DocumentWrapper?.GetRevitDocument() : null;

                this.FamilyName = UPI.Name;

                this.FamilyCategoryId = UPI.ParentCategoryId;

                this.FamilyMainDocParameters = GetFamilyDocumentParameters(family);
                this.FamilyPlacementType = family.FamilyPlacementType;
                this.IsInPlace = family.IsInPlace;
                this.IsConceptualMassFamily = family.IsConceptualMassFamily;

                InitTypeParams(family);
            }
        }

        /// <summary>
        /// Built-in parameters that are left out of the family-element parameter list, so they play
        /// no part in the project-level comparison.
        /// </summary>
        private static readonly List<BuiltInParameter> IgnoreParamsList = new List<BuiltInParameter>
        {
            (BuiltInParameter)(-1002502),
            (BuiltInParameter)(-1002503),
            (BuiltInParameter)(-1002053),
            (BuiltInParameter)(-1002067),
            (BuiltInParameter)(-1013201)
        };

        /// <summary>
        /// Labels for IgnoreParamsList, computed on first use and cached for the process. Filtering
        /// is by Definition.Name against these labels, so it depends on the labels LabelUtils
        /// returns in the running session.
        /// </summary>
        private static List<string> IgnoreLocalizedParamList;

        /// <summary>
        /// Returns the family element's ordered parameters, wrapped, skipping any whose definition
        /// name equals one of the ignore labels.
        /// </summary>
        private static List<InProjectParameterWrapper> GetFamilyDocumentParameters(Family family)
        {
            if (IgnoreLocalizedParamList == null)
            {
                IgnoreLocalizedParamList = IgnoreParamsList.Select(x => LabelUtils.GetLabelFor(x)).ToList();
            }

            List<InProjectParameterWrapper> familyMainDocParameters =
                    family.GetOrderedParameters()
                    .Where(p => !IgnoreLocalizedParamList.Contains(p.Definition.Name)).Select(p => new InProjectParameterWrapper(family.Document, p))
                    .ToList();

            return familyMainDocParameters;
        }

        /// <summary>
        /// Maps a source type name to the destination type name, for both mapped and newly created
        /// types. CreateRemainingFamilyTypesInTargetFamily creates it.
        /// ChangeMergingFamilyTypeToEquivalentInTargetFamily reads it to choose each instance's new
        /// symbol.
        /// </summary>
        public Dictionary<string, string> SourceTypeToNewDestinationTypeDictionary { get; set; }
        /// <summary>
        /// Distinct (family name, type name) pairs that any type's parameter values reference in
        /// the family document. Null until the family details are loaded.
        /// </summary>
        public List<Tuple<string, string>> FamiliesAndTypesUsedInParamValues { get; set; }

        /// <summary>
        /// Opens the family document with EditFamily, reads it, and closes it unless it was already
        /// open in the UI. It then adds entries for project types that the family document did not
        /// list. FamilyId must resolve to a Family in RevitDocument.
        /// </summary>
        public void LoadFamilyDetails()
        {
            var revitDocument = this.RevitDocument;
            var family = revitDocument?.GetElement(FamilyId) as Family;
            if (!IsFamilyDocDataLoaded && family.IsValidObject && family.IsEditable)
            {
                // Checked before EditFamily, so a family document that was already open in the UI
                // is left open afterwards.
                var fileOriginallyOpenInUI = RevitUtils.IsFamilyOpenInRevitUI(revitDocument, family.Name);

                Document familyDocument = revitDocument.EditFamily(family);
                
                // This overload sets IsFamilyDocDataLoaded itself. The flag is set again below,
                // after the missing types have been added.
                this.LoadFamilyDetails(familyDocument);

                if (!fileOriginallyOpenInUI)
                {
                    // Closing without saving; the document was only read.
                    familyDocument.Close(false);
                }

                // Must run after the family document has been read, because it uses an entry of
                // FamilyManager_FamilyTypeAndParamValues as its template.
                this.LoadTypesMissingInFamilyDoc(revitDocument, family);
                this.IsFamilyDocDataLoaded = true;
            }
        }

        /// <summary>
        /// Each project symbol whose name is not a key gets an entry: the template's instance
        /// wrappers, plus those of the symbol's own parameters that match a template type parameter
        /// by definition (values ignored). Example: the family document yields only "A" and the
        /// project holds symbols A and C. C then gets A's instance wrappers plus C's own parameters
        /// that match A's type parameters.
        /// </summary>
        private void LoadTypesMissingInFamilyDoc(Document document, Family family)
        {
            if (FamilyManager_FamilyTypeAndParamValues?.Any() == true)
            {
                // Compared by exact, case-sensitive name.
                var FamTypesInCurrentFamily = family.GetFamilySymbolIds().Select(x => document.GetElement(x) as FamilySymbol).Where(x => !(this.FamilyManager_FamilyTypeAndParamValues.Any(y => string.Equals(y.Key, x.Name))))
                        .ToList();

                // The entry returned first serves as the template for parameter definitions. An
                // empty value list makes the loop add nothing.
                var firstParamValuesDic = this.FamilyManager_FamilyTypeAndParamValues.FirstOrDefault().Value;

                if (firstParamValuesDic != null)
                {
                    foreach (var currTypeInMissingTypes in FamTypesInCurrentFamily)
                    {
                        // The template's instance wrapper objects are reused in a new list, so the
                        // instance values are the template type's.
                        List<FamilyParameterWrapper> paramList_perCurrType = firstParamValuesDic.Where(x => x.IsInstanceParam).ToList();
                        var currFamType_ParamList = currTypeInMissingTypes.GetOrderedParameters().Select(x => new FamilyParameterWrapper(document, x, false)).ToList();

                        foreach (var typeParam in firstParamValuesDic.Where(x => !x.IsInstanceParam))
                        {
                            var matchingParam = currFamType_ParamList.FirstOrDefault(x => x.FamilyParameterComparer(typeParam, considerValue: false));
                            if (matchingParam != null)
                            {
                                paramList_perCurrType.Add(matchingParam);
                            }
                        }

                        this.FamilyManager_FamilyTypeAndParamValues.Add(currTypeInMissingTypes.Name, paramList_perCurrType);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a family document: the names of editable nested families, the FamilyManager
        /// parameters split into type and instance lists, per-type parameter values, and the
        /// distinct families and types those values reference. Does nothing once
        /// IsFamilyDocDataLoaded is set.
        /// </summary>
        public void LoadFamilyDetails(Document familyDocument)
        {
            if (!IsFamilyDocDataLoaded)
            {
                // Only editable families are kept. IsFamilyEqualsTo compares these names by count
                // and membership.
                this.NestedFamilyNames = new FilteredElementCollector(familyDocument)
                                                .OfClass(typeof(Family))
                                                .Cast<Family>()
                                                .Where(fam => fam.IsEditable == true)
                                                .Select(fam => fam.Name)
                                                .ToList();

                Autodesk.Revit.DB.FamilyManager familyManager = familyDocument.FamilyManager;

                this.FamilyManager_FamilyTypeParameters = new List<FamilyParameterWrapper>();
                FamilyManager_FamilyInstanceParameters = new List<FamilyParameterWrapper>();

                List<Tuple<string, string>> familiesUsedInParamValues = new List<Tuple<string, string>>();

                foreach (FamilyParameter familyParameter in familyManager.Parameters)
                {
                    if (!familyParameter.IsInstance)
                    {
                        this.FamilyManager_FamilyTypeParameters.Add(new FamilyParameterWrapper(familyDocument, familyParameter));
                    }
                    else
                    {
                        FamilyManager_FamilyInstanceParameters.Add(new FamilyParameterWrapper(familyDocument, familyParameter));
                    }
                }

                // Fills familiesUsedInParamValues as a side effect. Distinct removes pairs
                // repeated across types, because Tuple equality compares the items.
                FamilyManager_FamilyTypeAndParamValues = this.CalculateParametersPerFamilyType(familyDocument, familiesUsedInParamValues);
                this.FamiliesAndTypesUsedInParamValues = familiesUsedInParamValues.Distinct().ToList();

                IsFamilyDocDataLoaded = true;
            }
        }

        /// <summary>
        /// Re-points the wrapper to the given Family. FamilyId follows it. A locally owned UPI is
        /// rebuilt only when some UPI already exists, own or from PropertyItem. Other captured
        /// facts such as name and parameters stay as they were.
        /// </summary>
        public void RereferFamilyParticulars(Family family)
        {
            if (family != null)
            {
                this._familyId = family?.Id;

                if (this.UPI != null)
                {
                    this._upi = UniversalPropertyInfo.Create(family, family?.Document, true, false);
                }
            }
        }

        /// <summary>
        /// Resolves both families by id in mainDocument and delegates. A missing element resolves
        /// to null, which the overload rejects.
        /// </summary>
        public bool IsMappingCompatible(RevitFamilyWrapper otherFamilyWrapper, Document mainDocument)
        {
            var thisFamily = mainDocument.GetElement(this.FamilyId) as Family;
            var otherFamily = mainDocument.GetElement(otherFamilyWrapper.FamilyId) as Family;

            bool isCompatible = IsMappingCompatible(otherFamilyWrapper, thisFamily, otherFamily);

            return isCompatible;
        }

        /// <summary>
        /// Merge-compatible only when both ids are known and both Family objects exist. Neither may
        /// be in-place or a conceptual mass, and the category, three built-in parameter values and
        /// placement type must all be equal. These checks read the live Family objects, not the
        /// cached wrapper fields.
        /// </summary>
        public bool IsMappingCompatible(RevitFamilyWrapper otherFamilyWrapper, Family thisFamily, Family otherFamily)
        {
            if (FamilyId == null)
            {
                return false;
            }

            if (otherFamilyWrapper?.FamilyId == null)
            {
                return false;
            }

            if (thisFamily != null && otherFamily != null)
            {
                if (thisFamily.IsInPlace || otherFamily.IsInPlace)
                {
                    return false;
                }

                if (thisFamily.IsConceptualMassFamily || otherFamily.IsConceptualMassFamily)
                {
                    return false;
                }

                if (thisFamily.FamilyCategoryId != otherFamily.FamilyCategoryId)
                {
                    return false;
                }

                // Each of the three built-in parameters is compared through
                // RevitUtils.IsParamValueEqual, and any mismatch rejects the pair.
                if (!RevitUtils.IsParamValueEqual(thisFamily, otherFamily, (BuiltInParameter)(-1012843)))
                {
                    return false;
                }

                if (!RevitUtils.IsParamValueEqual(thisFamily, otherFamily, (BuiltInParameter)(-1012833)))
                {
                    return false;
                }

                if (!RevitUtils.IsParamValueEqual(thisFamily, otherFamily, (BuiltInParameter)(-1013441)))
                {
                    return false;
                }

                if (thisFamily.FamilyPlacementType != otherFamily.FamilyPlacementType)
                {
                    return false;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A two-stage equality check. The project-level check runs first. Then the family-document
        /// details of both wrappers are loaded, which may open each family, and counts, referenced
        /// families and types, nested family names and FamilyManager parameter definitions are
        /// compared. A wrapper compared with one of the same family id is never equal.
        /// </summary>
        public bool IsFamilyEqualsTo(RevitFamilyWrapper otherFamily)
        {
            if (!CompareForProjectLevelDetails(otherFamily))
            {
                return false;
            }

            this.LoadFamilyDetails();
            otherFamily?.LoadFamilyDetails();

            // Null on both sides passes these count checks, but CompareListParams below rejects a
            // null list.
            if (this.FamilyManager_FamilyTypeParameters?.Count != otherFamily.FamilyManager_FamilyTypeParameters?.Count)
            {
                return false;
            }

            if (this.FamilyManager_FamilyInstanceParameters?.Count != otherFamily.FamilyManager_FamilyInstanceParameters?.Count)
            {
                return false;
            }

            if (this.NestedFamilyNames?.Count != otherFamily.NestedFamilyNames?.Count)
            {
                return false;
            }

            // Both lists hold distinct pairs and have equal counts. Requiring every pair of this
            // list to be in the other therefore amounts to set equality.
            if (this.FamiliesAndTypesUsedInParamValues != null && otherFamily.FamiliesAndTypesUsedInParamValues != null)
            {
                if (FamiliesAndTypesUsedInParamValues?.Count != otherFamily.FamiliesAndTypesUsedInParamValues?.Count)
                {
                    return false;
                }

                //Compare the actual contents of both the lists
                if (!this.FamiliesAndTypesUsedInParamValues.All(x => otherFamily.FamiliesAndTypesUsedInParamValues.Any(y => string.Equals(x.Item1, y.Item1) && string.Equals(x.Item2, y.Item2))))
                {
                    return false;
                }
            }

            // Any nested family name of this wrapper that is missing from the other's list rejects
            // the pair.
            if (this.NestedFamilyNames?.FirstOrDefault(famName => otherFamily.NestedFamilyNames?.Contains(famName) != true) != null)
            {
                return false;
            }

            // FamilyManager parameters are compared by definition only; their values are not
            // considered.
            bool isComparingValues = false;

            if (!CompareListParams(this.FamilyManager_FamilyTypeParameters, otherFamily.FamilyManager_FamilyTypeParameters, isComparingValues))
            {
                return false;
            }

            if (!CompareListParams(this.FamilyManager_FamilyInstanceParameters, otherFamily.FamilyManager_FamilyInstanceParameters, isComparingValues))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Project-level checks, run before the family document is opened. The same family id, an
        /// in-place or mass family, or a differing category or placement type rejects the pair.
        /// Family-element parameters must match including values. First-symbol parameters must
        /// match in count and definition, and the allowed family-type values must match as triples.
        /// </summary>
        private bool CompareForProjectLevelDetails(RevitFamilyWrapper otherFamily)
        {
            if (FamilyId == otherFamily.FamilyId)
            {
                return false;
            }

            if (IsInPlace || otherFamily.IsInPlace)
            {
                return false;
            }

            if (IsConceptualMassFamily || otherFamily.IsConceptualMassFamily)
            {
                return false;
            }

            if (FamilyCategoryId != otherFamily.FamilyCategoryId)
            {
                return false;
            }

            if (FamilyPlacementType != otherFamily.FamilyPlacementType)
            {
                return false;
            }

            // Family-element parameters are compared with their values, unlike the type parameters
            // below.
            bool isComparingValues = true;

            if (!CompareListParams(this.FamilyMainDocParameters, otherFamily.FamilyMainDocParameters, isComparingValues))
            {
                return false;
            }

            if (Project_Family_AnyTypeParameters?.Count != otherFamily.Project_Family_AnyTypeParameters?.Count)
            {
                return false;
            }

            if (!CompareListParams(this.Project_Family_AnyTypeParameters, otherFamily.Project_Family_AnyTypeParameters, false))
            {
                return false;
            }

            // Both lists are created by InitTypeParams, so they are non-null for any wrapper built
            // from a Family. Every triple of this list must appear in the other.
            if (FamilyParamValues_param_fam_type != null && otherFamily.FamilyParamValues_param_fam_type != null)
            {
                if (FamilyParamValues_param_fam_type?.Count != otherFamily.FamilyParamValues_param_fam_type?.Count)
                {
                    return false;
                }

                //Compare the actual contents of both the lists
                if (!this.FamilyParamValues_param_fam_type.All(x => otherFamily.FamilyParamValues_param_fam_type.Any(y =>
                                                                                                                 string.Equals(x.Item1, y.Item1) &&
                                                                                                                 string.Equals(x.Item2, y.Item2) &&
                                                                                                                 string.Equals(x.Item3, y.Item3))))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Matches each primary parameter to the first secondary parameter with the same name,
        /// ignoring case, and then uses the wrapper's own comparer. A null list or a differing
        /// count fails. Wrappers of other kinds pass once a name match exists.
        /// </summary>
        private static bool CompareListParams(IEnumerable<ParameterWrapper> paramListPrimary, IEnumerable<ParameterWrapper> paramListSecondary, bool compareValues)
        {
            if (paramListPrimary == null || paramListSecondary == null)
            {
                return false;
            }

            if (paramListPrimary.Count() != paramListSecondary.Count())
            {
                return false;
            }

            foreach (var paranInCurrFam in paramListPrimary)
            {
                var ParamInCompFam = paramListSecondary.FirstOrDefault(x => string.Equals(x.ParameterName, paranInCurrFam.ParameterName, StringComparison.InvariantCultureIgnoreCase));
                if (ParamInCompFam == null)
                {
                    return false;
                }

                if (paranInCurrFam is InProjectParameterWrapper projSharedParamWrapper)
                {
                    if (!projSharedParamWrapper.ProjectFamilyParameterComparer(ParamInCompFam, compareValues))
                    {
                        return false;
                    }
                }
                else if (paranInCurrFam is FamilyParameterWrapper familyParamWrapper)
                {
                    // FamilyParameterWrapper is always compared without values, whatever
                    // compareValues is.
                    if (!familyParamWrapper.FamilyParameterComparer(ParamInCompFam as FamilyParameterWrapper, considerValue: false))
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Handles each source type key that still exists as a symbol of the source family. Mapped
        /// types are removed from this wrapper's maps. Each other type is duplicated in the
        /// destination in its own transaction and given project, extended and type values. It is
        /// then registered in the destination's maps and in
        /// SourceTypeToNewDestinationTypeDictionary. destinationEdited is true whenever any source
        /// key existed, even if every type was mapped.
        /// </summary>
        public void CreateRemainingFamilyTypesInTargetFamily(PropertyProcessingContext processingContext, Document mainDocument, RevitFamilyWrapper destFamilyWrapper, ProjectParameterDetail projectParameterDetail, ProcessingResult result, List<Tuple<string, string, BroadPropertyIdentifierWithItemElementId>> pendingSharedParameterToFix, out bool destinationEdited)
        {
            if (this.FamilyManager_FamilyTypeAndParamValues.Keys.Any())
            {
                destinationEdited = true;

                if (this.SourceTypeToNewDestinationTypeDictionary == null)
                {
                    this.SourceTypeToNewDestinationTypeDictionary = new Dictionary<string, string>();
                }

                bool canEditFamilyTypeParams = true;

                var destinationFamilyWrapper = destFamilyWrapper;

                // Resolved in the destination wrapper's document. The first symbol is the default
                // template for duplication.
                var inProjectDestFamily = destinationFamilyWrapper.RevitDocument.GetElement(destinationFamilyWrapper.FamilyId) as Family;

                var firstSymbolId = inProjectDestFamily.GetFamilySymbolIds().FirstOrDefault();
                var inProjectFirstDestinationSymbol = destinationFamilyWrapper.RevitDocument.GetElement(firstSymbolId) as FamilySymbol;

                // The keys are copied into a list because the loop removes entries from this
                // dictionary.
                List<string> sourceFamilyTypeNames = this.FamilyManager_FamilyTypeAndParamValues.Keys.ToList();

                var inProjectSourceFamily = RevitDocument.GetElement(FamilyId) as Family;

                foreach (string sourceFamilyTypeName in sourceFamilyTypeNames)
                {
                    var typesInSourceFamily = inProjectSourceFamily.GetFamilySymbolIds();
                    // Skips names that come from the family document but no longer exist as
                    // symbols of the project family.
                    if (typesInSourceFamily.Select(x => RevitDocument.GetElement(x)).FirstOrDefault(x => string.Equals(x?.Name, sourceFamilyTypeName)) is FamilySymbol)
                    {
                        // Re-read on each pass, so types created earlier in this loop count as
                        // candidates and as taken names for later source types.
                        var typesOnDestinationFamily = destinationFamilyWrapper.FamilyManager_FamilyTypeAndParamValues.Keys.ToList();
                        List<FamilyParameterWrapper> sourceFamTypeParams = this.FamilyManager_FamilyTypeAndParamValues[sourceFamilyTypeName];

                        var action = this.DetermineActionAndStoreMatchingTypeInDestFamily(destinationFamilyWrapper, projectParameterDetail, typesOnDestinationFamily, sourceFamilyTypeName, sourceFamTypeParams);

                        if (action.ActionType == FamilyTypeMappingActionsType.MapToExisting)
                        {
                            //Nothing to do here - no changes in the params or constraints of the types
                            this.FamilyManager_FamilyTypeAndParamValues.Remove(sourceFamilyTypeName);
                            // Dropped so that only types which are created carry their project
                            // parameter values over to the destination.
                            this.TypeProjectParametersPerFamilyTypeName.Remove(sourceFamilyTypeName);
                        }
                        else if (action.ActionType == FamilyTypeMappingActionsType.CreateNewType)
                        {
                            // One transaction for each created type, opened on the destination
                            // wrapper's document.
                            using (Transaction structureReplaceForFamilyType = new Transaction(destinationFamilyWrapper.RevitDocument, "Creating the family types"))
                            {
                                structureReplaceForFamilyType.Start();

                                // A first symbol with an empty name is renamed to the family name
                                // before it is used.
                                if (string.IsNullOrEmpty(inProjectFirstDestinationSymbol.Name))
                                {
                                    inProjectFirstDestinationSymbol.Name = inProjectDestFamily.Name;
                                }

                                Soap.RevitKnowledgebase.ElementRelationInfoStore elementRelationStore = processingContext.ElementRelationStore;
                                List<FamilyParameterWrapper> nonShareParamList = this.FamilyManager_FamilyTypeAndParamValues[sourceFamilyTypeName].Where(x => !x.IsInstanceParam).ToList();

                                var uniqueName = sourceFamilyTypeName;

                                // Overwrites the initial value with a name free of conflicts; see
                                // GetNameForNewTypeInDestination.
                                uniqueName = GetNameForNewTypeInDestination(action.CreateType_SourceBaseName, destinationFamilyWrapper.FamilyName, typesOnDestinationFamily, sourceFamilyTypeName);

                                //Create a new Type on the family of the target
                                var inProjectFamilySymbolStore = inProjectDestFamily.GetFamilySymbolIds();
                                // If the destination already has a symbol with exactly the source
                                // name, that symbol replaces the first symbol as the template for
                                // duplication. The lookup goes through this wrapper's
                                // RevitDocument.
                                var inProjFamilySym = inProjectFamilySymbolStore.Select(x => RevitDocument.GetElement(x)).Where(x => string.Equals(x?.Name, sourceFamilyTypeName))?.FirstOrDefault() as FamilySymbol;
                                if (inProjFamilySym != null)
                                {
                                    inProjectFirstDestinationSymbol = inProjFamilySym;
                                }

                                ElementType newFamilyType = inProjectFirstDestinationSymbol.Duplicate(uniqueName);

                                // Registers the new type with the relation store and marks its
                                // relation sets complete.
                                var newRelation_EleminedId = elementRelationStore.GetRelationOverview(Soap.RevitKnowledgebase.RelatedElementInfo.Create(mainDocument, newFamilyType, true));
                                newRelation_EleminedId?.SetRelationSetsCompleteStatus(isComplete: true);

                                var sourceFamilySymbol = action.SourceFamilyType as FamilySymbol;
                                var newFamilySymbol = newFamilyType as FamilySymbol;

                                //Set all the Type Params into the new Type that we just created
                                foreach (var projectParameterName in projectParameterDetail.TypeProjectParameterNames_nameAndIdOrGuid)
                                {
                                    // Copies each project type parameter, found by shared GUID or
                                    // id, from the source symbol to the new symbol.
                                    this.SetProjecParameter(projectParameterName, sourceFamilySymbol.Name, newFamilySymbol.Name, sourceFamilySymbol.Family, newFamilySymbol.Family);
                                }

                                this.SetTypeExtendedParameters(sourceFamilySymbol, newFamilySymbol);

                                // Records the new name so that instances of the source type are
                                // later moved to this type.
                                SourceTypeToNewDestinationTypeDictionary.Add(sourceFamilyTypeName, newFamilyType.Name);

                                result.WasDocumentEdited = true;
                                // Only non-instance wrappers of the source type are written.
                                // Formula-driven, missing, read-only and storage-mismatched
                                // parameters are skipped.
                                foreach (FamilyParameterWrapper param in nonShareParamList)
                                {
                                    if (!param.IsDeterminedByFormula)
                                    {
                                        var parameterFromNewFamily = newFamilyType.GetParameters(param.ParameterName)?.FirstOrDefault();

                                        if (parameterFromNewFamily != null && !parameterFromNewFamily.IsReadOnly && parameterFromNewFamily.StorageType == param.ParameterStorageType)
                                        {
                                            // Values are parsed back from their string form, and
                                            // an empty string becomes 0. Any exception while
                                            // setting a parameter is swallowed and the loop
                                            // continues with the next one.
                                            string paramValue = param.ParameterValue_premitive;
                                            try
                                            {
                                                switch (param.ParameterStorageType)
                                                {
                                                    case StorageType.Integer:
                                                        int intValue = string.IsNullOrEmpty(paramValue) ? 0 : int.Parse(paramValue);
                                                        parameterFromNewFamily.Set(intValue);
                                                        break;
                                                    case StorageType.Double:
                                                        double doubleValue = string.IsNullOrEmpty(paramValue) ? 0 : double.Parse(paramValue);
                                                        parameterFromNewFamily.Set(doubleValue);
                                                        break;
                                                    case StorageType.String:
                                                        string stringValue = paramValue ?? string.Empty;
                                                        parameterFromNewFamily.Set(stringValue);
                                                        break;
                                                    case StorageType.ElementId:
                                                        // An ElementId value is resolved by identity
                                                        // (material, family or nested reference) in the
                                                        // destination document, not copied as a raw id. An
                                                        // unresolved shared family symbol is queued as (new
                                                        // type name, parameter name, identifier).
                                                        if (param.BroadParameterValuePIwId != null)
                                                        {
                                                            var pi = param.BroadParameterValuePIwId;
                                                            Element element = GetMatchingElementFromDocument(destinationFamilyWrapper.RevitDocument, false, pi);

                                                            if (element != null)
                                                            {
                                                                parameterFromNewFamily.Set(element.Id);
                                                            }
                                                            else if (pi?.IsFamilySymbol == true && pi?.DoesBelongToASharedFamily == true)
                                                            {
                                                                pendingSharedParameterToFix?.Add(new Tuple<string, string, BroadPropertyIdentifierWithItemElementId>(uniqueName, parameterFromNewFamily.Definition?.Name, pi));
                                                            }
                                                        }

                                                        break;
                                                    default: break;
                                                }
                                            }
                                            catch
                                            {
                                            }

                                            if (!canEditFamilyTypeParams)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }

                                // Carries the source type's project parameter values over under
                                // the new name.
                                if (this.TypeProjectParametersPerFamilyTypeName.ContainsKey(sourceFamilyTypeName))
                                {
                                    var typeSetting = TypeProjectParametersPerFamilyTypeName[sourceFamilyTypeName];

                                    destinationFamilyWrapper.TypeProjectParametersPerFamilyTypeName.Add(uniqueName, typeSetting);
                                }

                                // Registers the new type in the destination map. Later passes then
                                // see its name as taken, and instance re-pointing can find its
                                // parameters by name.
                                destinationFamilyWrapper.FamilyManager_FamilyTypeAndParamValues.Add(uniqueName, nonShareParamList);

                                if (canEditFamilyTypeParams)
                                {
                                    structureReplaceForFamilyType.Commit();
                                }
                                else
                                {
                                    structureReplaceForFamilyType.RollBack();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                destinationEdited = false;
            }
        }

        /// <summary>
        /// When source and destination are the same family (names compared ignoring case), the name
        /// is built from the base name against both families' type names. Otherwise the desired
        /// name is used if it is free, or the base name is suffixed. Example: a different family
        /// with taken names "W" and "W 2", desired "W 2" and base "W": "W 2" is taken, so the
        /// result is "W 1".
        /// </summary>
        private string GetNameForNewTypeInDestination(string sourceTypeBaseName, string destFamilyName, List<string> takenNames, string desiredName)
        {
            if (string.Equals(FamilyName, destFamilyName, StringComparison.OrdinalIgnoreCase))
            {
                return NameForTypeCausingConflict(takenNames, sourceTypeBaseName);
            }
            else
            {
                if (!takenNames.Contains(desiredName, StringComparer.OrdinalIgnoreCase))
                {
                    return desiredName;
                }
                else
                {
                    return GetNewNameForTypeWithoutConflict(sourceTypeBaseName, takenNames);
                }
            }
        }

        /// <summary>
        /// Appends " 1", " 2" and so on to desiredName until the result is not taken, ignoring
        /// case; a free desiredName is returned unchanged. Example: desired "Door" with taken names
        /// "door" and "Door 1": "Door" and "Door 1" are taken, so the result is "Door 2".
        /// </summary>
        internal static string GetNewNameForTypeWithoutConflict(string desiredName, List<string> takenNames)
        {
            int index = 1;

            string newName = desiredName;
            while (takenNames.Contains(newName, StringComparer.OrdinalIgnoreCase))
            {
                newName = desiredName + " " + index.ToString();
                index++;
            }
            return newName;
        }

        /// <summary>
        /// Pools destination type names with this wrapper's remaining source keys, so the new name
        /// clashes with neither family.
        /// </summary>
        private string NameForTypeCausingConflict(List<string> typesOnDestinationFamily, string sourceBaseName)
        {
            List<string> existingNamesInDest = new List<string>();
            var typesOnSourceFamiliy = this.FamilyManager_FamilyTypeAndParamValues?.Keys?.ToList();

            if (typesOnDestinationFamily != null && typesOnDestinationFamily.Any())
            {
                existingNamesInDest.AddRange(typesOnDestinationFamily);
            }
            if (typesOnSourceFamiliy != null && typesOnSourceFamiliy.Any())
            {
                existingNamesInDest.AddRange(typesOnSourceFamiliy);
            }
            string actTypeName = GetNewNameForTypeWithoutConflict(sourceBaseName, existingNamesInDest);

            return actTypeName;
        }

        /// <summary>
        /// Tries three candidates in order. First, a destination type whose name was not split and
        /// equals the source base part. Second, a destination type whose full name equals the
        /// source name. Third, a split destination type whose base equals the source base part. A
        /// candidate must also pass ParameterListComparerWithValues. A success is recorded and
        /// returned as MapToExisting; otherwise the result is CreateNewType.
        /// </summary>
        private FamilyTypeMappingAction DetermineActionAndStoreMatchingTypeInDestFamily(RevitFamilyWrapper destinationFamiyWrapper, ProjectParameterDetail projectParameterDetail, List<string> typesInDestFamily, string sourceTypeName, List<FamilyParameterWrapper> sourceFamTypeParams)
        {
            var typeNameWithRenumber = typesInDestFamily.Select(x => new Tuple<string, Tuple<string, int>>(x, SoapExternalFamiliesGroupItem.SplitRenumeredFamilyIfMatch(x, true, false))).ToList();

            // A null split result means the whole name is used as the base part.
            Tuple<string, int> sourceTypeName_BasePart_Extn = SoapExternalFamiliesGroupItem.SplitRenumeredFamilyIfMatch(sourceTypeName, true, false);
            var sourceType_BasePart = sourceTypeName;
            if (sourceTypeName_BasePart_Extn != null)
            {
                sourceType_BasePart = sourceTypeName_BasePart_Extn.Item1;
            }

            var revitDoc = this.RevitDocument;

            var inProjectSourceFamily = revitDoc.GetElement(this.FamilyId) as Family;
            var inProjectDestFamily = revitDoc.GetElement(destinationFamiyWrapper.FamilyId) as Family;

            bool isParameterMatchForType(string typeInDestFamily)
            {
                var destinationFamilyParamList = destinationFamiyWrapper.FamilyManager_FamilyTypeAndParamValues[typeInDestFamily];

                return this.ParameterListComparerWithValues(
                                                sourceFamTypeParams.Where(x => !x.IsInstanceParam).ToList(),
                                                destinationFamilyParamList.Where(x => !x.IsInstanceParam).ToList(),
                                                projectParameterDetail,
                                                typeInDestFamily,
                                                sourceTypeName,
                                                inProjectSourceFamily,
                                                inProjectDestFamily);
            }

            // The first two branches test only the first name match against the parameters. The
            // third branch checks parameters inside its search, so it tries every split candidate.
            if (typeNameWithRenumber.FirstOrDefault(x => x.Item2 == null && string.Equals(sourceType_BasePart, x.Item1, StringComparison.OrdinalIgnoreCase)) is var typeMatchScomeUsingBasePartOnly &&
                typeMatchScomeUsingBasePartOnly != null &&
                isParameterMatchForType(typeMatchScomeUsingBasePartOnly.Item1))
            {
                SourceTypeToNewDestinationTypeDictionary.Add(sourceTypeName, typeMatchScomeUsingBasePartOnly.Item1);
                return FamilyTypeMappingAction.Create_MapToExisting(typeMatchScomeUsingBasePartOnly.Item1);
            }
            else if (
                typeNameWithRenumber.FirstOrDefault(x =>
                string.Equals(sourceTypeName, x.Item1, StringComparison.OrdinalIgnoreCase))
                is var typeMatchScomeUsingFullNames &&
                typeMatchScomeUsingFullNames != null &&
                isParameterMatchForType(typeMatchScomeUsingFullNames.Item1))
            {
                SourceTypeToNewDestinationTypeDictionary.Add(sourceTypeName, typeMatchScomeUsingFullNames.Item1);
                return FamilyTypeMappingAction.Create_MapToExisting(typeMatchScomeUsingFullNames.Item1);
            }
            else if (
                typeNameWithRenumber.FirstOrDefault(x =>
                    x.Item2 != null &&
                    string.Equals(sourceType_BasePart, x.Item2?.Item1, StringComparison.OrdinalIgnoreCase) &&
                    isParameterMatchForType(x.Item1))
                is var typeMatchWithBasePart &&
                typeMatchWithBasePart != null)
            {
                SourceTypeToNewDestinationTypeDictionary.Add(sourceTypeName, typeMatchWithBasePart.Item1);
                return FamilyTypeMappingAction.Create_MapToExisting(typeMatchWithBasePart.Item1);
            }
            else
            {
                //Create a new type in the destination family
                var firstSymbolInSourceFamily = inProjectSourceFamily.GetFamilySymbolIds().Select(x => revitDoc.GetElement(x)).OfType<ElementType>().FirstOrDefault(x => string.Equals(x.Name, sourceTypeName, StringComparison.OrdinalIgnoreCase));

                return FamilyTypeMappingAction.Create_CreateType(sourceTypeName, sourceType_BasePart, firstSymbolInSourceFamily);
            }
        }

        /// <summary>
        /// Looks among the values newFamily allows for this parameter for the first element whose
        /// name equals the current value's name, compared case-sensitively. Returns null when the
        /// current element is missing or unnamed, or when nothing matches.
        /// </summary>
        public ElementId GetMatchingFamilyTypeParameterValueForFamily(Document document, ElementId currentValueElementId, Family newFamily, Parameter parameterFromNewFamily)
        {
            Element element = document.GetElement(currentValueElementId);

            if (element != null && !string.IsNullOrEmpty(element.Name) && parameterFromNewFamily != null)
            {
                var idsOfRelevantParamValues = RevitUtils.GetFamilyTypeParameterValues(newFamily, parameterFromNewFamily.Id);

                if (idsOfRelevantParamValues != null)
                {
                    foreach (var idForValue in idsOfRelevantParamValues)
                    {
                        var eleInsideNewFam = document.GetElement(idForValue);
                        if (eleInsideNewFam != null && string.Equals(eleInsideNewFam.Name, element.Name))
                        {
                            return idForValue;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Moves instances from each source symbol to its destination counterpart: the mapped name,
        /// or otherwise the same name ignoring case. Old instance values are written back, known
        /// references are redirected, usages are transferred, and source types are deleted when
        /// allowed. The family is deleted only if all its types went. Everything except the
        /// category-diverted path runs in one transaction.
        /// </summary>
        public void ChangeMergingFamilyTypeToEquivalentInTargetFamily(PropertyProcessingContext processingContext, Document mainDocument, RevitFamilyWrapper destFamilyWrapper, ProjectParameterDetail projectParameterDetail, ProcessingResult result)
        {
            var processingManager = processingContext?.ProcessingManager;
            ProgressViewHelper progressHelper = processingManager?.ProgressHelper;

            Autodesk.Revit.DB.Family destinationFamiyWrapper = mainDocument.GetElement(destFamilyWrapper.FamilyId) as Family;
            Autodesk.Revit.DB.Family thisFamily = mainDocument.GetElement(FamilyId) as Family;

            // If the destination Family is no longer valid, a family with the wrapper's FamilyName
            // is looked up in the main document instead.
            if (!RevitUtils.IsElementValid_Valvonia(destinationFamiyWrapper))
            {
                destinationFamiyWrapper =
                            (from Autodesk.Revit.DB.Family fam in new FilteredElementCollector(projectParameterDetail.MainDocument).OfClass(typeof(Family))
                             where fam.Name == destFamilyWrapper.FamilyName
                             select fam).FirstOrDefault();
            }

            // Families of this built-in category are handled by re-pointing the element types that
            // reference them, not by moving instances.
            if (thisFamily.FamilyCategory.Id.GetIdValue() == (int)(BuiltInCategory)(-2000515))
            {
                this.changeViewPortTypesToEquivalentOneInMergingTarget(mainDocument, destFamilyWrapper, projectParameterDetail);
                return;
            }

            bool canDeleteSourceFamily = true;

            // Collect all the instances of the family across the whole project.
            List<Tuple<ElementId, FamilyInstance>> allTypeAllInstPerFamilyId_Project = projectParameterDetail.AllFamilyInstancesInProject.Where(x => x.Item2.IsValidObject && x.Item2?.Symbol?.Family != null).ToList();

            using (Transaction txGroup = new Transaction(mainDocument, "Replacing Existing Instances with matching ones in the merging target"))
            {
                txGroup.Start();

                // Attaches FamilyMergeTransactionHandler as the failures preprocessor for every
                // swap and deletion in this transaction.
                FailureHandlingOptions failOpt = txGroup.GetFailureHandlingOptions();
                failOpt.SetFailuresPreprocessor(new FamilyMergeTransactionHandler());
                txGroup.SetFailureHandlingOptions(failOpt);

                var sourceSymbolIds = thisFamily.GetFamilySymbolIds();

                // max and index only feed the progress display.
                int max = sourceSymbolIds.Count;
                int index = 0;

                foreach (ElementId sourceSymbolId in sourceSymbolIds)
                {
                    //Operate per source Family Type
                    var sourceSymbol = projectParameterDetail.MainDocument.GetElement(sourceSymbolId) as FamilySymbol;
                    var inProjectSourceSymbol = projectParameterDetail.MainDocument.GetElement(sourceSymbolId) as FamilySymbol;
                    var familyTypeName = inProjectSourceSymbol.Name;

                    //Find the corrosponding family type in the destination family
                    var expectedDestFamilyTypeName = familyTypeName; // At this point we assume the names are same across families, which in most cases they are
                    // Uses the name recorded during type mapping or creation when there is one;
                    // otherwise the destination type is expected to share the source name.
                    if (this.SourceTypeToNewDestinationTypeDictionary?.ContainsKey(familyTypeName) == true)
                    {
                        expectedDestFamilyTypeName = this.SourceTypeToNewDestinationTypeDictionary[familyTypeName];
                    }
                    var currSymbol = destinationFamiyWrapper.GetFamilySymbolIds().Select(x => mainDocument.GetElement(x) as FamilySymbol).FirstOrDefault(x => string.Equals(x?.Name, expectedDestFamilyTypeName, StringComparison.InvariantCultureIgnoreCase));

                    // Instances whose type is this source symbol, taken from the project-wide list
                    // collected before the transaction started.
                    List<Tuple<ElementId, FamilyInstance>> allTypeMatchingInProjecPerType = allTypeAllInstPerFamilyId_Project.Where(x => x.Item2.IsValidObject).Where(fam => fam.Item2.GetTypeId() == sourceSymbolId).ToList();
                    if (currSymbol != null && allTypeMatchingInProjecPerType.Any())
                    {
                        progressHelper?.SetProgress(null, null, null, null, $"Replacing instances of {this.FamilyName} : {sourceSymbol.Name}", index, max);
                    }

                    // A source type with no destination counterpart is kept, and that also keeps
                    // the family.
                    bool canDeleteCurSourceFamilyType = currSymbol != null;

                    if (currSymbol != null)
                    {
                        RelatedElementInfo sourceFamilyTypeId = RelatedElementInfo.Create(mainDocument, sourceSymbol as Element, true);
                        RelatedElementInfo destinationFamilyTypeId = RelatedElementInfo.Create(mainDocument, currSymbol as Element, true);

                        foreach (Autodesk.Revit.DB.FamilyInstance inst in allTypeMatchingInProjecPerType.Select(x => x.Item2))
                        {
                            //skip instances that are force positioned
                            bool isForcePositioned = Soap.Utils.RevitUtils.IsElementPartOfAGroupWithMultipleInstances(inst) || inst.SuperComponent != null;
                            // Instances in a group with several instances, or nested in another
                            // family instance, are left as they are, and they block deletion of
                            // their type.
                            if (isForcePositioned)
                            {
                                canDeleteCurSourceFamilyType = false;
                                continue;
                            }

                            //set params in new family
                            var FamilyParamInstance_perOldType = inst.GetOrderedParameters().Select(param => new FamilyParameterWrapper(projectParameterDetail.MainDocument, param, true)).ToList();

                            inst.Symbol = currSymbol;

                            // The destination map must have an entry for the chosen symbol's name,
                            // including types created earlier by
                            // CreateRemainingFamilyTypesInTargetFamily.
                            var instanceParams = destFamilyWrapper.FamilyManager_FamilyTypeAndParamValues[currSymbol.Name];

                            foreach (var instParamWrapper_perOldType in FamilyParamInstance_perOldType)
                            {
                                // Parameters driven by a formula in the destination type are not
                                // overwritten.
                                var matchingParam = instanceParams.FirstOrDefault(p => p.ParameterName == instParamWrapper_perOldType.ParameterName);

                                if (matchingParam != null && matchingParam.IsDeterminedByFormula)
                                {
                                    // Skip parameters that have formula determined values.
                                    continue;
                                }

                                Parameter paramInFamily = null;

                                // The id is first tried as a built-in parameter. If that finds
                                // nothing, every parameter with the same name and the same storage
                                // type is written.
                                if (instParamWrapper_perOldType.ParameterId != null)
                                {
                                    paramInFamily = inst.get_Parameter((BuiltInParameter)(instParamWrapper_perOldType.ParameterId.GetIdValue()));
                                }

                                if (paramInFamily != null)
                                {
                                    if (instParamWrapper_perOldType.ParameterStorageType == paramInFamily.StorageType)
                                    {
                                        this.ParameterSetter(mainDocument, instParamWrapper_perOldType, paramInFamily, currSymbol.Family);
                                    }
                                }
                                else
                                {
                                    foreach (Parameter p in inst.GetParameters(instParamWrapper_perOldType.ParameterName))
                                    {
                                        if (instParamWrapper_perOldType.ParameterStorageType == p.StorageType)
                                        {
                                            this.ParameterSetter(mainDocument, instParamWrapper_perOldType, p, currSymbol.Family);
                                        }
                                    }
                                }
                            }
                        }

                        // Redirects the other references this helper knows about from the source
                        // symbol to the destination symbol.
                        SoapExternalFamiliesGroupItem.ReplaceExternalFamiliesInKnownPlacesNEW(processingContext, mainDocument, true, processingContext.InvocationContext.IsIncomingContext, false, inProjectSourceSymbol, currSymbol);

                        if (canDeleteCurSourceFamilyType)
                        {
                            // A source type that still has any read-only usage is kept.
                            if (processingContext.ElementRelationStore.GetRelationOverview(sourceFamilyTypeId)?.HasAnyReadonlyUsage == true)
                            {
                                canDeleteCurSourceFamilyType = false;
                            }
                        }

                        // Transfer the usages to the destination family type
                        destFamilyWrapper.PropertyItem?.GPM?.DocumentLevelElementRelationStore.TransferUsages(sourceFamilyTypeId, destinationFamilyTypeId);
                    }

                    if (canDeleteCurSourceFamilyType)
                    {
                        mainDocument.Delete(sourceSymbolId);
                    }
                    else
                    {
                        canDeleteSourceFamily = false;
                    }

                    index++;
                }

                // Only when every source symbol was deleted. The one commit below applies all the
                // swaps and deletions together.
                if (canDeleteSourceFamily)
                {
                    mainDocument.Delete(thisFamily.Id);
                }

                txGroup.Commit();
            }
        }

        /// <summary>
        /// Finds element types of the system family named in the resources whose type-reference
        /// parameter points at a symbol of this family, and groups them by that symbol. For each
        /// symbol, the first destination symbol whose parameters match with values is chosen, and
        /// its types are re-pointed in one transaction. A symbol with no equivalent keeps the
        /// family.
        /// </summary>
        private void changeViewPortTypesToEquivalentOneInMergingTarget(Document mainDocument, RevitFamilyWrapper targetOfMerge, ProjectParameterDetail projectParameterDetail)
        {
            Autodesk.Revit.DB.Family targetDestinationFamiyWrapper = mainDocument.GetElement(targetOfMerge.FamilyId) as Family;
            Autodesk.Revit.DB.Family threeViewViewPortFamily = mainDocument.GetElement(FamilyId) as Family;
            List<ElementId> FamilyTypeIdsOfMergingFamily = threeViewViewPortFamily.GetFamilySymbolIds().ToList();

            // Collect all the viewport types that refer to the merging family.
            List<ElementType> viewPortSymbolsInProject =
                    new FilteredElementCollector(projectParameterDetail.MainDocument).OfClass(typeof(ElementType))
                    .Cast<ElementType>().Where(ElType => ElType.FamilyName == Soap.Properties.Resources.Revit_SystemFamily_Viewport)
                    .Where(ViewPort => FamilyTypeIdsOfMergingFamily.Contains(ViewPort.get_Parameter((BuiltInParameter)(-1005250)).AsElementId())).ToList();
            var viewPortSymbolsPerType = new Dictionary<ElementId, List<ElementType>>();

            foreach (ElementType viewPort in viewPortSymbolsInProject)
            {
                // Re-reads the referenced symbol id so the element types can be grouped per
                // symbol.
                var typeid = projectParameterDetail.MainDocument.GetElement(viewPort.Id).get_Parameter((BuiltInParameter)(-1005250)).AsElementId();
                if (viewPortSymbolsPerType.ContainsKey(typeid))
                {
                    viewPortSymbolsPerType[typeid].Add(viewPort);
                }
                else
                {
                    viewPortSymbolsPerType.Add(typeid, new List<ElementType> { viewPort });
                }
            }

            bool canDeleteMergingFamily = true;

            foreach (ElementId typeId in viewPortSymbolsPerType.Keys)
            {
                FamilySymbol equivalentFamilySymbol = null;
                var currentViewPortTypeInMergingFamily = (threeViewViewPortFamily.Document.GetElement(typeId) as FamilySymbol);
                var oldFamilyTypeName = currentViewPortTypeInMergingFamily.Name;
                var currentViewPortTypeInMergingFamilyParams = currentViewPortTypeInMergingFamily.GetOrderedParameters()
                                                                                                    .Select(param => new FamilyParameterWrapper(mainDocument, param, false)).ToList();

                // Destination symbols are tried in GetFamilySymbolIds order, and the first match
                // wins.
                foreach (var potentialEquivalentTypeId in targetDestinationFamiyWrapper.GetFamilySymbolIds())
                {
                    var potentialEquivalentViewPortType = threeViewViewPortFamily.Document.GetElement(potentialEquivalentTypeId) as FamilySymbol;
                    var potentialFamilyTypeNameInTargetDestinationFamily = potentialEquivalentViewPortType.Name;

                    if (potentialEquivalentViewPortType != null)
                    {
                        var equivalentViewPortTypeParams = potentialEquivalentViewPortType.GetOrderedParameters()
                                                                                            .Select(param => new FamilyParameterWrapper(mainDocument, param, false)).ToList();

                        if (this.ParameterListComparerWithValues(currentViewPortTypeInMergingFamilyParams, equivalentViewPortTypeParams, projectParameterDetail, oldFamilyTypeName, potentialFamilyTypeNameInTargetDestinationFamily, currentViewPortTypeInMergingFamily.Family, targetDestinationFamiyWrapper))
                        {
                            equivalentFamilySymbol = potentialEquivalentViewPortType;
                            break;
                        }
                    }
                }

                // If a referenced type has no equivalent, it is skipped and the family is kept.
                if (equivalentFamilySymbol == null)
                {
                    canDeleteMergingFamily = false;
                    continue;
                }

                List<ElementType> viewPortSymbolsForType = viewPortSymbolsPerType[typeId];
                using (Transaction txGroup = new Transaction(projectParameterDetail.MainDocument, "Changing ViewPort Family Types"))
                {
                    txGroup.Start();
                    foreach (var viewPort in viewPortSymbolsForType)
                    {
                        try
                        {
                            Parameter symbolIdParameter = viewPort.get_Parameter((BuiltInParameter)(-1005250));

                            // Read-only references are skipped, and any exception is swallowed, so
                            // the remaining types in the group are still changed.
                            if (symbolIdParameter.IsReadOnly)
                            {
                                continue;
                            }

                            symbolIdParameter.Set(equivalentFamilySymbol.Id);
                        }
                        catch
                        { }
                    }
                    txGroup.Commit();
                }
            }


            //Delete the merging family
            using (Transaction txGroup = new Transaction(mainDocument, "Deleting Family from Revit"))
            {
                txGroup.Start();
                if (canDeleteMergingFamily)
                {
                    mainDocument.Delete(FamilyId);
                }
                txGroup.Commit();
            }
        }

        /// <summary>
        /// Writes the stored project type values onto the symbols of the family FamilyId in
        /// mainDocument. Symbols are matched by exact name and parameters by definition name and
        /// storage type. A stored type name with no matching symbol is skipped.
        /// </summary>
        public void SetProjectParameters(Document mainDocument, ProjectParameterDetail projectParameterDetail)
        {
            Family inProjectDestFamily = mainDocument.GetElement(FamilyId) as Family;

            using (Transaction txGroup = new Transaction(projectParameterDetail.MainDocument, "Setting Project Parameters Values"))
            {
                txGroup.Start();

                foreach (string familyTypeName in TypeProjectParametersPerFamilyTypeName.Keys)
                {
                    var destFamilyType = inProjectDestFamily.GetFamilySymbolIds().FirstOrDefault(FamId => projectParameterDetail.MainDocument.GetElement(FamId).Name == familyTypeName);

                    if (destFamilyType != null)
                    {
                        List<FamilyParameterWrapper> projectParameterNames = TypeProjectParametersPerFamilyTypeName[familyTypeName];

                        if (projectParameterDetail.MainDocument.GetElement(destFamilyType) is FamilySymbol familyTypeLookup)
                        {
                            foreach (FamilyParameterWrapper familyParameterManager in projectParameterNames)
                            {
                                Parameter paramInFamilyType = familyTypeLookup.GetOrderedParameters().FirstOrDefault(param => param.Definition.Name == familyParameterManager.ParameterName);
                                if (paramInFamilyType != null && familyParameterManager.ParameterStorageType == paramInFamilyType.StorageType)
                                {
                                    ParameterSetter(mainDocument, familyParameterManager, paramInFamilyType, familyTypeLookup.Family);
                                }
                            }
                        }
                    }
                }

                txGroup.Commit();
            }
        }

        /// <summary>
        /// Writes a wrapper's string value into a parameter according to that parameter's storage
        /// type. Read-only targets and unparsable numbers are left unchanged. Example: "42" on an
        /// Integer parameter sets 42, while "abc" returns without setting anything. Family-type
        /// ElementIds are resolved by name inside newFamily. Any other ElementId is read as a raw
        /// id, and an empty string sets nothing.
        /// </summary>
        private void ParameterSetter(Document document, ParameterWrapper parameterManager, Parameter parameterFromNewFamily, Family newFamily)
        {
            if (parameterFromNewFamily.IsReadOnly)
            {
                return;
            }

            string paramValue = parameterManager.ParameterValue_premitive;

            switch (parameterFromNewFamily.StorageType)
            {
                case StorageType.Integer:
                    if (int.TryParse(paramValue, out int intValue))
                    {
                        parameterFromNewFamily.Set(intValue);
                        break;
                    }
                    return;
                case StorageType.Double:
                    if (double.TryParse(paramValue, out double doubleValue))
                    {
                        parameterFromNewFamily.Set(doubleValue);
                        break;
                    }
                    return;
                case StorageType.String:
                    string stringValue = paramValue ?? string.Empty;
                    parameterFromNewFamily.Set(stringValue);
                    break;
                case StorageType.ElementId:
                    if (ForgeTypeUtils.IsParameterTypeForgeTypeRepresentingFamilyTypeParameter(parameterManager.ForgeParameterType))
                    {
                        // A missing item id becomes -1, which resolves to no element, so nothing
                        // is set.
                        ElementId matchingValueElementId = GetMatchingFamilyTypeParameterValueForFamily(document, new ElementId(parameterManager.BroadParameterValuePIwId.ItemElementId.GetValueOrDefault(-1)), newFamily, parameterFromNewFamily);
                        if (matchingValueElementId != null)
                        {
                            parameterFromNewFamily.Set(matchingValueElementId);
                        }
                    }
                    else
                    {
                        ElementId eleVal = string.IsNullOrEmpty(paramValue) ? ElementId.InvalidElementId : new ElementId((long)int.Parse(paramValue));
                        if (eleVal != ElementId.InvalidElementId)
                        {
                            parameterFromNewFamily.Set(eleVal);
                        }
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Resolves an identifier to an element of the given document by its kind. A material is
        /// matched through SoapMaterialsGroupItem and created by name when nothing matches. A
        /// family is matched through SoapExternalFamiliesGroupItem. A nested family type reference
        /// with no property type is matched by exact name. Anything else yields null.
        /// </summary>
        public static Element GetMatchingElementFromDocument(Document document, bool isMainDocument, BroadPropertyIdentifierWithItemElementId piWithId)
        {
            if (piWithId.PropertyType == (int)MelreNix.Model.PropertyType.Material)
            {
                var mat = SoapMaterialsGroupItem.GetMatchingMaterialFromDocument(document, isMainDocument, piWithId, interseptNewlyCreated: false, out int changedByIntersepter, fallbackMappingDic: null, fallBackOnRenamed: false);

                if (mat == null)
                {
                    // Creating a material changes the document, so this path needs an open
                    // transaction, as in CreateRemainingFamilyTypesInTargetFamily.
                    ElementId newMapElementId = Autodesk.Revit.DB.Material.Create(document, piWithId.ItemName);
                    return document.GetElement(newMapElementId);
                }
                else
                {
                    return mat;
                }
            }
            else if (piWithId.PropertyType == (int)MelreNix.Model.PropertyType.Family)
            {
                return SoapExternalFamiliesGroupItem.GetMatchingExternalFamilyFromDocument(document, isMainDocument, piWithId, false, out int changedByIntersepter, null, false);
            }
            else if (!piWithId.PropertyType.HasValue && piWithId.IsNestedFamilyTypeReference) //This will work only for family params
            {
                return new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.NestedFamilyTypeReference)).FirstOrDefault(x => string.Equals(x.Name, piWithId.ItemName));
            }

            return null;
        }

        /// <summary>
        /// Copies two built-in type parameters from the source type to the destination type through
        /// ParameterSetter, but only where both types have them.
        /// </summary>
        private void SetTypeExtendedParameters(FamilySymbol sourceType, FamilySymbol destinationType)
        {
            var document = sourceType.Document;

            foreach (var builtInParameter in new[] { (BuiltInParameter)(-1001405), (BuiltInParameter)(-1019001) })
            {
                Parameter sourceParameter = sourceType.get_Parameter(builtInParameter);
                var destinationParameter = destinationType.get_Parameter(builtInParameter);

                if (sourceParameter is not null && destinationParameter is not null)
                {
                    var inProjectSourceParameterWrapper = new InProjectParameterWrapper(document, sourceParameter);

                    this.ParameterSetter(document, inProjectSourceParameterWrapper, destinationParameter, destinationType.Family);
                }
            }
        }
    }
}
