/*
 * Serializable fixed-list condition that adds nothing to its FixedListCondition base.
 */
using System;

namespace MelreNix.NestedCondition.Condition;

[Serializable]
public class InLinksConditions : FixedListCondition;
