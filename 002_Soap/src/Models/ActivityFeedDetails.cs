/*
 * Carries the details of one activity feed entry: before and after screenshots, warning text, a
 * user comment, and the user event, changeset or sync stat behind it. Only UserEvent, Changeset
 * and SyncStat carry JsonProperty names. Each setter notifies only when the value changes. The
 * screenshot and text setters also call RefreshProperty after NotifyChanged.
 */
using System;
using System.Windows.Media.Imaging;
using Soap.MVVM;

namespace Soap.Models;

public class ActivityFeedDetails : NotifyPropertyBase
{
	private BitmapImage afterScreenshot;

	private BitmapImage beforeScreenshot;

	private string _warningDescription;

	private string userComment;

	private UserEvent _userEvent = null;

	private ChangesetV2 _changeset = null;

	public BitmapImage AfterScreenshot
	{
		get
		{
			return afterScreenshot;
		}
		set
		{
			// object.Equals tolerates null on either side, so clearing or first setting a
			// screenshot is detected as a change.
			if (!object.Equals(afterScreenshot, value))
			{
				afterScreenshot = value;
				this.NotifyChanged(nameof(AfterScreenshot));
				RefreshProperty("AfterScreenshot");
			}
		}
	}

	public BitmapImage BeforeScreenshot
	{
		get
		{
			return beforeScreenshot;
		}
		set
		{
			if (!object.Equals(beforeScreenshot, value))
			{
				beforeScreenshot = value;
				this.NotifyChanged(nameof(BeforeScreenshot));
				RefreshProperty("BeforeScreenshot");
			}
		}
	}

	public string WarningDescription
	{
		get
		{
			return _warningDescription;
		}
		set
		{
			// The comparison ignores case, so changing "Disk full" to "disk full" counts as no
			// change: the old casing stays and no notification fires.
			if (!string.Equals(_warningDescription, value, StringComparison.OrdinalIgnoreCase))
			{
				_warningDescription = value;
				this.NotifyChanged(nameof(WarningDescription));
				RefreshProperty("WarningDescription");
			}
		}
	}

	public string UserComment
	{
		get
		{
			return userComment;
		}
		set
		{
			// Uses the same case-insensitive test as WarningDescription, so edits that only change
			// case are not stored.
			if (!string.Equals(userComment, value, StringComparison.OrdinalIgnoreCase))
			{
				userComment = value;
				this.NotifyChanged(nameof(UserComment));
				RefreshProperty("UserComment");
			}
		}
	}

	public ActivityFeedDetails()
	{
	}

	/// <summary>
	/// Assigns through the properties, so each non-null argument raises its change notification;
	/// the other properties stay null.
	/// </summary>
	public ActivityFeedDetails(UserEvent userEvent = null, ChangesetV2 changeset = null, ProjectSyncStat syncStat = null)
	{
		UserEvent = userEvent;
		Changeset = changeset;
		SyncStat = syncStat;
	}

	[Newtonsoft.Json.JsonProperty(PropertyName = "UserEvent")]
	public UserEvent UserEvent
	{
		get
		{
			return _userEvent;
		}
		set
		{
			if (!object.Equals(_userEvent, value))
			{
				_userEvent = value;
				this.NotifyChanged(nameof(UserEvent));
			}
		}
	}

	[Newtonsoft.Json.JsonProperty(PropertyName = "Changeset")]
	public ChangesetV2 Changeset
	{
		get
		{
			return _changeset;
		}
		set
		{
			if (!object.Equals(_changeset, value))
			{
				_changeset = value;
				this.NotifyChanged(nameof(Changeset));
			}
		}
	}

	[Newtonsoft.Json.JsonProperty(PropertyName = "SyncStat")]
	public ProjectSyncStat SyncStat
	{
		get
		{
			return _syncStat;
		}
		set
		{
			if (!object.Equals(_syncStat, value))
			{
				_syncStat = value;
				this.NotifyChanged(nameof(SyncStat));
			}
		}
	}

	/// <summary>
	/// Its initializer runs before any constructor body, so SyncStat reads null until it is
	/// assigned.
	/// </summary>
	private ProjectSyncStat _syncStat = null;
}
