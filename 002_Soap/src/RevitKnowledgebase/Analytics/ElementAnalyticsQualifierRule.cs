/*
 * Defines hard-coded rules that decide whether a change to a named item counts, and caches three
 * rule sets: exclusion rules for added items and inclusion rules for modified and deleted items.
 * MatchesRule tests one rule as a chain of conditions that must all hold. The change type and
 * property type must equal the rule's, and each list criterion that is not null must pass.
 * IsInclusionRule is stored with each rule but never read by MatchesRule, so what a match means is
 * left to the caller. Each static property builds its list on first access and then returns that
 * same list instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelreNix.Analytics.POCO;
using MelreNix.Model;

namespace Soap.RevitKnowledgebase.Analytics
{
    public class ElementAnalyticsQualifierRule
    {
        /// <summary>
        /// Null until the matching property getter first runs; after that every caller shares the
        /// cached list.
        /// </summary>
        private static List<ElementAnalyticsQualifierRule> addedExclusionRules;
        private static List<ElementAnalyticsQualifierRule> modifiedInclusionRules;
        private static List<ElementAnalyticsQualifierRule> deletedInclusionRules;

        public ChangeType ChangeType { get; set; }
        public bool IsInclusionRule { get; set; }
        public PropertyType PropertyType { get; set; }

        /// <summary>
        /// Null disables the check; otherwise at least one of the caller's transaction names must
        /// appear here.
        /// </summary>
        public List<string> TransactionNames { get; set; }
        /// <summary>
        /// Null disables the check; otherwise the item name must equal an entry exactly,
        /// case-sensitive.
        /// </summary>
        public List<string> ItemNameFull { get; set; }
        /// <summary>
        /// Null disables the check; otherwise the item name must contain at least one entry as a
        /// case-sensitive substring.
        /// </summary>
        public List<string> ItemNameContains { get; set; }

        /// <summary>
        /// Null disables the check; otherwise the item name must equal an entry ignoring case, so
        /// this list narrows a rule to exactly those names.
        /// </summary>
        public List<string> ItemNameFullInverseEffect { get; set; }

        public static List<ElementAnalyticsQualifierRule> AddedExclusionRules
        {
            get
            {
                if(addedExclusionRules == null)
                {
                    addedExclusionRules = GetAddedRules();
                }

                return addedExclusionRules;
            }
        }

        public static List<ElementAnalyticsQualifierRule> ModifiedInclusionRules
        {
            get
            {
                if (modifiedInclusionRules == null)
                {
                    modifiedInclusionRules = GetModifiedRules();
                }

                return modifiedInclusionRules;
            }
        }

        public static List<ElementAnalyticsQualifierRule> DeletedInclusionRules
        {
            get
            {
                if (deletedInclusionRules == null)
                {
                    deletedInclusionRules = GetDeletedRules();
                }

                return deletedInclusionRules;
            }
        }


        /// <summary>
        /// The last criterion defaults to null, so rules built without it skip that check.
        /// </summary>
        public ElementAnalyticsQualifierRule(ChangeType changeType, bool isInclusionRule, PropertyType propertyType, List<string> transactionNames, List<string> itemNameFull, List<string> itemNameContains, List<string> itemNameFullInverseEffect = null)
        {
            ChangeType = changeType;

            IsInclusionRule = isInclusionRule;

            PropertyType = propertyType;

            TransactionNames = transactionNames;

            ItemNameFull = itemNameFull;

            ItemNameContains = itemNameContains;

            ItemNameFullInverseEffect = itemNameFullInverseEffect;
        }

        /// <summary>
        /// Instance shortcut that passes this rule to the static overload.
        /// </summary>
        public bool MatchesRule(ChangeType changeType, PropertyType? propertyType, IList<string> transactionName, string itemName)
        {
            return MatchesRule(this, changeType, propertyType, transactionName, itemName);
        }

        /// <summary>
        /// Worked example with the first modified rule (Material, transactions Materials, last list
        /// Default). A call with Modified, Material, transactions Materials and item default passes
        /// every check, because the last check ignores case. The same call with item Brick fails at
        /// that last check.
        /// </summary>
        public static bool MatchesRule(ElementAnalyticsQualifierRule rule, ChangeType changeType, PropertyType? propertyType, IList<string> transactionName, string itemName)
        {
            if(rule == null)
            {
                return false;
            }

            if (rule.ChangeType != changeType)
            {
                return false;
            }

            // A null property type never matches, since every rule carries a property type.
            if (!propertyType.HasValue)
            {
                return false;
            }

            if (rule.PropertyType != propertyType)
            {
                return false;
            }

            // The check is skipped when either list is null; an empty list on either side finds no
            // common name and rejects.
            if (rule.TransactionNames != null && transactionName != null)
            {
                bool contains = false;

                foreach (var currentTransactionName in transactionName)
                {
                    if (rule.TransactionNames.Contains(currentTransactionName))
                    {
                        contains = true;
                        break;
                    }
                }

                if (!contains)
                {
                    return false;
                }
            }

            if (rule.ItemNameFull != null)
            {
                // Uses List.Contains, so the comparison is exact and case-sensitive.
                if(!rule.ItemNameFull.Contains(itemName))
                {
                    return false;
                }
            }

            if (rule.ItemNameContains != null)
            {
                bool contains = false;

                foreach (var containsItemName in rule.ItemNameContains)
                {
                    // Requires a non-null item name. The substring test is ordinal and
                    // case-sensitive, so Render Material 2 matches the entry Render Material but
                    // render material does not.
                    if (itemName.Contains(containsItemName))
                    {
                        contains = true;
                        break;
                    }
                }

                if (!contains)
                {
                    return false;
                }
            }

            // Compares with OrdinalIgnoreCase, so item DEFAULT matches the entry Default here,
            // unlike the exact ItemNameFull test above.
            if (rule.ItemNameFullInverseEffect != null && !rule.ItemNameFullInverseEffect.Any(x => string.Equals(x, itemName, StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each call builds a new list; AddedExclusionRules caches the first one. All rules here
        /// are flagged as exclusions and carry no transaction names, so only property type and item
        /// name decide. An item named Analytical Panels matches both the first and the second
        /// material rule.
        /// </summary>
        public static List<ElementAnalyticsQualifierRule> GetAddedRules()
        {
            var defaultRules = new List<ElementAnalyticsQualifierRule>()
            {
                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Added,false, MelreNix.Model.PropertyType.Material,null, new List<string>(){ "Analytical Panels", "Default", "Default Light Source", "Default Roof" ,"Default Wall", "Glass", "Poche" }, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Added,false, MelreNix.Model.PropertyType.Material,null, null, new List<string>(){ "Render Material", "Analytical" }),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Added,false, MelreNix.Model.PropertyType.LinePattern,null, null, new List<string>(){ "IMPORT" }),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Added,false, MelreNix.Model.PropertyType.Subcategory,null, null, new List<string>(){ "Imports in Families" }),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Added,false, MelreNix.Model.PropertyType.SystemFamily,null, null, new List<string>(){ "Imports in Families" }),

            };

            return defaultRules;
        }

        /// <summary>
        /// All rules here are inclusions keyed on transaction names. The single name in the first
        /// SystemFamily rule also appears in the second, so anything matching the first matches the
        /// second too.
        /// </summary>
        public static List<ElementAnalyticsQualifierRule> GetModifiedRules()
        {
            var rules = new List<ElementAnalyticsQualifierRule>()
            {
                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Modified, true, PropertyType.Material, new List<string>(){ "Materials" }, null, null,  new List<string>(){ "Default" }),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Modified, true, PropertyType.Material, new List<string>(){ "Transfer Project Standards" }, null, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Modified, true, PropertyType.FillPattern, new List<string>(){ "Fill Patterns","Transfer Project Standards"}, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Modified, true, PropertyType.SystemFamily, new List<string>(){ "Finish Edit Group" }, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Modified, true, PropertyType.SystemFamily, new List<string>(){ "Finish Edit Group", "Modify type attributes", "Modify element attributes", "Load Family", "Edit Schedule", "Transfer Project Standards", }, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Modified, true, PropertyType.ExternalFamily, new List<string>(){ "Load Family", "Modify type attributes", "Modify element attributes", "Finish Editing Option", "Transfer Project Standards" }, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Modified, true, PropertyType.ViewTemplate, new List<string>(){ "View Templates", "Modify element attributes" ,"Transfer Project Standards" }, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Modified, true, PropertyType.ViewFilter, new List<string>(){ "Filters", "Rename Filter","Transfer Project Standards" }, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Modified, true, PropertyType.Subcategory, new List<string>(){ "Line Styles", "Line Weights", "Line Patterns", "Object Styles", "Transfer Project Standards" }, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Modified, true, PropertyType.LinePattern, new List<string>(){ "Line Patterns","Transfer Project Standards" }, null, null),
                            
                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Modified, true, PropertyType.SharedParameter, new List<string>(){ "Project Parameters","Modify element attributes" }, null, null),

            };

            return rules;
        }

        /// <summary>
        /// None of these rules set item-name criteria, so a deleted item matches when its property
        /// type equals the rule's and one of its transaction names is listed.
        /// </summary>
        public static List<ElementAnalyticsQualifierRule> GetDeletedRules()
        {
            var rules = new List<ElementAnalyticsQualifierRule>()
            {
                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Deleted,true, MelreNix.Model.PropertyType.ExternalFamily, new List<string>(){ "Delete Selection", "Unload Family", "Purge Unused", "Purge Element(s)","Delete Option", "Delete Option Set", "Accept Primary", "Make Primary", "Finish Edit Group","Delete Action" }, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Deleted,true, MelreNix.Model.PropertyType.SystemFamily, new List<string>(){ "Delete Selection", "Unload Family", "Purge Unused", "Purge Element(s)", "Delete Option", "Delete Option Set", "Accept Primary", "Make Primary", "Finish Edit Group", "Delete Action", "Remove Link", "Delete Filter" }, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Deleted,true, MelreNix.Model.PropertyType.FillPattern, new List<string>(){ "Fill Patterns", "Delete Action", "Purge Unused" }, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Deleted,true, MelreNix.Model.PropertyType.LinePattern, new List<string>(){ "Line Pattern", "Delete Action" , "Delete Selection", "Purge Unused", "Purge Element(s)" }, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Deleted,true, MelreNix.Model.PropertyType.Material, new List<string>(){ "Material", "Delete Selection", "Purge Unused", "Purge Element(s)" }, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Deleted,true, MelreNix.Model.PropertyType.Subcategory, new List<string>(){ "Purge Unused", "Delete Action", "Line Styles" }, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Deleted,true, MelreNix.Model.PropertyType.ViewFilter, new List<string>(){ "Delete Filter" }, null, null),

                new ElementAnalyticsQualifierRule(MelreNix.Analytics.POCO.ChangeType.Deleted,true, MelreNix.Model.PropertyType.ViewTemplate, new List<string>(){ "View Templates","Delete Action" }, null, null),



            };

            return rules;
        }
    }
}
