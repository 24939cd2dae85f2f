using System.Collections.Generic;
using System.IO;

namespace Soap.Utils;

internal static class PathHelper
{
	public const string TempText = "Temp";
	public const string TempLowercaseText = "temp";
	public const string GuardianText = "Guardian";
	public const string ImagesText = "Images";
	public const string FilesText = "Files";

	/// <summary> Guardian folder inside the user's Temp folder </summary>
	public static string GuardianTempFolderPath { get; set; }
	/// <summary> Nothing but Guardian Temp folder path + "Images" </summary>
	public static string GuardianTempImagesFolderPath { get; set; }
	/// <summary> Nothing but Guardian Temp folder path + "Files" </summary>
	public static string GuardianTempFilesFolderPath { get; set; }
	public static string CurrentCompanyLogoPath { get; set; }

	/// <summary>
	/// Every path derives from the Guardian temp folder, so they are null-based if that lookup
	/// failed.
	/// </summary>
	static PathHelper()
	{
		GuardianTempFolderPath = GetGuardianTempPath();
		GuardianTempImagesFolderPath = Path.Combine(GuardianTempFolderPath, ImagesText);
		GuardianTempFilesFolderPath = Path.Combine(GuardianTempFolderPath, FilesText);
		CurrentCompanyLogoPath = Path.Combine(GuardianTempFilesFolderPath, "SquareCompanyLogo.png");
	}

	/// <summary>
	/// Keeps the temp path only up to and including its first "temp" segment, then appends
	/// "Guardian". Example: C:\Users\me\AppData\Local\Temp\ gives
	/// C:\Users\me\AppData\Local\Temp\Guardian. Returns null if anything throws.
	/// </summary>
	public static string GetGuardianTempPath()
	{
		string roamingFolderPath = null;
		try
		{
			// Desired output: C:/Users/<username>/Temp/Guardian/
			var splitPath = Path.GetTempPath().Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

			if (splitPath != null && splitPath.Length > 0)
			{
				var combinedList = new List<string>();
				for (int i = 0; i < splitPath.Length; i++)
				{
					// A drive segment such as "C:" gets a trailing backslash so the combined path
					// is rooted.
					if (i == 0 && splitPath[i].Contains(":"))
					{
						combinedList.Add(splitPath[i] + "\\"); // Add backslash after Drive because Path.Combine(@"C:", "temp"); gives erroneous result.
					}
					else
					{
						combinedList.Add(splitPath[i]);
					}
					// The match is case-insensitive, so "Temp" and "TEMP" both end the walk.
					if (string.Equals(splitPath[i].ToLower(), TempLowercaseText))
					{
						break;
					}
				}
				combinedList.Add(GuardianText);
				roamingFolderPath = Path.Combine(combinedList.ToArray());
			}
		}
		catch (System.Exception)
		{
		}
		return roamingFolderPath;
	}
}
