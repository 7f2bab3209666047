using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {

	[Fact]
	public void CheckAndroidTakesApiLevelsWithinBothBounds () {
		Application.platform = RuntimePlatform.Android;
		foreach (var (apiLevel, inside) in new[] { (15, false), (16, true), (25, true), (26, false) }) {
			SystemInfo.operatingSystem = "Android OS 7.1.1 / API-" + apiLevel + " (NMF26X/3947734)";
			Assert.Equal (inside, EnableIfAndroid.CheckAndroid (16, 25, false, false));
		}
		Application.platform = RuntimePlatform.LinuxPlayer;
		Assert.True (EnableIfAndroid.CheckAndroid (16, 25, false, true));
		Application.isEditor = true;
		Assert.True (EnableIfAndroid.CheckAndroid (16, 25, true, false));
		Application.isEditor = false;
	}
}
