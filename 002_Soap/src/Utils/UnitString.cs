/*
 * Pairs each of three PropertyUnit members with its numeric value and its name, fixed once at type
 * initialization.
 */
using System.Collections.Generic;

using Soap.Models.Enums;

namespace Soap.Utils;

public static class UnitString
{
	public static readonly KeyValuePair<int, string> Generic = new((int)PropertyUnit.Generic, PropertyUnit.Generic.ToString());
	public static readonly KeyValuePair<int, string> Imperial = new((int)PropertyUnit.Imperial, PropertyUnit.Imperial.ToString());
	public static readonly KeyValuePair<int, string> Metric = new((int)PropertyUnit.Metric, PropertyUnit.Metric.ToString());
}
