using System.Windows.Controls;
using Soap.CustomControls.Alert;
using Soap.Utils;

namespace Soap.ProjectCentral.BroadcastMessage
{
}
