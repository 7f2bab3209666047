using UnityEngine;
using System.Text.RegularExpressions;

public static class EnableIfAndroid {

	/// <summary>
	/// Answers inEditor in the editor and otherPlatforms off Android; on Android, whether the API
	/// level lies between minApiLevel and maxApiLevel, both included.
	/// </summary>
	public static bool CheckAndroid (int minApiLevel, int maxApiLevel, bool inEditor, bool otherPlatforms) {
		if (Application.isEditor) {
			return inEditor;
		}
		if (Application.platform != RuntimePlatform.Android) {
			return otherPlatforms;
		}
		// On a device this reads like "Android OS 7.1.1 / API-25 (NMF26X/3947734)".
		int apiLevel = int.Parse (Regex.Match (SystemInfo.operatingSystem, @"API-(\d+)").Groups[1].Value);
		return apiLevel >= minApiLevel && apiLevel <= maxApiLevel;
	}
}
