/*
 * Small metadata shapes: an optional property kind with a fill pattern type, and a condition list
 * that Json.NET reads and writes through a custom converter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MelreNix.Model.NestedCondition;

namespace Soap.Models
{
	public class KindAndType
	{
		public GuardianPropertyKinds? PropertyKind { get; set; }
		public int? FillPatternType { get; set; }
	}

	public class NestedConditionHolderMetadata
	{
		[JsonConverter(typeof(SingleConditionConverter<SingleConditionBase>))]
		public IList<SingleConditionBase> SingleConditions { get; set; }
	}
}
