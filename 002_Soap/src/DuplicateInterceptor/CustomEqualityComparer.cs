/*
 * Deep-compares two objects of the same runtime type by reflecting over their public non-indexed
 * properties and their public, parameterless, non-void methods, recursing into the returned values
 * up to a fixed depth. Equals enters IsValueEqual, which settles simple values directly and hands
 * everything else to AreComplexObjectsEqual. That method picks collection comparison, hash-code
 * comparison or member-by-member comparison, and the member path calls back into IsValueEqual one
 * level deeper. Members are skipped by name through the combined ignore sets, by ComparerIgnore
 * attributes or by PlatformSpecificCustomComparer hooks. Pair results are cached per instance for
 * its whole lifetime, attribute lookups in static dictionaries shared by every instance, and
 * unordered collection comparison builds nested comparers that inherit this instance's settings
 * through a thread-static field.
 */
using Soap.CustomEqualityComparison.Attributes;
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;
using MelreNix.Utils;

namespace Soap.DuplicateInterceptor; 
/// <summary>
/// Implements IEqualityComparer&lt;object&gt; with a constant hash, so a dictionary built on it
/// groups keys by this deep equality alone.
/// </summary>
public class CustomEqualityComparer : IEqualityComparer<object> {
    /// <summary>
    /// The maximum depth for a compare.  The default MAX_DEPTH_LEVEL is 6.
    /// </summary>
    static readonly int MAX_DEPTH_LEVEL = 6;



    /// <summary>
    /// When true, a pair that passes property comparison counts as equal without invoking its
    /// methods; CreateNested passes this setting on to element comparers.
    /// </summary>
    readonly bool excludeMethodComparison;
    /// <summary>
    /// Starting depth for comparisons begun through Equals. AreComplexObjectsEqual reports any
    /// non-simple pair at depth 6 or more as equal, so level 4 covers the top pair and one nested
    /// level of objects; simple values are compared at any depth.
    /// </summary>
    int comparerLevel;
    /// <summary>
    /// Ignore property list
    /// </summary>
    HashSet<string> ignorePropertyCombined;
    /// <summary>
    /// Method names skipped on every type, matched exactly; built from the fixed list plus
    /// constructor additions and shared by reference with nested comparers.
    /// </summary>
    HashSet<string> ignoreMethodsCombined;
    /// <summary>
    /// Result cache: the outer key is the first object, the inner key the second, and the value is
    /// null while that comparison is in progress and the final result afterwards. Keys use the
    /// objects' own Equals and GetHashCode. Entries are never removed, so a pair compared once
    /// returns its stored result on every later call on this instance.
    /// </summary>
    ConcurrentDictionary<object, ConcurrentDictionary<object, bool?>> ProcessedObject;
    /// <summary>
    /// Comparer whose settings are used for item comparers built while comparing collections on this thread.
    /// </summary>
    [ThreadStatic] static CustomEqualityComparer? activeComparer;
    /// <summary>
    /// Property names skipped on every type unless disregardIgnoreProperties is set; matching is
    /// exact and case-sensitive, and repeated entries collapse into one in the set. The constructor
    /// copies it, so per-instance additions and removals leave this static set untouched.
    /// </summary>
    static readonly HashSet<string> IGNORE_PROPERTIES_FIXED_LIST = new HashSet<string>
        ( new [] {
        "Id",
        "Name",
        "UniqueId",
        "Document",
        "Application",
        "ParametersMap",
        "Parameters",
        "SubCategories",
        "Location",
        "IsActive",
        "ElementId",
        "LinesPerLength",
        "LengthPerArea",
        "Offset",
        "Angle",
        "Shininess",
        "TypeHandle",
        "Assembly",
        "DefinedTypes",
        "DeclaringMethod",
        "Module",
        "Groups",
        "Title",
        "OwnerViewId",
        "ViewName",
        "OwnerId",
        "IsActive",
        "CloudPropertyGuid",
        "PropertyName",
        "FillPatternRUid",
        "PreviewImageUrl",
        "IsPreviewImageGenerated",
        "FillPatternRId",
        "IsFillPatternRenamed",
        "LinePatternCloudPropertyGuid",
        "LinePattern",
        "PropertyAssociations",
        "ParentFilterRuleSet",
        "ViewFilterRuleItems",
        "AllowFilterRuleSetDelete",
        "AssociatedPropertyGuid",
        "DocumentWrapper",
        "CloudDocument",
        "GuardianParameterId",
        "DefinitionGroup",
        "StringValueExtended",
        "DoubleValueExtented",
        "LongValueExtended",
        "CreatedDateUtc",
        "CreatedBy",
        "ModifiedDateUtc",
        "ModifedBy",
        "PreviewImageUrl",
        "DuplicateSetId",
        "RelatedProperties",
        "FillPatternUnitEnum",
        "LineStyleUnitEnum",
        "LinePatternUnitEnum",
        "SystemFamilyTypeUnitEnum",
        "VersionGuid",

        // Additional for 2018
        "MaterialCategory",
        "Unit",
        "UnitName",
        "RevitVersion",
        "PropertyBasicInfo",

        // 3.2 ONWARD
        "CompanyLicenseGuid",
        "WorkspaceId",
        "WorkspaceGuid",
        "DuplicateSetId",
        "EntityDBOwnerCompanyId",
        "AssociatedProperties",
        "DropDownSourceType",
        "DropDownItems",
        "IsCloudPropertyParameter",
        "IntegerRangeMax",
        "IntegerRangeMin",
        "ValueAsString",
        "AssociatedElementId",
        "AssociatedCloudProperty",
        "IsNewAssociatedPropertyAddedFromSync",
        "PropertyElementId",
        "PropertyGuid",
        "PropertyName",
        "IsValidParameterValue",
        "SpecUnitTypeObject",
        "UnitObject_Storage",
        "UnitObject_Display",
        "RevitDocument",
        "AssociatedPropertyType",
        "CommonStringValue",
        "SelectedGuardianListOption",
        "RevitDisplayUnit",
        "SpecTypeIdString",
        "SpecTypeIdStringValue",
        "UnitTypeIdString",
        "GroupType",
        "GroupName",
        "IsReadOnly",
        "ShowProjectParameter",
        "ControlVisible",
        "ParameterVisible",
        "CurrentSelectedEqualityFormula",
        "SpecialCaption",
        "ControlBehaviourType",
        "FormatOptionEnableRounding",
        "FormatOptionEnableRoundingIncrement",
        "FormatOptionEnableSuppressLeadingZero",
        "FormatOptionEnableSuppressSpace",
        "FormatOptionEnableSuppressTrailingZero",
        "FormatOptionEnableSymbol",
        "FormatOptionEnableUnit",
        "FormatOptionEnableUseDigitGrouping",
        "FormatOptionEnableUsePlusPrefix",
        "DimensionEqualityFormulaDetails",
        "ComparisonOperators",
        "RuleGuid",
        "AppearanceAssetId",
        "StructuralAssetId",
		"ThermalAssetId"
    } );

    /// <summary>
    /// Ignore methods list
    /// </summary>
    static readonly HashSet<string> IGNORE_METHODS_FIXED_LIST = new HashSet<string>( new [] {
        "GetHashCode",
        "get_Name",
        "get_Document",
        "get_Id",
        "get_UniqueId",
        "GetType",
        "get_InvalidElementId",
        "GetSimilarTypes",
        "GetOrderedParameters",
        "GetValidTypes",
        "get_SubCategories",
        "GetMonitoredLinkElementIds",
        "GetMonitoredLocalElementIds",
        "get_Parameters",
        "get_ParametersMap",
        "get_Location",
        "get_DesignOption",
        "GetExternalFileReference",
        "RefersToExternalResourceReferences",
        "GetExternalResourceReferences",
        "GetAnalyticalModel",
        "GetAnalyticalModelId",
        "IsMonitoringLinkElement",
        "IsMonitoringLocalElement",
        "GetEntitySchemaGuids",
        "Normalize",
        "Negate",
        "GetFamilySymbolIds",

        // Additional for 2018
        "get_LengthPerArea",
        "get_LinesPerLength",
        "get_Offset",
        "get_Angle",
        "get_Shininess",
        "GetStructuralSection",
        "get_Groups",
        "get_Title",
        "get_OwnerViewId",
        "get_ViewName",
        "get_OwnerId",
        "get_IsActive",
        "get_CloudPropertyGuid",
        "get_PropertyName",
        "get_FillPatternRUid",
        "get_PreviewImageUrl",
        "get_IsPreviewImageGenerated",
        "get_FillPatternRId",
        "get_IsFillPatternRenamed",
        "get_LinePatternCloudPropertyGuid",
        "get_LinePattern",
        "get_PropertyAssociations",
        "get_ParentFilterRuleSet",
        "get_ViewFilterRuleItems",
        "get_AllowFilterRuleSetDelete",
        "get_AssociatedPropertyGuid",
        "get_DocumentWrapper",
        "get_CloudDocument",
        "get_GuardianParameterId",
        "get_DefinitionGroup",
        "get_StringValueExtended",
        "get_DoubleValueExtented",
        "get_LongValueExtended",
        "get_CreatedDateUtc",
        "get_CreatedBy",
        "get_ModifiedDateUtc",
        "get_ModifedBy",
        "get_PreviewImageUrl",
        "get_DuplicateSetId",
        "get_RelatedProperties",
        "get_FillPatternUnitEnum",
        "get_LineStyleUnitEnum",
        "get_LinePatternUnitEnum",
        "get_SystemFamilyTypeUnitEnum",
        "get_VersionGuid",
        "get_FillGrids",

        "get_MaterialCategory",
        "get_Unit",
        "get_UnitName",
        "GetCustomHashCode",
        "get_RevitVersion",
        "EvaluateAllParameterValues",
        "get_EvaluateAllParameterValues",
        "get_PropertyBasicInfo",

        // 3.2 additional
        "get_CompanyLicenseGuid",
        "get_WorkspaceId",
        "get_WorkspaceGuid",
        "get_DuplicateSetId",
        "get_EntityDBOwnerCompanyId",
        "get_AssociatedProperties",
        "get_DropDownSourceType",
        "get_DropDownItems",
        "get_IsCloudPropertyParameter",
        "get_IntegerRangeMax",
        "get_IntegerRangeMin",
        "get_ValueAsString",
        "get_AssociatedElementId",
        "get_AssociatedCloudProperty",
        "ResetIsDirty",
        "get_IsNewAssociatedPropertyAddedFromSync",
        "get_PropertyElementId",
        "get_PropertyGuid",
        "get_PropertyName",
        "get_IsValidParameterValue",
        "get_SpecUnitTypeObject",
        "get_UnitObject_Storage",
        "get_UnitObject_Display",
        "get_RevitDocument",
        "get_AssociatedPropertyType",
        "get_CommonStringValue",
        "get_SelectedGuardianListOption",
        "get_RevitDisplayUnit",
        "get_SpecTypeIdString",
        "get_SpecTypeIdStringValue",
        "get_UnitTypeIdString",
        "get_GroupType",
        "get_GroupName",
        "get_IsReadOnly",
        "get_ShowProjectParameter",
        "get_ControlVisible",
        "get_ParameterVisible",
        "get_CurrentSelectedEqualityFormula",
        "get_SpecialCaption",
        "get_ControlBehaviourType"	,
        "get_FormatOptionEnableRounding",
        "get_FormatOptionEnableRoundingIncrement",
        "get_FormatOptionEnableSuppressLeadingZero",
        "get_FormatOptionEnableSuppressSpace",
        "get_FormatOptionEnableSuppressTrailingZero",
        "get_FormatOptionEnableSymbol",
        "get_FormatOptionEnableUnit",
        "get_FormatOptionEnableUseDigitGrouping",
        "get_FormatOptionEnableUsePlusPrefix",
        "get_DimensionEqualityFormulaDetails"

    });

    /// <summary>
    /// Removals for includeProperties run after the additions, so a name given in both
    /// additionalIgnoreProperties and includeProperties ends up being compared. Methods have no
    /// include counterpart; they can only be added to the ignore set.
    /// </summary>
    public CustomEqualityComparer(int level = 0, List<string>? additionalIgnoreProperties = null, 
            List<string>? additionalIgnoreMethods = null, IEnumerable<string>? includeProperties = null,
            bool excludeMethodComparison = false) {
        this.comparerLevel = level;
        ignorePropertyCombined = new HashSet<string>(IGNORE_PROPERTIES_FIXED_LIST.ToList());
        if (additionalIgnoreProperties != null) {
            foreach (string s in additionalIgnoreProperties) {
                ignorePropertyCombined.Add(s);
            }
        }
        if (includeProperties != null) {
            foreach (string s in includeProperties) {
                ignorePropertyCombined.Remove(s);
            }
        }
        ignoreMethodsCombined = new HashSet<string>(IGNORE_METHODS_FIXED_LIST.ToList());
        if (additionalIgnoreMethods != null) {
            foreach (string s in additionalIgnoreMethods) {
                ignoreMethodsCombined.Add(s);
            }
        }
        // Each instance starts with an empty result cache of its own.
        ProcessedObject = new ConcurrentDictionary<object, ConcurrentDictionary<object, bool?>>();
        this.excludeMethodComparison = excludeMethodComparison;
    }

    /// <summary>
    /// Only creates the cache when it is null; an existing cache, together with the results of
    /// earlier comparisons, is kept as is.
    /// </summary>
    public void Init() {
        if (ProcessedObject == null) {
            ProcessedObject = new ConcurrentDictionary<object, ConcurrentDictionary<object, bool?>>();
        }
    }

    /// <summary>
    /// Two nulls are equal and one null is not; the same reference returns true before any
    /// reflection runs. All other pairs start at comparerLevel.
    /// </summary>
    public bool Equals(object? x, object? y) {        
        if (x == null) return y == null;
        if (y == null) return false;        
        if (x == y) return true;
        return IsValueEqual(x, y, comparerLevel);
    }

    /// <summary>
    /// Every object hashes to 1, so hash-based collections using this comparer put all keys in one
    /// bucket and decide matches purely through Equals. GetElementCounts relies on this to count
    /// deep-equal elements under one key, at the cost of a deep comparison against each existing
    /// key on every insert.
    /// </summary>
    public int GetHashCode(object obj) {
        return 1;
    }

    #region Handle Cached Attribute Check

    /// <summary>
    /// Caches whether a member carries CanCompareInSequenceAttribute, keyed by GetKey; static, so
    /// it is shared by all instances and threads and never cleared.
    /// </summary>
    private static ConcurrentDictionary<string, bool> EncounteredAttributes_CanCompareInSeq { get; set; } = new();
    /// <summary>
    /// Used to leave void methods out of method comparison.
    /// </summary>
    static readonly Type voidType = typeof(void);
    /// <summary>
    /// Same kind of cache for CompareByHashCodeAttribute on types.
    /// </summary>
    private static ConcurrentDictionary<string, bool> EncounteredAttributes_CompareByHash { get; set; } = new();
    /// <summary>
    /// Same kind of cache for ComparerIgnoreAttribute on properties and methods.
    /// </summary>
    private static ConcurrentDictionary<string, bool> EncounteredAttributes_ComparerIgnore { get; set; } = new();

    /// <summary>
    /// Checks the cache first and reads the attribute, inherited ones included, only on a miss,
    /// then stores the answer. A member for which GetKey yields null is never cached and always
    /// reads as undecorated.
    /// </summary>
    private static bool GetAttributeFlag<TAttr>(
        ConcurrentDictionary<string, bool> encounteredAttributesDictionary, MemberInfo mi) where TAttr : Attribute {
        var key = GetKey(mi);
        if (key == null) return false;
        var attributeFlagValue = GetTypeAttribute(encounteredAttributesDictionary, key);
        if (attributeFlagValue != null) {
            return (bool)attributeFlagValue;
        }

        var foundAttribute = mi.GetAttribute<TAttr>() != null;
        SetTypeAttribute(encounteredAttributesDictionary, key, foundAttribute);
        return foundAttribute;
    }

    private static void SetTypeAttribute(ConcurrentDictionary<string, bool> dictionary, string key, bool val) {
        dictionary[key] = val;
    }
    private static bool? GetTypeAttribute(ConcurrentDictionary<string, bool> dictionary, string key) {
        if (dictionary.TryGetValue(key, out var value)) {
            return value;
        }
        return null;
    }

    /// <summary>
    /// Methods, properties and fields key on declaring type, member kind and name, for example
    /// "Ns.Shape::Property::Area"; top-level types key as "TypeInfo::Ns.Shape". Parameters are not
    /// part of the key, so overloads of one method share it. Any other MemberType, including
    /// NestedType, returns null.
    /// </summary>
    private static string? GetKey(MemberInfo? memberInfo) {
        if (memberInfo == null) return null;
        switch (memberInfo.MemberType) {
            case MemberTypes.Method:
            case MemberTypes.Property:
            case MemberTypes.Field:
                var type = memberInfo.DeclaringType;
                return $"{type.FullName}::{memberInfo.MemberType.ToString()}::{memberInfo.Name}";
            case MemberTypes.TypeInfo:
                var ti = (TypeInfo)memberInfo;
                return $"{ti.MemberType.ToString()}::{ti.FullName}";

        }

        return null;
    }
    #endregion

    // For complex object, it is possible that 2 separate properties refer to the same object
    // hence we will capture this so we do not have to compare the same object multiple times
    private void RegisterComplexObjectComparison(object? object1, object? object2, bool? value) {
        // Pairs with a null side are not cached. The inner dictionary for object1 is created on
        // first use, and an existing entry is overwritten, which is how the in-progress null is
        // replaced by the final result.
        if (object1 == null || object2 == null) return;
        ConcurrentDictionary<object, bool?> resultsForObject1;
        if (ProcessedObject.ContainsKey(object1)) {
            resultsForObject1 = ProcessedObject[object1];
            if (resultsForObject1.ContainsKey(object2)) {
                resultsForObject1[object2] = value;
            } else {
                resultsForObject1.TryAdd(object2, value);
            }

        } else {
            resultsForObject1 = new ConcurrentDictionary<object, bool?>();
            resultsForObject1.TryAdd(object2, value);
            ProcessedObject.TryAdd(object1, resultsForObject1);
        }
    }

    /// <summary>
    /// Returns null both for an unknown pair and for a registered pair still in progress;
    /// AreComplexObjectsEqual calls it only after IsObjectComparisonRegistered, so there null means
    /// in progress.
    /// </summary>
    private bool? GetComparedObjectResult(object? object1, object? object2) {
        if (ProcessedObject.ContainsKey(object1)) {
            var value = ProcessedObject[object1];
            if (value.ContainsKey(object2)) {
                return value[object2];
            }
        }

        return null;
    }

    private bool IsObjectComparisonRegistered(object? object1, object? object2) {
        return ProcessedObject.ContainsKey(object1) && ProcessedObject[object1].ContainsKey(object2);
    }


    /// <summary>
    /// Runtime types must match exactly, so an int against a long, or a base against a derived
    /// instance, is unequal even with the same value. Doubles and floats are equal when they differ
    /// by less than 0.000001, so 0.1 + 0.2 matches 0.3; other simple types, any struct included,
    /// use their own Equals, and two nulls are equal. canCompareInSequence only reaches the complex
    /// path.
    /// </summary>
    private bool IsValueEqual(object? v1, object? v2, int level, bool canCompareInSequence = false) {
        var type1 = v1?.GetType();
        var type2 = v2?.GetType();
        bool areEqual = false;
        if (type1 == type2) {
            if (type1 != null) {
                if (type1.IsSimpleType()) {
                    if (type1 == typeof(double))
                        areEqual = Math.Abs((double)v1 - (double)v2) < 0.000001;
                    else if (type1 == typeof(float))
                        areEqual = Math.Abs((float)v1 - (float)v2) < 0.000001;
                    else
                        areEqual = v1.Equals(v2);
                } else areEqual = this.AreComplexObjectsEqual(v1, v2, level, false, canCompareInSequence);
            } else areEqual = v1 == v2;
        } else areEqual = false;
        return areEqual;
    }

    internal bool AreComplexObjectsEqual(object? object1, object? object2, int level, bool disregardIgnoreProperties = false, bool canCompareInSequence = false) {

        // Depth limit: any non-simple pair reached at level 6 or beyond is reported equal without
        // inspection.
        if (level >= MAX_DEPTH_LEVEL) return true;

        var areEqual = false;
        // Registering null before comparing breaks cycles: if A1.Child.Parent leads back to the
        // pair (A1, A2), the inner visit finds it registered with null, takes it as equal, and the
        // outer comparison decides the real result.
        if (!IsObjectComparisonRegistered(object1, object2)) {
            RegisterComplexObjectComparison(object1, object2, null);

            var col1 = object1 as IEnumerable;
            var col2 = object2 as IEnumerable;
            if (col1 != null || col2 != null) {
                // Unordered comparison goes through the static AreCollectionTheSame, so this
                // instance is exposed through the thread-static activeComparer for the element
                // comparers it builds; the finally block restores the previous value so nested or
                // throwing comparisons leave the caller's setting intact.
                if (!canCompareInSequence) {
                    var previousComparer = activeComparer;
                    activeComparer = this;
                    try {
                        areEqual = AreCollectionTheSame(col1, col2, level);
                    } finally {
                        activeComparer = previousComparer;
                    }
                } else {
                    // Ordered comparison with cap and sample size both 2000: collections under
                    // 2000 items are compared element by element, larger ones are sampled as
                    // traced in AreCollectionTheSame_MatchInSequence.
                    areEqual = AreCollectionTheSame_MatchInSequence(col1, col2, level, 2000, 2000);
                }
            } 
            else if (IsDecoratedWithCompareByHashCode(object1.GetType().GetTypeInfo())) {
                // Types marked CompareByHashCode are compared by their GetHashCode results alone;
                // properties and methods are not visited.
                areEqual = (object1.GetHashCode() == object2.GetHashCode());
            }
            else if (PlatformSpecificCustomComparer
                .AreObjectsEqualForSpecialCases(object1, object2, level, this) &&
                     this.PublicInstancePropertiesEqual(object1, object2, level, disregardIgnoreProperties)) {
                // Reached only when the platform hook accepts the pair and every compared property
                // matches; methods are then checked unless excluded. A pair failing either check
                // keeps areEqual false.
                areEqual = true;
                if (!excludeMethodComparison) {
                    areEqual = this.PublicInstanceMethodsEqual(object1, object2, level);
                }
            }

            // Replaces the in-progress marker with the final result.
            RegisterComplexObjectComparison(object1, object2, areEqual);
        } else {
            // A registered pair whose result is still null is being compared further up the stack
            // and counts as equal here.
            areEqual = GetComparedObjectResult(object1, object2) ?? true;
        }

        return areEqual;
    }

    // ReSharper disable once ArrangeTypeMemberModifiers
    bool PublicInstanceMethodsEqual<T>(T self, T to, int level) where T : class {
        if (self != null && to != null) {
            var type = self.GetType();
            // Every public, parameterless, non-void instance method not on an ignore list is
            // invoked on both objects, so a method with side effects runs during comparison unless
            // it is listed. FirstOrDefault stops at the first method whose results differ, and
            // equality means no such method was found.
            var methodInfo = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(
                mi => {
                    return !IsMethodOnIgnoreList(type, mi.Name)
                           && mi.ReturnType != voidType
                           && mi.GetParameters().Count() == 0;
                })
                .FirstOrDefault(x => {
                    var equal = AreMethodValuesEqual(x, self, to, level + 1);
                    return !equal;
                });

            return methodInfo == null;
        } else {
            // When either side is null the objects are equal only if both are.
            return self == to;
        }
    }


    // ReSharper disable once ArrangeTypeMemberModifiers
    bool PublicInstancePropertiesEqual<T>(T self, T to, int level, bool disregardIgnoreList)
        where T : class {
        if (self != null && to != null) {
            var type = self.GetType();
            // Indexers are left out because they need arguments. With disregardIgnoreList true,
            // every other public property is compared, bypassing both the combined set and the
            // platform list.
            var propertyInfo = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(
                    pi => (disregardIgnoreList || !IsPropertyOnIgnoreList(type, pi.Name))
                    && pi.GetIndexParameters().Length == 0)
                .FirstOrDefault(x => {
                    var equal = ArePropertyEqual(x, self, to, level + 1);
                    return !equal;
                });

            // A null result means no property differed.
            return propertyInfo == null;
        } else {
            return self == to;
        }
    }

    /// <summary>
    /// A name in the combined set is skipped on every type; only when it misses is the platform
    /// list consulted with the object's type.
    /// </summary>
    private bool IsMethodOnIgnoreList(Type type, string methodName) {
        // General Ignore List
        var toIgnore = ignoreMethodsCombined.Contains(methodName);

        if (!toIgnore) {
            toIgnore = PlatformSpecificCustomComparer.IssMethodOnPlatformSpecificIgnoreList(type, methodName);
        }
        return toIgnore;
    }

    /// <summary>
    /// Same two-step lookup as for methods, against the property sets.
    /// </summary>
    private bool IsPropertyOnIgnoreList(Type type, string propertyName) {
        var toIgnore = false;
        //General Ignore List
        toIgnore = ignorePropertyCombined.Contains(propertyName);
        if (!toIgnore) {
            toIgnore = PlatformSpecificCustomComparer.IsPropertyOnPlatformSpecificIgnoreList(type, propertyName);
        }

        return toIgnore;
    }

    internal bool AreMethodValuesEqual(MethodInfo mi, object v1, object v2, int level, object[]? parameters = null) {
        // Property getters and operator methods are special-name methods, so they are skipped
        // here; property values are compared only through PublicInstancePropertiesEqual.
        if (mi.IsSpecialName) {
            return true;
        }

        // v1 and v2 are the owning objects, so the attribute's conditions look at sibling
        // properties on them.
        if (IsDecoratedWithComparerIgnoreAndMatcheConditions(mi, v1, v2)) {
            return true;
        }

        // Both calls turn exceptions into null, so the comparison below never sees a thrown
        // exception.
        var value1 = GetValueOrNull(mi, v1, parameters);
        var value2 = GetValueOrNull(mi, v2, parameters);

        // chck for special case
        var result = PlatformSpecificCustomComparer.CheckMethodValuesForSpecialCase(mi, value1, value2, level, this, parameters);
        // A non-null answer from the platform hook decides the result; null falls back to generic
        // comparison at the same level.
        if (result.HasValue) {
            return result.Value;
        }

        return IsValueEqual(value1, value2, level);
    }

    /// <summary>
    /// Returns true to skip the member. Without conditions the attribute skips it unconditionally;
    /// with IfPropertyIsNull the named property must exist and be null on both owners, with
    /// IfPropertyIsNotNull it must be non-null on both, and when both are set both must hold. For
    /// example, IfPropertyIsNull set to "Parent" skips the member only when Parent is null on both
    /// objects.
    /// </summary>
    private static bool IsDecoratedWithComparerIgnoreAndMatcheConditions(MemberInfo mi, object v1, object v2) {
        ComparerIgnoreAttribute conditionalIgnoreAttribute;
        if (!IsDecoratedWithComparerIgnore(mi)) {
            return false;
        }
        conditionalIgnoreAttribute = mi.GetAttribute<ComparerIgnoreAttribute>();

        if (conditionalIgnoreAttribute != null) {
            if (!string.IsNullOrEmpty(conditionalIgnoreAttribute.IfPropertyIsNull)) {
                if (!IsPropertyDefinedAndNull(conditionalIgnoreAttribute.IfPropertyIsNull, v1, v2)) {
                    return false;
                }
            }
            if (!string.IsNullOrEmpty(conditionalIgnoreAttribute.IfPropertyIsNotNull)) {
                if (!IsPropertyDefinedAndNotNull(conditionalIgnoreAttribute.IfPropertyIsNotNull, v1, v2)) {
                    return false;
                }
            }
            return true;
        }

        return false;
    }


    /// <summary>
    /// The PropertyInfo found on v1's type is also read from v2; within this class this point is
    /// only reached after IsValueEqual has matched the runtime types. A property missing on that
    /// type makes the condition fail, so the member is compared.
    /// </summary>
    private static bool IsPropertyDefinedAndNull(string propertyName, object v1, object v2) {
        var v1s = v1.GetType().GetProperty(propertyName);
        if (v1s == null) {
            return false;
        }

        // v2 can be null if it is not there, 
        // so we have to check from v1 as well as v2
        // if it is null, it counts as null
        var v1Value = v1s.GetValue(v1);
        var v2Value = v1s.GetValue(v2);

        return v1Value == null && v2Value == null;
    }

    /// <summary>
    /// Mirrors IsPropertyDefinedAndNull, requiring a non-null value on both owners instead.
    /// </summary>
    private static bool IsPropertyDefinedAndNotNull(string propertyName, object v1, object v2) {
        var v1s = v1.GetType().GetProperty(propertyName);
        if (v1s == null) {
            return false;
        }
        // v2 can be null if it is not there, 
        // so we have to check from v1 as well as v2
        // if it is null, it counts as null
        var v1Value = v1s.GetValue(v1);
        var v2Value = v1s.GetValue(v2);

        return v1Value != null && v2Value != null;
    }


    /// <summary>
    /// Cached lookup of ComparerIgnoreAttribute for a property or method.
    /// </summary>
    private static bool IsDecoratedWithComparerIgnore(MemberInfo mi) {
        return GetAttributeFlag<ComparerIgnoreAttribute>(
            EncounteredAttributes_ComparerIgnore, mi);
    }
    /// <summary>
    /// Cached lookup of CanCompareInSequenceAttribute on a property.
    /// </summary>
    private static bool IsDecoratedWithCanCompareInSequence(MemberInfo mi) {
        return GetAttributeFlag<CanCompareInSequenceAttribute>(
            EncounteredAttributes_CanCompareInSeq, mi);
    }

    /// <summary>
    /// Cached lookup of CompareByHashCodeAttribute on a type.
    /// </summary>
    private static bool IsDecoratedWithCompareByHashCode(TypeInfo ti) {
        return GetAttributeFlag<CompareByHashCodeAttribute>(
            EncounteredAttributes_CompareByHash, ti);
    }

    /// <summary>
    /// The comparison mode is chosen per property: in order only when value1 is a collection and
    /// the property carries CanCompareInSequence, otherwise collections are compared as unordered
    /// multisets.
    /// </summary>
    private bool ArePropertyEqual(PropertyInfo pi, object v1, object v2, int level) {
        if (IsDecoratedWithComparerIgnoreAndMatcheConditions(pi, v1, v2)) {
            return true;
        }


        var value1 = GetValueOrNull(pi, v1);
        var value2 = GetValueOrNull(pi, v2);

        var hasCanCompareInSequence = false;
        if (value1 is IEnumerable) {
            hasCanCompareInSequence = IsDecoratedWithCanCompareInSequence(pi);
        }

        // The platform hook can settle the pair before generic comparison; a null answer leaves it
        // to IsValueEqual.
        var result = PlatformSpecificCustomComparer.CheckPropertyValuesForSpecialCase(pi, value1, value2, level, this);
        if (result.HasValue) {
            return result.Value;
        }


        return IsValueEqual(value1, value2, level, hasCanCompareInSequence);
    }

    /// <summary>
    /// Any exception from the invocation, including one thrown inside the method and wrapped by
    /// reflection, yields null. A member that throws on both objects therefore compares as equal,
    /// and one that throws on one side only matches a null on the other.
    /// </summary>
    private static object? GetValueOrNull(MethodInfo methodInfo, object forObject, object[]? parameters = null) {
        try {
            return methodInfo.Invoke(forObject, parameters);
        }
        catch (Exception ex) {
            return null;
        }
    }

    /// <summary>
    /// Same rule for property reads; a null propertyInfo also yields null.
    /// </summary>
    private static object? GetValueOrNull(PropertyInfo propertyInfo, object forObject) {
        try {
            return propertyInfo?.GetValue(forObject, null);
        }
        catch (Exception ex) {
            return null;
        }
    }
    /// <summary>
    /// Ordered comparison. Counting enumerates each collection once in full and fresh enumerators
    /// then start from the beginning, so the inputs must be enumerable more than once.
    /// </summary>
    internal bool AreCollectionTheSame_MatchInSequence(IEnumerable col1, IEnumerable col2, int level,
        int capForItemCheck = 50, int sampleSizeBeyondCap = 10) {
        if (col1 == null) return col2 == null;
        if (col2 == null) return false;
        if (col1 == col2) return true;
        // count same
        var c1 = GetTotalElementCounts(col1);
        var c2 = GetTotalElementCounts(col2);

        if (c1 != c2) return false;

        IEnumerator en1 = col1.GetEnumerator();
        IEnumerator en2 = col2.GetEnumerator();
        if (c1 >= capForItemCheck) {
            // From here, the count is greater than the cap for example 50
            int _sampleSize; // get sample size beyond cap.

            // Step size: above twice sampleSizeBeyondCap it is count / sampleSizeBeyondCap,
            // otherwise count / (sampleSizeBeyondCap / 2), never below 1. With the defaults 50 and
            // 10, 100 items give 10; with 2000 and 2000 as passed by AreComplexObjectsEqual, 3000
            // items give 3 and 10000 give 5.
            if (c1 > sampleSizeBeyondCap * 2) {
                // sampling mode.
                _sampleSize = (int)Math.Max(1.0, c1 / ((double)sampleSizeBeyondCap));
            }
            else {
                // just few items over the cap, sample more densely
                _sampleSize = (int)Math.Max(1.0, c1 / ((double)(sampleSizeBeyondCap / 2.0)));
            }
            // After each compared pair the inner loop advances both enumerators step + 1 times and
            // the outer MoveNext once more, so with step 10 the compared positions are 0, 12, 24
            // and so on. Elements are compared without the in-sequence flag.
            while (en1.MoveNext() && en2.MoveNext()) {
                if (!this.IsValueEqual(en1.Current, en2.Current, level, false)) return false;
                for (int i1 = 0; (en1.MoveNext() && en2.MoveNext()) && (i1++ < _sampleSize);) {
                }
            }
        } else {
            // Below the cap every pair is compared in order; the equal counts keep both
            // enumerators in step.
            while (en1.MoveNext() && en2.MoveNext()) {
                if (!this.IsValueEqual(en1.Current, en2.Current, level, false)) return false;
            }

        }
        
        return true;
    }

    /// <summary>
    /// Multiset comparison where elements match by deep equality, not reference: [a, b, a] equals
    /// [a, a, b] but not [a, b, b]. Elements are compared one level deeper than the collections.
    /// </summary>
    public static bool AreCollectionTheSame(IEnumerable col1, IEnumerable col2, int level) {
        if (col1 == null) return col2 == null;
        if (col2 == null) return false;
        if (col1 == col2) return true;
        // count same
        var c1 = GetTotalElementCounts(col1);
        int nullCount1, nullCount2;
        var c2 = GetTotalElementCounts(col2);
        if (c1 != c2) return false;

        // Each call builds its own nested comparer, so the elements of one collection are grouped
        // by that comparer and its fresh cache.
        var elementsCount1 = CustomEqualityComparer.GetElementCounts(col1, level + 1, out nullCount1);
        var elementsCount2 = CustomEqualityComparer.GetElementCounts(col2, level + 1, out nullCount2);
        // Nulls are counted apart because ConcurrentDictionary does not accept null keys.
        if (nullCount1 != nullCount2) return false;
        var total1 = elementsCount1.Values.Sum() + nullCount1;
        var total2 = elementsCount2.Values.Sum() + nullCount2;

        if (total1 != total2) return false;
        // Each distinct element of the first collection is looked up in the second dictionary,
        // whose comparer finds it by deep equality; a missing key leaves ec2 at 0. For {a: 2, b:
        // 1} against {a: 1, b: 2}, a gives 2 against 1, so the result is false.
        foreach (var t in elementsCount1) {
            var ec1 = t.Value;
            var ec2 = 0;
            elementsCount2.TryGetValue(t.Key, out ec2);
            if (ec1 != ec2) return false;
        }

        return true;
    }

    /// <summary>
    /// One full pass over the enumerable, used for the count checks before any element comparison.
    /// </summary>
    private static int GetTotalElementCounts(IEnumerable enumerable) {
        var c = 0;
        foreach (var v in enumerable) {
            c++;
        }
        return c;
    }
    /// <summary>
    /// Because GetHashCode is constant, each insert compares the element against every existing key
    /// with Equals, so n items cost up to about n²/2 deep comparisons. The comparer copies
    /// activeComparer's settings when one is set, and otherwise starts from the fixed lists alone.
    /// </summary>
    private static ConcurrentDictionary<object, int> GetElementCounts(IEnumerable enumerable, int level, out int nullCount) {

        var counts = new ConcurrentDictionary<object, int>(
            activeComparer != null ? activeComparer.CreateNested(level) : new CustomEqualityComparer(level)
        );
        nullCount = 0;
        foreach (var num in enumerable) {
            if (num == null) {
                nullCount++;
            }
            else {
                var value = 0;
                counts.TryGetValue(num, out value);
                value++;
                counts[num] = value;
            }
        }

        return counts;
    }

    /// <summary>
    /// Shares the same ignore-set instances instead of copying them and copies
    /// excludeMethodComparison; the nested comparer gets the given level and its own empty result
    /// cache.
    /// </summary>
    private CustomEqualityComparer CreateNested(int level) {
        var nested = new CustomEqualityComparer(level, excludeMethodComparison: excludeMethodComparison);
        nested.ignorePropertyCombined = ignorePropertyCombined;
        nested.ignoreMethodsCombined = ignoreMethodsCombined;
        return nested;
    }

    /// <summary>
    /// Concatenates text repeatNumber times, so 3 gives "------"; zero or a negative count gives an
    /// empty string.
    /// </summary>
    private static string StringRepeat(int repeatNumber, string text = "--") {
        var result = string.Empty;
        for (int i = 0; i < repeatNumber; i++) {
            result += text;
        }

        return result;
    }
}
