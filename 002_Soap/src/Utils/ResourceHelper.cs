/*
 * Loads WPF pack-URI resources in a chain: the URI is resolved to a stream through
 * Application.GetResourceStream, that stream is copied into a new MemoryStream, and the copy
 * becomes a byte array; a missing or empty resource yields null at each step.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace  Soap.Utils;

public class ResourceHelper
{
	public static async Task<byte[]> GetBytesFromPackUriAsync(string packUri)
	{
		byte[] result = null;

		// The resource URI uses the following format: "pack://application:,,,/AssemblyName;component/Resources/logo.gif"
		using (var memStream = await GetMemoryStreamFromPackUriAsync(packUri).ConfigureAwait(false))
		{
			if (memStream != null)
			{
				result = memStream.ToArray();
			}
		}

		return result;
	}
	public static Stream GetStreamFromPackUri(string packUri)
	{
		Stream result = null;
		// Blank or unparsable URIs return null without touching the application resources.
		if (!string.IsNullOrWhiteSpace(packUri)
			// The resource URI uses the following format: "pack://application:,,,/AssemblyName;component/Resources/logo.gif"
			&& Uri.TryCreate(packUri, UriKind.RelativeOrAbsolute, out Uri uri))
		{
			var sri = Application.GetResourceStream(uri);
			if (sri != null && sri.Stream != null)
			{
				result = sri.Stream;
			}
		}
		return result;
	}
	public static async Task<MemoryStream> GetMemoryStreamFromPackUriAsync(string packUri)
	{
		MemoryStream result = null;

		// The resource URI uses the following format: "pack://application:,,,/AssemblyName;component/Resources/logo.gif"
		using (var imageStream = GetStreamFromPackUri(packUri))
		{
			// Empty resources give null rather than an empty stream; the returned stream is left
			// positioned at its end.
			if (imageStream is { Length: > 0 })
			{
				result = new MemoryStream();

				await imageStream.CopyToAsync(result);
			}
		}

		return result;
	}
}
