namespace Soap.Revit.Commands
{
    using System;
    using System.IO;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.SyncTrafficManager.Managers;
    using Soap.Utils;

    /// <summary>
    /// Developer tool: writes the sync traffic log of this session to a temporary text file and
    /// opens it.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SyncTrafficDevLogsCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var logFilePath = Path.Combine(Path.GetTempPath(), "GuardianSyncTrafficLog.txt");
                File.WriteAllText(logFilePath, ClientSyncManager.Instance.GetLogs());
                ProcessUtils.Start(logFilePath);
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex);
            }

            return Result.Succeeded;
        }
    }
}
