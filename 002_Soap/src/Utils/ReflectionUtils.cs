/*
 * Tells whether one type is assignable to another; either null yields false.
 */
using System;

namespace Soap.Utils;

public static class ReflectionUtils
{
	public static bool Is(this Type type, Type rhs)
	{
		bool result = false;
		if (type is not null && rhs is not null)
		{
			result = rhs.IsAssignableFrom(type);
		}
		return result;
	}
}
