/*
 * Declares knowledge-base rules as static fields and serves them from one reflected, cached list,
 * filtered by document, property type and group-processing preference. AllRules collects every
 * static field of this class whose type implements IKBRuleIGeneric, across all parts of the
 * partial class. The static constructor builds that list once. The GetKBRules overloads and
 * GetKBRuleForReferred filter the shared list lazily, so their filters run only when the caller
 * enumerates the result.
 */
using Autodesk.Revit.DB;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.RevitKnowledgebase;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase;

public partial class RevitKBRuleFactory
{
    /// <summary>
    /// Links a line pattern to level types: the candidate lookup ignores the pattern and returns
    /// every LevelType in the document, and the property reads and writes each type's LINE_PATTERN
    /// parameter as an element id.
    /// </summary>
    public static KBRuleGeneric<LinePatternElement, LevelType> LinePatternUsedInLevelType =
        KBRuleGeneric<LinePatternElement, LevelType>.Create("Line pattern of a level type", MelreNix.Model.PropertyType.LinePattern, MelreNix.Model.PropertyType.SystemFamilyType,
            (pattern, document, isMainDocument, documentEntityManager, incomingOnly) => new FilteredElementCollector(document).OfClass(typeof(LevelType)).Cast<LevelType>(),
            KBElementIdBasedPropertyGeneric<LinePatternElement, LevelType>.Create(x => GetParameterValue(x, BuiltInParameter.LINE_PATTERN), (x, id) => SetParamValue(x, BuiltInParameter.LINE_PATTERN, id)));

    /// <summary>
    /// Null until AllRules first runs; after that, every call returns this same list.
    /// </summary>
    static List<IKBRuleIGeneric> _allRules;

    /// <summary>
    /// The knowledge-base rules: every rule the factory declares, read once.
    /// </summary>
    internal static List<IKBRuleIGeneric> AllRules() =>
        _allRules ??= typeof(RevitKBRuleFactory)
            .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .Where(x => typeof(IKBRuleIGeneric).IsAssignableFrom(x.FieldType))
            .Select(x => x.GetValue(null) as IKBRuleIGeneric)
            .Where(x => x != null)
            .ToList();

    /// <summary>
    /// Static field initializers run before this body, so each rule field is already set when
    /// AllRules reads it through reflection.
    /// </summary>
    static RevitKBRuleFactory()
    {
        AllRules();
    }

    /// <summary>
    /// ce n'est pas un find par prority d'execution. <br></br>
    /// C'est consciemement un query simple <br></br>
    /// </summary>
    public static IEnumerable<IKBRuleIGeneric> GetKBRules(Document document, bool? rulesPreferredForGroupProcessing_nullForAll = null)
    {
        // A null flag skips the preference filter; otherwise only rules whose
        // PreferGroupProcessingForUserElement equals the flag are kept, so true keeps only
        // group-preferring rules.
        if (!rulesPreferredForGroupProcessing_nullForAll.HasValue)
        {
            return AllRules().Where(x => x.IsRuleApplicableForDocument(document));
        }

        return AllRules().Where(x => x.IsRuleApplicableForDocument(document)
        && rulesPreferredForGroupProcessing_nullForAll == x.PreferGroupProcessingForUserElement);
    }

    public static IEnumerable<IKBRuleIGeneric> GetKBRules(Document document, MelreNix.Model.PropertyType propertyType, bool? rulesPreferredForGroupProcessing_nullForAll = null)
    {
        if (!rulesPreferredForGroupProcessing_nullForAll.HasValue)
        {
            return AllRules().Where(x => x.PropertyType == propertyType && x.IsRuleApplicableForDocument(document));
        }

        return AllRules().Where(x => x.PropertyType == propertyType
        && x.IsRuleApplicableForDocument(document)
        && rulesPreferredForGroupProcessing_nullForAll.Value == x.PreferGroupProcessingForUserElement);
    }
    
    /// <summary>
    /// un rule peut s'utiliser pour plusieur propriété referees, 
    /// mais different pour differente property Refer.
    /// </summary>
    public static IEnumerable<IKBRuleIGeneric> GetKBRuleForReferred(MelreNix.Model.PropertyType referrerPropertyType, bool? rulesPreferredForGroupProcessing_nullForAll)
    {
        // Unlike GetKBRules, this makes no document applicability check and matches rules on
        // ConsumerObjectPropertyType only.
        if (!rulesPreferredForGroupProcessing_nullForAll.HasValue)
        {
            return AllRules().Where(x => x.ConsumerObjectPropertyType == referrerPropertyType);
        }

        return AllRules().Where(x => x.ConsumerObjectPropertyType == referrerPropertyType
        && rulesPreferredForGroupProcessing_nullForAll.Value == x.PreferGroupProcessingForUserElement);
    }
}
