/*
 * Suggestion rule kinds numbered from 1; default 0 matches no member.
 */
namespace Soap.LoadIntersepter.Suggestions;

public enum SuggestionRuleType
{
    RemoveUnusedRenameEntities = 1,
    MapDuplicateEntitiesToOne = 2
};
