/*
 * Lazily created singleton that keeps unlock state in PlayerPrefs. It stores the highest reached
 * map level under "UnlockMapLevel", a full-version flag and an all-content flag keyed by purchase
 * ids that LaunchManager sets per store, and timed unlocks keyed by scene or icon id. Full version
 * wins over every other check, and all-content also unlocks side icons. Timed unlocks save the
 * current time in minutes, and an id counts as unlocked for 1440 minutes after that save.
 */
using System;
using UnityEngine;

/// <summary>
/// 判断各个module是否解锁
/// </summary>
public class UnlockManager
{
    private static UnlockManager m_instance;

    /// <summary>
    /// 1-PhotoBoothDesign
    /// </summary>
    public const string Level1 = "PhotoBoothDesign";
    /// <summary>
    /// 2-PropDesign
    /// </summary>
    public const string Level2 = "PropDesign";
    /// <summary>
    /// 3-EyeShadowDesign
    /// </summary>
    public const string Level3 = "EyeShadowDesign";
    /// <summary>
    /// 4-Makeup
    /// </summary>
    public const string Level4 = "Makeup";
    /// <summary>
    /// 5-Dressup
    /// </summary>
    public const string Level5 = "Dressup";
    /// <summary>
    /// 6-PhotoPage
    /// </summary>
    public const string Level6 = "PhotoPage";

    /// <summary>
    /// 当前进度
    /// </summary>
    public static int currentLv = 1;

    public static UnlockManager instance
    {
        get {
            if (m_instance == null) {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// 购买全版本的id
    /// </summary>
    public static string full_version = "all";
    /// <summary>
    /// 购买所有内容的id
    /// </summary>
    public static string all_content = "content";

    /// <summary>
    /// 获取解锁当前进度
    /// </summary>
    public int GetUnlockMapLevel()
    {
        // Defaults to 1, so with nothing saved only the first map entry is unlocked.
        return PlayerPrefs.GetInt("UnlockMapLevel", 1);
    }

    /// <summary>
    /// 设置进度
    /// </summary>
    /// <param name="value"></param>
    public void SetMapLevel(int value)
    {
        // The level only ever rises. For example, saved 4 and value 3 leaves 4, while value 5
        // stores 5.
        if (GetUnlockMapLevel() < value) {
            PlayerPrefs.SetInt("UnlockMapLevel", value);
            PlayerPrefs.Save();
        }
    }

    public void ResetMapLevel()
    {
        PlayerPrefs.SetInt("MapInited", 0);
        PlayerPrefs.SetInt("UnlockMapLevel", 1);
        PlayerPrefs.Save();
        // Also resets the MapInited flag in PlayerPrefs and the static currentLv, not only the
        // stored level.
        currentLv = 1;
    }

    /// <summary>
    /// 获取全版本解锁状态
    /// </summary>
    /// <returns></returns>
    public bool GetUnlockFullVersion()
    {
        // The flag is keyed by the purchase id itself, so it depends on which id LaunchManager
        // assigned to full_version.
        if (PlayerPrefs.GetInt(full_version, 0) == 1) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 设置全版本解锁状态
    /// </summary>
    public void SaveUnlockFullVersion()
    {
        PlayerPrefs.SetInt(full_version, 1);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 获取当前场景解锁状态
    /// </summary>
    public bool GetMapSceneUnlockStatus(string id)
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1) {
            return true;
        }
        // Ticks are 100 ns units: multiplying by 1e-7 gives seconds and dividing by 60 gives whole
        // minutes.
        int currentTime = (int)(System.DateTime.Now.Ticks * 0.0000001f / 60);
        // A missing key defaults to 2880 minutes ago, outside the 1440 window, so an id that was
        // never saved reads as locked.
        int lastPlayTime = PlayerPrefs.GetInt(id, currentTime - 2880);
        // For example, saved at minute 1000 and checked at 2000 gives 1000, which is under 1440,
        // so it is unlocked; checked at 2500 gives 1500, so it is locked.
        if (currentTime - lastPlayTime < 1440) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 保存当前场景解锁
    /// </summary>
    public void SaveMapSceneUnlocked(string id)
    {
        int currentTime = (int)(System.DateTime.Now.Ticks * 0.0000001f / 60);
        // Overwrites any earlier time, which restarts the 1440-minute window from now.
        PlayerPrefs.SetInt(id, currentTime);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 获取所有内容的解锁状态
    /// </summary>
    public bool GetUnlockAllContent()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1) {
            return true;
        }
        // The all_content flag alone is enough, even without the full version.
        if (PlayerPrefs.GetInt(all_content, 0) == 1) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 保存所有内容解锁状态
    /// </summary>
    public void SaveUnlockAllContent()
    {
        PlayerPrefs.SetInt(all_content, 1);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 获取侧边栏道具解锁状态
    /// </summary>
    /// <returns></returns>
    public bool GetSideIconUnlockStatus(ToolIconButton icon)
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1) {
            return true;
        }
        if (PlayerPrefs.GetInt(all_content, 0) == 1) {
            return true;
        }
        // Only Video-locked icons with a non-empty id can use the timed unlock; other lock types
        // need one of the purchase flags.
        if (icon.lockType == ToolIconButton.LockType.Video && !string.IsNullOrEmpty(icon.id)) {
            int currentTime = (int)(System.DateTime.Now.Ticks * 0.0000001f / 60);
            int lastPlayTime = PlayerPrefs.GetInt(icon.id, currentTime - 2880);
            if (currentTime - lastPlayTime < 1440) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 保存侧边道具解锁
    /// </summary>
    public void SaveSideIconUnlock(ToolIconButton icon)
    {
        // Icons with a null or empty id are never saved, the same ids the status check refuses to
        // time-unlock.
        if (!string.IsNullOrEmpty(icon.id)) {
            int currentTime = (int)(System.DateTime.Now.Ticks * 0.0000001f / 60);
            PlayerPrefs.SetInt(icon.id, currentTime);
            PlayerPrefs.Save();
        }
    }

}
