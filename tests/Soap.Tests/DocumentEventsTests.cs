using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Soap.Mapping;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.SyncTrafficManager;
using Soap.SyncTrafficManager.Managers;
using Xunit;

namespace Soap.Tests
{
    // What the Revit document events lean on: the command monitor's log, the open rule of approved
    // locations, and the sync approval wait.
    public class DocumentEventsTests : LoopbackTests
    {
        [Fact]
        public void AWatchedCommandsLogCarriesTheCommentGivenBeforeTheWatch()
        {
            var backEnd = Connect();
            var monitor = new CommandMonitor();

            // The dialog fills the event, then the caller starts the watch.
            monitor.UpdateIntermediateUserEventInfo("moving the grid on purpose", InterventionModeType.Guide.ToString(), true, "", "", "");
            monitor.WatchFor(null, new PostableCommandSettings { CommandName = "Command: Move", CommandCode = "ID_EDIT_MOVE" });
            monitor.LogCompletedCommand();

            Assert.True(SpinWait.SpinUntil(() => backEnd.Requests.Count > 0, 5000));
            var logged = JObject.Parse(backEnd.BodyOf("LogUserEvent3"));
            Assert.Equal("moving the grid on purpose", (string)logged["UserComment"]);
            Assert.Equal("Command: Move", (string)logged["CommandName"]);
        }

        [Fact]
        public void AWatchKeepsNoDataCapturedForAnotherCommand()
        {
            var move = new PostableCommandSettings { CommandName = "Command: Move", CommandCode = "ID_EDIT_MOVE" };
            var monitor = new CommandMonitor();

            // A command that did not qualify leaves its capture behind; the next watch is of another command.
            monitor.CaptureBeforeData(null, new PostableCommandSettings { CommandName = "Command: Copy", CommandCode = "ID_EDIT_COPY" }, filePath: @"C:\copy.rvt", overrideSource: "copy rule");
            monitor.WatchFor(null, move);
            Assert.Null(monitor.UserEventData.OverrideSource);
            Assert.Null(monitor.UserEventData.FilePath);

            monitor.ResetWatch();
            monitor.CaptureBeforeData(null, move, overrideSource: "move rule");
            monitor.WatchFor(null, move);
            Assert.Equal("move rule", monitor.UserEventData.OverrideSource);
        }

        [Fact]
        public void ADialogFillsItsOwnCommandsDataAndNotAnotherCommandsCapture()
        {
            var backEnd = Connect();
            var copy = new PostableCommandSettings { CommandName = "Command: Copy", CommandCode = "ID_EDIT_COPY" };
            var move = new PostableCommandSettings { CommandName = "Command: Move", CommandCode = "ID_EDIT_MOVE", Mode = (int)InterventionModeType.Guide };
            var monitor = new CommandMonitor();

            // Copy did not qualify and left its capture; Move's dialog fills its comment, then Move is watched.
            monitor.CaptureBeforeData(null, copy, filePath: @"C:\copy.rvt", overrideSource: "copy rule");
            monitor.UpdateIntermediateUserEventInfo("moving the grid on purpose", InterventionModeType.Guide.ToString(), true, "", "", "", commandSettings: move);
            monitor.WatchFor(null, move);
            Assert.Equal("moving the grid on purpose", monitor.UserEventData.UserComment);
            Assert.Null(monitor.UserEventData.OverrideSource);
            Assert.Null(monitor.UserEventData.FilePath);

            // Move cancelled after a Copy capture is logged without Copy's override source.
            monitor.ResetWatch();
            monitor.CaptureBeforeData(null, copy, overrideSource: "copy rule");
            monitor.LogCancelledCommand(move);
            Assert.True(SpinWait.SpinUntil(() => backEnd.Requests.Count > 0, 5000));
            var logged = JObject.Parse(backEnd.BodyOf("LogUserEvent3"));
            Assert.Equal("Command: Move", (string)logged["CommandName"]);
            Assert.Null((string)logged["OverrideSource"]);
        }

        [Fact]
        public void ADialogFillsItsOwnCommandsDataWhileAProtectionIsWatched()
        {
            var backEnd = Connect();
            var open = new PostableCommandSettings { CommandName = "Command: Open", CommandCode = "ID_REVIT_FILE_OPEN" };
            var explode = new PostableCommandSettings { CommandName = "Command: Explode CAD", CommandCode = "guardian_ImportFullExplode" };
            var monitor = new CommandMonitor();

            // A registered file's open protection stays watched; Explode's dialog fills its comment, then Explode is watched.
            monitor.WatchFor(null, open);
            monitor.UpdateIntermediateUserEventInfo("exploding the import on purpose", InterventionModeType.Guide.ToString(), true, "", "", "", commandSettings: explode);
            monitor.WatchFor(null, explode);
            Assert.Equal("exploding the import on purpose", monitor.UserEventData.UserComment);

            // Explode cancelled in its dialog is logged with its comment.
            monitor.ResetWatch();
            monitor.WatchFor(null, open);
            monitor.UpdateIntermediateUserEventInfo("not now", InterventionModeType.Guide.ToString(), true, "", "", "", commandSettings: explode);
            monitor.LogCancelledCommand(explode);
            Assert.True(SpinWait.SpinUntil(() => backEnd.Requests.Count > 0, 5000));
            var logged = JObject.Parse(backEnd.BodyOf("LogUserEvent3"));
            Assert.Equal("Command: Explode CAD", (string)logged["CommandName"]);
            Assert.Equal("not now", (string)logged["UserComment"]);
        }

        [Fact]
        public void TheLocationRulePassesAnApprovedPathAndStopsAnother()
        {
            var protection = new FileTypeProtectionSetting { ProtectionMode = (int)InterventionModeType.Prevent };
            var approved = new PathBasedCondition { CompOpt = (int)ConditionType.BeginsWith, Val = @"\\server\projects\" };
            var workspace = new WorkspaceInfo
            {
                WorkspaceSettings = new WorkspaceSettings { CustomInteractionSettings = new CustomInteractionSettings { FileOpeningProtectionSetup = new FileOpenProtectionSetup {
                    WorksharedProtectionSetup = new FileTypeProtectionSetup { ProtectionSetting = protection, Rules = new FileTypeRules { RuleList = new List<FileTypeRule> {
                        new FileTypeRule { RuleName = "Server", Conditions = new List<PathBasedCondition> { approved } } } } } } } }
            };

            Assert.Null(workspace.EvaluateRulesForFileOpening(false, false, true, @"\\server\projects\tower.rvt"));
            Assert.Same(protection, workspace.EvaluateRulesForFileOpening(false, false, true, @"C:\Users\me\Desktop\tower.rvt"));
        }

        [Fact]
        public void TheApprovalWaitReturnsAtOnceAndLeavesTheSyncToTheApproval()
        {
            var backEnd = Connect();
            backEnd.Answers["RegisterIntent"] = body => JObject.Parse(body)["SyncIntent"].ToString();
            var ot = ClientSyncManager.Instance.CreateDefaultOperationTracker();
            ClientSyncManager.Instance.EnsureProjectSyncManagers(new List<ProjectInfo> { new ProjectInfo { ProjectCookieGuid = "project-wait" } });
            var psm = ClientSyncManager.Instance.GetProjectSyncManager("project-wait");
            typeof(ProjectSyncManager).GetProperty("ProjectSyncState").SetValue(psm, new ProjectSyncState(psm, new ProjectSession { ProjectGuid = "project-wait", ProjectSessionGuid = "session-wait" }, ot));

            var wait = Task.Run(() => ClientSyncManager.Instance.ShowApprovalWaitIndicator("project-wait", true, out _, out _, out _, ot));

            Assert.True(wait.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(SyncInterventionMode.QueueUpdate, wait.Result);
            Assert.False(ClientSyncManager.Instance.GetSyncWithRevit());
            Assert.True(psm.GetIsFromSyncNowCommand());
            ClientSyncManager.Instance.HideApprovalWaitIndicator(ot, "project-wait");
            ClientSyncManager.Instance.PrugeNotInterestedProjectSyncManagers(new List<string>(), false);
        }
    }
}
