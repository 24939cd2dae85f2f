/*
 * Holds four optional switches for which kinds of activity feed entries are shown. Newtonsoft.Json
 * serializes them under their own property names. Each setter raises a change notification only
 * when the new value differs from the stored one. A null switch means unset, and
 * IsAnyActivityFeedSettingEnabled counts it as off.
 */
using System;
using Soap.MVVM;

namespace Soap.Models;

[Serializable]
public class ActivityFeedAccessSettings : NotifyPropertyBase
{
	private bool? _showCommands;

	private bool? _showWarnings;

	private bool? _showSyncs;

	private bool? _showTransactions;

	/// <summary>
	/// Returns true if at least one switch is true, with null counting as false. For example, if
	/// ShowCommands, ShowWarnings and ShowTransactions are null and ShowSyncs is true, the check
	/// falls through to ShowSyncs and returns true.
	/// </summary>
	public bool IsAnyActivityFeedSettingEnabled()
	{
		if (!(ShowCommands ?? false) && !(ShowWarnings ?? false) && !(ShowTransactions ?? false))
		{
			return ShowSyncs == true;
		}
		return true;
	}

	public ActivityFeedAccessSettings()
	{
	}

	/// <summary>
	/// Assigns through the properties, so a non-null argument raises a notification, while a null
	/// argument matches the null field and raises none.
	/// </summary>
	public ActivityFeedAccessSettings(bool? showCommands = null, bool? showWarnings = null, bool? showSyncs = null, bool? showTransactions = null)
	{
		ShowCommands = showCommands;
		ShowWarnings = showWarnings;
		ShowSyncs = showSyncs;
		ShowTransactions = showTransactions;
	}

	[Newtonsoft.Json.JsonProperty(PropertyName = "ShowCommands")]
	public bool? ShowCommands
	{
		get
		{
			return _showCommands;
		}
		set
		{
			// The nullable comparison treats null and false as different, so changing null to
			// false still notifies.
			if (_showCommands != value)
			{
				_showCommands = value;
				this.NotifyChanged(nameof(ShowCommands));
			}
		}
	}

	[Newtonsoft.Json.JsonProperty(PropertyName = "ShowWarnings")]
	public bool? ShowWarnings
	{
		get
		{
			return _showWarnings;
		}
		set
		{
			if (_showWarnings != value)
			{
				_showWarnings = value;
				this.NotifyChanged(nameof(ShowWarnings));
			}
		}
	}

	[Newtonsoft.Json.JsonProperty(PropertyName = "ShowSyncs")]
	public bool? ShowSyncs
	{
		get
		{
			return _showSyncs;
		}
		set
		{
			if (_showSyncs != value)
			{
				_showSyncs = value;
				this.NotifyChanged(nameof(ShowSyncs));
			}
		}
	}

	[Newtonsoft.Json.JsonProperty(PropertyName = "ShowTransactions")]
	public bool? ShowTransactions
	{
		get
		{
			return _showTransactions;
		}
		set
		{
			if (_showTransactions != value)
			{
				_showTransactions = value;
				this.NotifyChanged(nameof(ShowTransactions));
			}
		}
	}
}
