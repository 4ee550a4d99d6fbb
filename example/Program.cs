using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The start: launches the game on the stand-ins, waits for the home page, taps play and ends when
/// the story page is asked for.
/// </summary>
public static class Program
{
    public static int Main()
    {
        bool storyRequested = false;
        int modules = 0;
        HomePageManager home = null;
        Scenes.RegisterLoading();
        Host.RegisterScene("Launch", () => Scenes.BuildLaunch());
        Host.RegisterScene("HomePage", () => home = Scenes.BuildHome());
        Host.RegisterScene("StoryPage", () => storyRequested = true);
        Host.SceneLoaded += (name) => Console.WriteLine(Time.time.ToString("0.00") + " s: scene loaded: " + name);
        Host.FrameTick += () =>
        {
            // modules lives across frames, so each tick prints only the modules entered since the
            // last tick, and each of them once.
            for (; modules < ModuleManager.Instance.entered.Count; modules++)
            {
                Console.WriteLine(Time.time.ToString("0.00") + " s: module entered: " + ModuleManager.Instance.entered[modules]);
            }
        };

        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Launch");
        Host.Step();
        Host.Step();
        Console.WriteLine("store ids: " + UnlockManager.full_version + ", " + UnlockManager.all_content);

        // HomePageUIController.Start hides the play button; the intro shows it again.
        Host.RunUntil(() => home != null && !home.uiController.btnPlay.gameObject.activeSelf, 20);
        // The scale check waits for the intro tween to finish growing the button, with slack for
        // float error, so the tap lands on a fully shown button.
        if (!Host.RunUntil(() => home.uiController.btnPlay.gameObject.activeSelf && home.uiController.btnPlay.localScale.x > 0.99f, 20))
        {
            Console.WriteLine("the home page did not show its play button");
            return 1;
        }
        Console.WriteLine(Time.time.ToString("0.00") + " s: play button shown");
        EventSystem.Click(home.uiController.btnPlay.gameObject);
        Console.WriteLine("play tapped");
        if (!Host.RunUntil(() => storyRequested, 10))
        {
            Console.WriteLine("the story page was not requested");
            return 1;
        }
        Console.WriteLine("story page requested; errors: " + Host.Errors.Count);
        // Reaching the story page is not enough: any error logged along the way makes the exit
        // code 1.
        return Host.Errors.Count == 0 ? 0 : 1;
    }
}
