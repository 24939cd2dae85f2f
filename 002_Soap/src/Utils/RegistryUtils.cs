/*
 * Walks a registry key and its subkeys depth-first for a value whose name and case-insensitive
 * string content match, returning a sibling value; used to read an installed product's version.
 */
using System;
using Microsoft.Win32;

namespace Soap.Utils;

public static class RegistryUtils
{
	public static object SearchKeyByValue(RegistryKey currentKey, string matchValueName, string matchString, string resultValueName)
	{
		// Search the current key's value:
		if (currentKey == null) { return null; }
		try
		{
			foreach (string sValueName in currentKey.GetValueNames())
			{
				if (sValueName.Equals(matchValueName))
				{
					string stringValue = currentKey.GetValue(sValueName) as string;
					// A match needs the result value present too; otherwise the subkeys are still
					// searched.
					if (stringValue != null && stringValue.Equals(matchString, StringComparison.OrdinalIgnoreCase)
						&& currentKey.GetValue(resultValueName) != null)
					{
						return currentKey.GetValue(resultValueName);
					}
				}
			}
			// Search the subkey's value.
			foreach (string kn in currentKey.GetSubKeyNames())
			{
				// Subkeys are disposed after searching; the first non-null hit returns at once.
				using (RegistryKey skey = currentKey.OpenSubKey(kn))
				{
					if (skey != null)
					{
						object returnValue = SearchKeyByValue(skey, matchValueName, matchString, resultValueName);

						if (returnValue != null)
						{
							return returnValue;
						}
					}
				}
			}
		}
		catch (Exception)
		{
		}

		// Also reached when a registry error is swallowed by the empty catch.
		return null;
	}
	public static string GetAutodeskDesktopConnectorVersion()
	{
		string strVer = null;
		string productRegPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";

		string ver = SearchKeyByValue(Registry.LocalMachine.OpenSubKey(productRegPath), "DisplayName", "Autodesk Desktop Connector", "DisplayVersion") as string;

		if (ver != null)
		{
			strVer = ver;
		}

		return strVer;
	}
}
