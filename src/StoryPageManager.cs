/*
 * Story page manager: when the loading screen is removed it shows the comic and enters the
 * story-comic module; the Init and ad-unlock hooks do nothing.
 */
using Mg;
using UnityEngine;

public class StoryPageManager : GamePageManager
{
	[Space]
	public StoryViewController viewController;

	protected override void Init()
	{
	}

	protected override void OnLoadingRemoved()
	{
		viewController.ShowComic();
		ModuleManager.Instance.EnterModule("dailycare1.0_core_story_comic", false);
	}

    protected override void OnUnlockAds()
    {
    }
}
