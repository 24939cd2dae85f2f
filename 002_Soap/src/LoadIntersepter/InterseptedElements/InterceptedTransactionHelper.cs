/*
 * Classifies transaction names so the load interceptor can tell which kinds of operation happened.
 * Names come from resource strings or a few fixed literals and are grouped into sets for family
 * loading, CAD import or explode, paste-like copies, property duplication, ignored transactions
 * and transactions that skip the cleanup dialog. The predicates take the names recorded for an
 * operation and test them against one of these sets. DoesTransactionMatches also accepts
 * user-defined names that contain a variable placeholder. IsTransactionOnInterceptList reads those
 * names from the project settings.
 */
using Autodesk.Revit.DB;

using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;

using System.Text.RegularExpressions;

using MelreNix.Model;

namespace Soap.LoadIntersepter.InterseptedElements
{
    /// <summary>
    /// Stateless apart from the lazily built cleanup-dialog list, so every member is static.
    /// </summary>
    public class InterceptedTransactionHelper
    {
        /// <summary>
        /// Compared with == in the predicates below, so a match needs the exact resource text with
        /// no trimming or case folding.
        /// </summary>
        public static readonly string TransactioName_LoadFamily = Resources.Intercepted_Transaction_LoadFamily;
        public static readonly string TransactioName_ReloadFamily = Resources.Intercepted_Transaction_ReloadFamily;
        public static readonly string TransactioName_LoadingInANewFamily = Resources.Intercepted_Transaction_LoadingInANewFamily;
        public static readonly string TransactioName_LoadingInFamilySymbol = Resources.Intercepted_Transaction_LoadingInFamilySymbol;
        public static readonly string TransactioName_Component = Resources.Intercepted_Transaction_Component;
        public static readonly string TransactioName_LoadFamilySymbols = Resources.Intercepted_Transaction_LoadFamilySymbols;
        public static readonly string TransactioName_ExplodeImportInstance = Resources.Intercepted_Transaction_ExplodeImportInstance;
        public static readonly string TransactioName_ImportVectorData = Resources.Intercepted_Transaction_ImportVectorData;
        public static readonly string TransactioName_TransferProjectStandards = Resources.Intercepted_Transaction_TransferProjectStandards;
        public static readonly string TransactioName_TransferSingle = Resources.Intercepted_Transaction_TransferSingle;
        public static readonly string TransactioName_InitialPaste = Resources.Intercepted_Transaction_InitialPaste;
        public static readonly string TransactioName_Paste = Resources.Intercepted_Transaction_Paste;
        public static readonly string TransactioName_PasteAligned = Resources.Intercepted_Transaction_PasteAligned;
        public static readonly string TransactioName_PasteFromClipboard = Resources.Intercepted_Transaction_PasteFromClipboard;
        public static readonly string TransactioName_RenameFamily = "Rename Family";
        public static readonly string TransactioName_RenameType = "Change Type";
        public static readonly string TransactioName_BindLink = Resources.Intercepted_Transaction_BindLink;

        /// <summary>
        /// Names of property-editing transactions, shared by the duplication array and the
        /// PropertyType table below.
        /// </summary>
        internal static readonly string Transaction_ModifyTypeAttribute = Resources.Transaction_ModifyTypeAttribute;
        internal static readonly string Transaction_ModifyElementAttribute = Resources.Transaction_ModifyElementAttribute;
        internal static readonly string Transaction_Material = Resources.Transaction_Material;
        internal static readonly string Transaction_FillPattern = Resources.Transaction_FillPattern;
        internal static readonly string Transaction_LinePattern = Resources.Transaction_LinePattern;
        internal static readonly string Transaction_ObjectStyles = Resources.Transaction_ObjectStyles;
        internal static readonly string Transaction_ViewFilter = Resources.Transaction_ViewFilter;
        internal static readonly string Transaction_ViewFilters = Resources.Transaction_ViewFilters;
        internal static readonly string Transaction_ViewTemplates = Resources.Transaction_ViewTemplates;
        internal static readonly string Transaction_LineStyles = Resources.Transaction_LineStyles;
        internal static readonly string Transaction_LoadClassifications = Resources.Transaction_LoadClassifications;

        /// <summary>
        /// Read only by IsTransactionOnPropertyDuplicationList, which needs an exact whole-name
        /// match.
        /// </summary>
        private static readonly string[] DuplicatePropertyTransasctions =
        {
            Transaction_ModifyTypeAttribute,
            Transaction_Material,
            Transaction_FillPattern,
            Transaction_LinePattern,
            Transaction_ObjectStyles,
            Transaction_ViewFilter,
            Transaction_ViewFilters,
            Transaction_LoadClassifications,
            Transaction_ViewTemplates,
            Transaction_LineStyles
        };

        /// <summary>
        /// Paste, load-family and vector-import names, taken straight from the resources rather
        /// than through the fields above.
        /// </summary>
        public static readonly string[] DuplicateFamilyTransctions =
        {
            Resources.Intercepted_Transaction_LoadFamily,
            Resources.Intercepted_Transaction_InitialPaste,
            Resources.Intercepted_Transaction_Paste,
            Resources.Intercepted_Transaction_PasteAligned,
            Resources.Intercepted_Transaction_PasteFromClipboard,
            Resources.Intercepted_Transaction_ImportVectorData,
        };

        /// <summary>
        /// A name can appear more than once: the type-attribute transaction maps to both
        /// ExternalFamily and SystemFamily, and the singular and plural view-filter names both map
        /// to ViewFilter. A lookup by name can therefore return several entries.
        /// </summary>
        public static readonly List<Tuple<string, PropertyType>> DuplicatePropertyTransactions_WithPropertyType = new()
        {
            new Tuple<string, PropertyType>(Transaction_ModifyTypeAttribute,  PropertyType.ExternalFamily),
            new Tuple<string, PropertyType>(Transaction_ModifyTypeAttribute,  PropertyType.SystemFamily),
            new Tuple<string, PropertyType>(Transaction_Material,             PropertyType.Material),
            new Tuple<string, PropertyType>(Transaction_FillPattern,          PropertyType.FillPattern),
            new Tuple<string, PropertyType>(Transaction_LinePattern,          PropertyType.LinePattern),
            new Tuple<string, PropertyType>(Transaction_ObjectStyles,         PropertyType.Subcategory),
            new Tuple<string, PropertyType>(Transaction_ViewFilter,           PropertyType.ViewFilter),
            new Tuple<string, PropertyType>(Transaction_ViewFilters,          PropertyType.ViewFilter),
            new Tuple<string, PropertyType>(Transaction_LoadClassifications,  PropertyType.LoadClassification),
            new Tuple<string, PropertyType>(Transaction_ViewTemplates,        PropertyType.ViewTemplate),
            new Tuple<string, PropertyType>(Transaction_LineStyles,           PropertyType.LineStyle),
        };

        /// <summary>
        /// Returns null for a null sequence and false for an empty one. Otherwise it is true as
        /// soon as one name is outside the six load-family names, e.g. {LoadFamily, Paste} gives
        /// true.
        /// </summary>
        public static bool? HasAnyNonLoadFamilyTransaction(IEnumerable<string>? transactionNames)
        {
            return transactionNames?.Any(x =>
            {
                return x != TransactioName_LoadFamily &&
                          x != TransactioName_ReloadFamily &&
                          x != TransactioName_LoadingInANewFamily &&
                          x != TransactioName_LoadingInFamilySymbol &&
                          x != TransactioName_Component &&
                          x != TransactioName_LoadFamilySymbols;
            });
        }

        /// <summary>
        /// False for null or empty input; true only if some name exactly equals the explode-import
        /// name.
        /// </summary>
        public static bool HasAnyCADExplodeTransaction(IEnumerable<string>? transactionNames)
        {
            return transactionNames is not null && transactionNames.Any(x => x == TransactioName_ExplodeImportInstance);
        }

        /// <summary>
        /// Treats any paste-like or copy command as a possible source of renumbered duplicate
        /// families.
        /// </summary>
        public static bool HasAnyFamilyRenumberingDetectionTransaction(IEnumerable<string>? transactionNames)
        {
            // The three built-in paste names need exact equality. The clipboard paste name and the
            // duplicate-command prefix use a StringStartsWith prefix check, while the add-in
            // command names must match exactly.
            return transactionNames is not null && transactionNames.Any(x =>
            x == TransactioName_InitialPaste ||
            x == TransactioName_Paste ||
            x == TransactioName_PasteAligned ||
            x.StringStartsWith(TransactioName_PasteFromClipboard, true) ||
            x.StringStartsWith("AVAIL Duplicate", true) ||
            //Copy View Elements addin
            string.Equals(x, "Copy View Elements - Pirros") ||
            //Copy Viewport addin
            string.Equals(x, "Copy Viewport Type - Pirros") ||
            //Copy 2D Elements addin
            string.Equals(x, "Copy 2D Elements Into New Drafting View - Pirros") ||
            //Replace Existing View addin
            string.Equals(x, "Replace Existing View - Pirros") ||
            //Copy View Template addin
            string.Equals(x, "Copy View Template - Pirros") ||
            //Copy Viewports addin
            string.Equals(x, "Copy Viewports - Pirros"));
        }

        public static bool HasAnyCADImportTransaction(IEnumerable<string>? transactionNames)
        {
            return transactionNames is not null && transactionNames.Any(x => x == TransactioName_ImportVectorData);
        }

        public static bool IsTransactionOnPropertyDuplicationList(string transactionName)
        {
            // An exact, case-sensitive membership test against the private duplication array.
            return DuplicatePropertyTransasctions?.Contains(transactionName) is true;
        }

        public static IEnumerable<string> GetIgnoreTransactions()
        {
            // A new list is built on each call, so callers may change the result without affecting
            // later checks.
            var ignoreTransactionsList = new List<string>
            {
                Resources.Transaction_SetupPlacementTool,
                Resources.Transaction_ReloadLatest,
                Resources.Transaction_Worksets,
            };

            return ignoreTransactionsList;
        }

        public static bool IsTransactionOnIgnoreList(string transactionName)
        {
            // Rebuilt on every call through GetIgnoreTransactions, so each check costs a new
            // three-item list.
            IEnumerable<string>? ignoreTransactionsList = GetIgnoreTransactions();
            return ignoreTransactionsList is not null && ignoreTransactionsList.Any(x => string.Equals(x, transactionName));
        }

        public static bool AreAllTransactionsOnIgnoreList(IEnumerable<string>? transactionNames)
        {
            // Null gives false, but an empty sequence gives true because All is vacuously
            // satisfied.
            return transactionNames is not null && transactionNames.All(IsTransactionOnIgnoreList);
        }

        /// <summary>
        /// The saved name is a user-configured entry. It may contain the variable placeholder text,
        /// which stands for any run of characters.
        /// </summary>
        public static bool DoesTransactionMatches(string savedTransaction, string tranNameToMatch)
        {
            // Localizing first lets a stored name match the transaction name that Revit reports.
            savedTransaction = SoapCommonUtils.GetLocalizedTransactionName(savedTransaction);

            if (string.Equals(savedTransaction, tranNameToMatch))
            {
                return true;
            }

            if (savedTransaction.Contains(Resources.AddEditTransactionView_VariableText))
            {
                // Only the placeholder is swapped for (.)*, and the rest of the saved name is used
                // as regex text as it stands. IsMatch is unanchored, so a saved "Load
                // <placeholder>" becomes "Load (.)*" and matches "Load Doors" and also "Quick Load
                // Doors".
                string pattern = savedTransaction.Replace(Resources.AddEditTransactionView_VariableText, @"(.)*");
                return Regex.IsMatch(tranNameToMatch, pattern);
            }

            return false;
        }

        public static bool IsTransactionOnInterceptList(string transactionName, ProjectInfo? projectInfo)
        {
            // Called before the project settings are read on every check.
            RevitSessionLocal.Instance.FetchWorkspaceInfo();

            // Any null link in the chain (no project info, no applicable settings, no transaction
            // list) makes the method return false.
            IEnumerable<string>? interceptTransList = projectInfo?.GetApplicableProjectSettingsDetail()
                ?.ProjectTransactions
                ?.Select(x => x.TransactionName);

            // Each configured name is localized and pattern-checked in turn; the first match ends
            // the scan.
            return interceptTransList is not null && interceptTransList.Any(x => DoesTransactionMatches(x, transactionName));
        }

        public static List<string> TransactionThatDontNeedCleanupDialog
        {
            get
            {
                // Built on first access and then shared. Every caller gets the same List instance,
                // so changes made through it persist.
                _transactionThatDontNeedCleanupDialog ??= new List<string>
                {
                    InterceptedTransactionHelper.TransactioName_TransferProjectStandards,
                    TransactioName_TransferSingle,
                    InterceptedTransactionHelper.TransactioName_ExplodeImportInstance,
                    InterceptedTransactionHelper.TransactioName_ImportVectorData,
                    InterceptedTransactionHelper.TransactioName_BindLink,
                };
                return _transactionThatDontNeedCleanupDialog;
            }
        }

        private static List<string> _transactionThatDontNeedCleanupDialog;
    }
}
