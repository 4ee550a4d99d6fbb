using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine with the loading prefabs registered, and fails if a script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Host.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "dailycare-test-prefs.txt");
        Host.Reset();
        GameManager.Instance.ResetAll();
        BasePageManager.sharedData.Clear();
        Loading.current = null;
        Loading.prevSceneName = null;
        Scenes.RegisterLoading();
    }

    /// <summary>Loads a scene as the game would and runs its first frames.</summary>
    protected static void Load(string scene, Action builder)
    {
        Host.RegisterScene(scene, builder);
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene);
        Host.Step();
        Host.Step();
    }

    public virtual void Dispose()
    {
        Assert.Empty(Host.Errors);
    }
}
