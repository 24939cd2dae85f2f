/*
 * Declares an empty class marked obsolete, with no members or behavior.
 */
using System;

namespace Soap.LoadIntersepter.Suggestions
{
	[Obsolete]
	public class SuggestionManager
	{
	}
}
