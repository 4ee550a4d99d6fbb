/*
 * Runs the launch scene and checks what it sets up: the store product ids, the volume restored
 * from prefs, the first module entry, and a timed move to the home page through the Loading2
 * screen.
 */
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void LaunchRestoresVolumeAndLoadsHomeThroughLoading2AfterFiveSeconds()
    {
        PlayerPrefs.SetInt("audio", 0);
        bool home = false;
        Host.RegisterScene("HomePage", () => home = true);
        Load("Launch", () => Scenes.BuildLaunch());

        // At exactly 5 s nothing is loading yet; the home scene is built within the next 0.5 s.
        Host.Run(5f);
        Assert.Equal("ios.full_version", UnlockManager.full_version);
        Assert.Equal("ios.all_content", UnlockManager.all_content);
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(("dailycare1.0_studio", false), ModuleManager.Instance.entered[0]);
        Assert.Null(Loading.current);
        Assert.False(home);

        Assert.True(Host.RunUntil(() => home, 0.5f));
        Assert.Equal("Loading2(Clone)", Loading.current.name);
        Assert.Equal("Launch", Loading.prevSceneName);
    }

    [Theory]
    [InlineData(32, "gp.full_version", "gp.all_content")]
    [InlineData(1, "amazon.full_version", "amazon.all_content")]
    public void AndroidPlatformCodePicksTheStore(int platformCode, string fullVersion, string allContent)
    {
        // On Android, platform code 32 gives the gp ids and 1 the amazon ids.
        Host.Platform = RuntimePlatform.Android;
        AndroidHelper.platformCode = platformCode;
        Load("Launch", () => Scenes.BuildLaunch());
        Assert.Equal(fullVersion, UnlockManager.full_version);
        Assert.Equal(allContent, UnlockManager.all_content);
    }
}
