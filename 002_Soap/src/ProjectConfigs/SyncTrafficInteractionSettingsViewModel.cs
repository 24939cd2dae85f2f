/*
 * Backs an editor for sync management settings. The constructor keeps the caller's
 * SyncManagementSettings as a baseline and makes edits on the object returned by DeepClone.
 * AcceptChangesCommand is enabled only while the two differ and the lock flag is off. Reminder
 * entries live in two collections at once, the bound SyncReminders and
 * SyncManagementSetting.SyncReminderSettingsList, so adding and deleting update both, refresh the
 * count and recompute the position flags. Two message commands open a modal
 * PostableCommandMessageView and copy the text back when it is confirmed, while four dictionaries
 * supply key and label pairs for selection lists.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Soap.CompanySettings;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using SW = System.Windows;
using Soap.Extensions;

namespace Soap.ProjectConfigs;

public class SyncTrafficInteractionSettingsViewModel : ViewModelBase
{
    /// <summary>
    /// Baseline for CanExecuteAcceptChanges; it is the caller's own object, and the constructor
    /// replaces its reminder list.
    /// </summary>
    private SyncManagementSettings originalSyncSetting;

    public ActionRelayCommand AcceptChangesCommand { get; }

    private ActionRelayCommand openMessageCommand;

    public ActionRelayCommand OpenMessageCommand
    {
        get => openMessageCommand;
        set
        {
            if (Equals(openMessageCommand, value)) return;
            openMessageCommand = value;
            OnPropertyChanged();
        }
    }

    private ActionRelayCommand addNewReminderSetting;

    public ActionRelayCommand AddNewReminderSetting
    {
        get => addNewReminderSetting;
        set
        {
            if (Equals(addNewReminderSetting, value)) return;
            addNewReminderSetting = value;
            OnPropertyChanged();
        }
    }

    private ActionRelayCommand openMessageCommandForReminders;

    public ActionRelayCommand OpenMessageCommandForReminders
    {
        get => openMessageCommandForReminders;
        set
        {
            if (Equals(openMessageCommandForReminders, value)) return;
            openMessageCommandForReminders = value;
            OnPropertyChanged();
        }
    }

    private ActionRelayParameterCommand deleteReminderSetting;

    public ActionRelayParameterCommand DeleteReminderSetting
    {
        get => deleteReminderSetting;
        set
        {
            if (Equals(deleteReminderSetting, value)) return;
            deleteReminderSetting = value;
            OnPropertyChanged();
        }
    }

    private SyncManagementSettings syncManagementSetting;

    public SyncManagementSettings SyncManagementSetting
    {
        get => syncManagementSetting;
        set
        {
            if (Equals(syncManagementSetting, value)) return;
            syncManagementSetting = value;
            // SyncReminderRecordCount is derived from this object's reminder list, so replacing
            // the object must also notify bindings of that count.
            OnPropertyChanged(nameof(SyncReminderRecordCount));
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// When true, CanExecuteAcceptChanges returns false no matter what has been edited.
    /// </summary>
    private bool isConfigSettingLockForProjectAdmins;

    public bool IsConfigSettingLockForProjectAdmins
    {
        get => isConfigSettingLockForProjectAdmins;
        set
        {
            if (isConfigSettingLockForProjectAdmins == value) return;
            isConfigSettingLockForProjectAdmins = value;
            OnPropertyChanged();
        }
    }

    private Dictionary<int, string> modeTypeList;

    public Dictionary<int, string> ModeTypeList
    {
        get => modeTypeList;
        set
        {
            if (Equals(modeTypeList, value)) return;
            modeTypeList = value;
            OnPropertyChanged();
        }
    }

    private Dictionary<int, string> reminderIntervalList;

    public Dictionary<int, string> ReminderIntervalList
    {
        get => reminderIntervalList;
        set
        {
            if (Equals(reminderIntervalList, value)) return;
            reminderIntervalList = value;
            OnPropertyChanged();
        }
    }

    private Dictionary<int, string> displayPromptIntervalList;

    public Dictionary<int, string> DisplayPromptIntervalList
    {
        get => displayPromptIntervalList;
        set
        {
            if (Equals(displayPromptIntervalList, value)) return;
            displayPromptIntervalList = value;
            OnPropertyChanged();
        }
    }

    private Dictionary<int, string> syncCompactModelFrequencyList;

    public Dictionary<int, string> SyncCompactModelFrequencyList
    {
        get => syncCompactModelFrequencyList;
        set
        {
            if (Equals(syncCompactModelFrequencyList, value)) return;
            syncCompactModelFrequencyList = value;
            OnPropertyChanged();
        }
    }

    private ObservableCollection<SyncReminderSettings> syncReminders;

    public ObservableCollection<SyncReminderSettings> SyncReminders
    {
        get => syncReminders;
        set
        {
            if (Equals(syncReminders, value)) return;
            syncReminders = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Counts SyncManagementSetting's list rather than SyncReminders, and gives 0 when the setting
    /// or its list is null; code that changes the list must raise the notification itself, as add
    /// and delete do.
    /// </summary>
    public int SyncReminderRecordCount => SyncManagementSetting?.SyncReminderSettingsList?.Count() ?? 0;

    public SyncTrafficInteractionSettingsViewModel(SyncManagementSettings originalSyncManagementSetting, bool isConfigSettingLockForProjectAdmins = false)
    {
        IsConfigSettingLockForProjectAdmins = isConfigSettingLockForProjectAdmins;
        originalSyncSetting = originalSyncManagementSetting;
        // Edits are made on the result of DeepClone, leaving the passed-in setting as the
        // comparison baseline.
        var syncManagementSetting = originalSyncSetting.DeepClone();

        // The ObservableCollection takes the list's items into its own storage, so the two
        // collections share items but not membership, and later adds and removes must touch both.
        SyncReminders = new ObservableCollection<SyncReminderSettings>(syncManagementSetting.SyncReminderSettingsList);
        // Runs before the baseline's reminder list is replaced below, so the list taken for the
        // baseline already carries the flag values set here.
        SetFlagsForVisibility();
        SyncManagementSetting = syncManagementSetting;

        // Replaces the caller's reminder list with DeepClone of the edited list, so the baseline
        // and the edited setting start from the same reminder entries and flags.
        originalSyncSetting.SyncReminderSettingsList = SyncManagementSetting.SyncReminderSettingsList.DeepClone();

        OpenMessageCommand = new ActionRelayCommand(OpenMessage);
        AddNewReminderSetting = new ActionRelayCommand(AddNewSyncReminderSetting);
        OpenMessageCommandForReminders = new ActionRelayCommand(OpenMessageForReminder);
        DeleteReminderSetting = new ActionRelayParameterCommand(DeleteSelectedReminderSetting);
        // The action is empty; the command contributes only its CanExecuteAcceptChanges test to
        // whatever binds it.
        AcceptChangesCommand = new ActionRelayCommand(() => { }, CanExecuteAcceptChanges);

        GetModeTypeList();
        GetReminderIntervalList();
        GetDisplayPromptIntervalList();
        GetSyncCompactModelFrequencyList();
    }

    /// <summary>
    /// Appends a reminder whose OrderNo is one above the current highest and whose interval is the
    /// next smaller option after the last reminder's, then updates both collections, the count and
    /// the flags.
    /// </summary>
    private void AddNewSyncReminderSetting()
    {
        var newSyncReminder = new SyncReminderSettings();

        // Example: OrderNo values 1, 2 and 3 give the new entry OrderNo 4.
        var highestOrderNumber = SyncManagementSetting.SyncReminderSettingsList.Max(x => x.OrderNo);
        newSyncReminder.OrderNo = highestOrderNumber + 1;

        var lastReminder = SyncManagementSetting.SyncReminderSettingsList.OrderByDescending(x => x.OrderNo).FirstOrDefault();
        // Picks the largest interval key strictly below the last reminder's interval; a last
        // interval of 3_600_000 gives 1_800_000. FirstOrDefault yields 0 when none is smaller, and
        // no key is 0, so 0 means not found.
        var lastReminderInterval = ReminderIntervalList.Keys.OrderByDescending(x => x)
            .FirstOrDefault(y => y < lastReminder.Interval);
        // Fallback when the last reminder already has the smallest option: 300_000 has nothing
        // below it, so the equal key 300_000 is reused. An interval that matches no key and is
        // below them all leaves 0.
        if (lastReminderInterval == 0)
        {
            lastReminderInterval = ReminderIntervalList.Keys.OrderByDescending(x => x)
                .FirstOrDefault(y => y == lastReminder.Interval);
        }

        newSyncReminder.Interval = lastReminderInterval;

        // Both collections must receive the same instance, or the bound list and the stored list
        // drift apart.
        SyncReminders.Add(newSyncReminder);
        SyncManagementSetting.SyncReminderSettingsList.Add(newSyncReminder);

        // SyncReminderRecordCount is computed, so its change notification has to be raised by
        // hand.
        RefreshProperty(nameof(SyncReminderRecordCount));

        SetFlagsForVisibility();
    }

    /// <summary>
    /// Ignores parameters that are not a SyncReminderSettings; otherwise removes that instance from
    /// both collections and refreshes count and flags. Remaining OrderNo values are not renumbered.
    /// </summary>
    private void DeleteSelectedReminderSetting(object data)
    {
        if (data is SyncReminderSettings selectedReminderSetting)
        {

            SyncReminders.Remove(selectedReminderSetting);
            SyncManagementSetting.SyncReminderSettingsList.Remove(selectedReminderSetting);

            RefreshProperty(nameof(SyncReminderRecordCount));

            SetFlagsForVisibility();
        }
    }

    /// <summary>
    /// True only when the lock is off and SyncManagementSettings.AreEqual finds the edited setting
    /// differs from the baseline; what counts as equal is decided inside AreEqual.
    /// </summary>
    private bool CanExecuteAcceptChanges()
    {
        var areEqual = SyncManagementSettings.AreEqual(originalSyncSetting, SyncManagementSetting);

        return !IsConfigSettingLockForProjectAdmins && !areEqual;
    }

    /// <summary>
    /// Clears First, SecondLast and Last on every reminder, then marks by OrderNo: OrderNo 1, 2, 3
    /// give First on 1, SecondLast on 2 and Last on 3, while a single reminder is both First and
    /// Last with no SecondLast.
    /// </summary>
    private void SetFlagsForVisibility()
    {
        // A null or empty collection is skipped, since First() and Last() would throw on an empty
        // sequence.
        if (SyncReminders is not null && SyncReminders.Any())
        {
            foreach (var message in SyncReminders)
            {
                message.First = false;
                message.SecondLast = false;
                message.Last = false;
            }

            var orderByMessages = SyncReminders.OrderBy(x => x.OrderNo);
            orderByMessages.First().First = true;
            orderByMessages.Last().Last = true;
            var count = SyncReminders.Count;
            // With one reminder, count - 2 would be -1, so SecondLast is set only when there are
            // at least two.
            if (count > 1)
            {
                orderByMessages.ToList()[count - 2].SecondLast = true;
            }
        }
    }

    /// <summary>
    /// Shows the main message editor modally, seeded from the current setting; the dialog's owner
    /// comes from AssociatedWindow and may be null.
    /// </summary>
    private void OpenMessage()
    {
        var selectedCommandSetting = new PostableCommandSettings();
        PopulatePostableCommandSettingProperties(selectedCommandSetting);
        var commandMessageView = new PostableCommandMessageView(this.AssociatedWindow?.GetWindow());
        var commandMessageViewModel = PostableCommandMessageViewModel.Create(selectedCommandSetting);
        commandMessageView.DataContext = commandMessageViewModel;
        commandMessageViewModel.AssociatedWindow = commandMessageView;
        var result = commandMessageView.ShowDialog();

        // keep message body after closing dialog
        if (result == true)
        {
            if (!string.Equals(SyncManagementSetting.Message, commandMessageViewModel.MessageText))
            {
                SyncManagementSetting.Message = commandMessageViewModel.MessageText;
            }

            if (!string.Equals(SyncManagementSetting.MessageRtf, commandMessageViewModel.MessageTextRtf))
            {
                SyncManagementSetting.MessageRtf = commandMessageViewModel.MessageTextRtf;
            }
            // RTFReference is copied on every confirmation, unlike the two text fields, which are
            // assigned only when they differ.
            SyncManagementSetting.RTFReference = commandMessageViewModel.RTFReference;
        }
        else if (string.IsNullOrWhiteSpace(SyncManagementSetting.MessageRtf) && !string.IsNullOrWhiteSpace(commandMessageViewModel.DownloadedRTF))
        {
            // On cancel, a downloaded RTF is stored only when no RTF body exists yet, so a
            // cancelled dialog never overwrites an existing body.
            SyncManagementSetting.MessageRtf = commandMessageViewModel.DownloadedRTF;
        }
    }

    private void PopulatePostableCommandSettingProperties(PostableCommandSettings selectedCommandSetting)
    {
        selectedCommandSetting.ReqComment = SyncManagementSetting.ReqComment;
        selectedCommandSetting.SendEmail = SyncManagementSetting.SendEmail;
        selectedCommandSetting.Message = SyncManagementSetting.Message;
        selectedCommandSetting.MessageRtf = SyncManagementSetting.MessageRtf;
        selectedCommandSetting.Mode = SyncManagementSetting.ProtectionMode;
        selectedCommandSetting.ModeType = SyncManagementSetting.ProtectionModeEnum;
        selectedCommandSetting.RTFReference = SyncManagementSetting.RTFReference;
        // Only the main message sets this text; the reminder variant leaves
        // CommandInterventionMessage unset.
        selectedCommandSetting.CommandInterventionMessage = "The user <name> is currently synchronizing the file.";
    }

    /// <summary>
    /// Same flow as OpenMessage but reads and writes the Reminder message fields; ReqComment,
    /// SendEmail and the protection mode are shared with the main message.
    /// </summary>
    private void OpenMessageForReminder()
    {
        var selectedCommandSetting = new PostableCommandSettings();
        PopulatePostableCommandSettingPropertiesForSyncReminders(selectedCommandSetting);
        var commandMessageView = new PostableCommandMessageView(this.AssociatedWindow?.GetWindow());
        var commandMessageViewModel = PostableCommandMessageViewModel.Create(selectedCommandSetting);
        commandMessageView.DataContext = commandMessageViewModel;
        commandMessageViewModel.AssociatedWindow = commandMessageView;
        var result = commandMessageView.ShowDialog();

        // keep message body after closing dialog
        if (result == true)
        {
            if (!string.Equals(SyncManagementSetting.ReminderMessage, commandMessageViewModel.MessageText))
            {
                SyncManagementSetting.ReminderMessage = commandMessageViewModel.MessageText;
            }

            if (!string.Equals(SyncManagementSetting.ReminderMessageRtf, commandMessageViewModel.MessageTextRtf))
            {
                SyncManagementSetting.ReminderMessageRtf = commandMessageViewModel.MessageTextRtf;
            }
            SyncManagementSetting.ReminderRTFReference = commandMessageViewModel.RTFReference;
        }
        else if (string.IsNullOrWhiteSpace(SyncManagementSetting.ReminderMessageRtf) && !string.IsNullOrWhiteSpace(commandMessageViewModel.DownloadedRTF))
        {
            // Same cancel rule as OpenMessage: a downloaded RTF fills ReminderMessageRtf only
            // while it is blank.
            SyncManagementSetting.ReminderMessageRtf = commandMessageViewModel.DownloadedRTF;
        }
    }

    private void PopulatePostableCommandSettingPropertiesForSyncReminders(PostableCommandSettings selectedCommandSetting)
    {
        selectedCommandSetting.Mode = SyncManagementSetting.ProtectionMode;
        selectedCommandSetting.Message = SyncManagementSetting.ReminderMessage;
        selectedCommandSetting.MessageRtf = SyncManagementSetting.ReminderMessageRtf;
        selectedCommandSetting.RTFReference = SyncManagementSetting.ReminderRTFReference;
        selectedCommandSetting.ReqComment = SyncManagementSetting.ReqComment;
        selectedCommandSetting.SendEmail = SyncManagementSetting.SendEmail;
        selectedCommandSetting.ModeType = SyncManagementSetting.ProtectionModeEnum;
    }

    /// <summary>
    /// Keys are ProtectionMode values cast to int; labels come from the resource strings.
    /// </summary>
    private void GetModeTypeList()
    {
        var list = new Dictionary<int, string>();
        list.Add((int)ProtectionMode.Monitor, Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor);
        list.Add((int)ProtectionMode.Guide, Resources.UserInteractionSettings_RevitCommand_ModeType_Guide);
        list.Add((int)ProtectionMode.Prevent, Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent);
        this.ModeTypeList = list;
    }

    /// <summary>
    /// Keys are milliseconds matching the labels, such as 3_600_000 for one hour;
    /// AddNewSyncReminderSetting sorts these keys itself instead of relying on insertion order.
    /// </summary>
    private void GetReminderIntervalList()
    {
        var list = new Dictionary<int, string>();
        list.Add(7_200_000, "2 hours");
        list.Add(3_600_000, "1 hour");
        list.Add(1_800_000, "30 minutes");
        list.Add(900_000, "15 minutes");
        list.Add(300_000, "5 minutes");
        this.ReminderIntervalList = list;
    }

    private void GetDisplayPromptIntervalList()
    {
        var list = new Dictionary<int, string>();
        list.Add(300_000, "5 minutes");
        list.Add(120_000, "2 minutes");
        list.Add(60_000, "1 minutes");
        list.Add(30_000, "30 seconds");
        this.DisplayPromptIntervalList = list;
    }

    /// <summary>
    /// Keys are the plain numbers 50, 30, 10 and 5; each label is the text of
    /// SyncManagementSettings.GetCompactCount for the matching SyncCompactModelFrequency member.
    /// </summary>
    private void GetSyncCompactModelFrequencyList()
    {
        var list = new Dictionary<int, string>();
        list.Add(50, SyncManagementSettings.GetCompactCount(SyncCompactModelFrequency.Fifty).ToString());
        list.Add(30, SyncManagementSettings.GetCompactCount(SyncCompactModelFrequency.Thirty).ToString());
        list.Add(10, SyncManagementSettings.GetCompactCount(SyncCompactModelFrequency.Ten).ToString());
        list.Add(5, SyncManagementSettings.GetCompactCount(SyncCompactModelFrequency.Five).ToString());
        this.SyncCompactModelFrequencyList = list;
    }
}
