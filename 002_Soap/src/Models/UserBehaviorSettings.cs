/*
 * Declares a serializable settings type that holds no data and has only an empty constructor.
 */
using System;

namespace Soap.Models
{
	[Serializable]
	public class UserBehaviorSettings
	{
        public UserBehaviorSettings()
		{ 
		}
	}
}
