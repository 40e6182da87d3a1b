/*
 * Reads the bundle identifier and version from the app's Info.plist. It then hands them, with the
 * receipt path and the reference values from AppInfo, to the native validateOrExit function in the
 * ReceiptValidation library.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public static class ReceiptValidation
{
	[DllImport("ReceiptValidation")]
	private static extern void validateOrExit(string path, string bundleVersion, string bundleIdentifer, string refBundleVersion, string refBundleIdentifer);

	public static void Perform(AppInfo reference)
	{
		var url = Path.GetFullPath(Application.dataPath + "/_MASReceipt/receipt");
		var lines = File.ReadAllLines(Application.dataPath + "/Info.plist");
		var found1 = false;
		var found2 = false;
		var bundle_id = string.Empty;
		var bundle_v = string.Empty;
		var i = 0;

		// Each key is matched by name, and its value is taken from the following line with
		// XMLParser.GetContent. Stopping at Length - 1 keeps that i+1 read in range. The scan ends
		// once both keys are found, and a key that is never found is passed as an empty string.
		while (i < (lines.Length - 1))
		{
			if (lines[i].Contains("CFBundleVersion"))
			{
				bundle_v = XMLParser.GetContent(lines[i+1]);
				found2 = true;
				i++;
			}
			else if (lines[i].Contains("CFBundleIdentifier"))
			{
				bundle_id = XMLParser.GetContent(lines[i+1]);
				found1 = true;
				i++;
			}
			else 
			{
				i++;
				if (found2 && found1) break;
			}
		}

		Debug.LogWarning(string.Format("ReceiptValidation.Perform() for CFBundleIdentifier={0}, CFBundleVersion={1} (found in {2})", bundle_id, bundle_v, url));
		validateOrExit(url, bundle_v, bundle_id, reference.BundleVersion, reference.BundleID);
	}
}
