#region Namespaces
using System.Diagnostics;
#endregion

namespace Soap.Utils
{
	/// <summary>
	/// Helper to launch a program or open a web page through the shell.
	/// </summary>
	class ProcessUtils
	{
		/// <summary>
		/// To open a web page or to launch a shell command within a shell window.
		/// </summary>
		public static Process Start(string url)
		{
			try
			{
				// Shell execution lets a URL open in the default browser; any failure returns null
				// instead of throwing.
				return Process.Start(new ProcessStartInfo(url)
				{
					UseShellExecute = true,
					Verb = "open"
				});
			}
			catch
			{
			}

			return null;
		}
	}
}
