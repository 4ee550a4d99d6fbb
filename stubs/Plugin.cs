// Stand-in for the maker's native plug-in (ads, store, network check): nothing is rebuilt, calls are only recorded.
// The store always answers "not paid" and there is no video or network. Only a test may make a purchase,
// restore or rewarded video succeed, through the Simulate* methods below (for tests only).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mg
{
    // Keeps the namespace alive so `using Mg;` compiles.
    internal class PluginNamespace { }
}

public class PluginManager
{
    static PluginManager s_instance;

    public static PluginManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new PluginManager();
            }
            return s_instance;
        }
    }

    // No network here; a test may set it.
    public static bool netAvailable;

    static PluginManager()
    {
        Host.OnReset += () =>
        {
            if (s_instance != null)
            {
                Host.FrameTick -= s_instance.Tick;
            }
            s_instance = null;
            netAvailable = false;
        };
    }

    PluginManager()
    {
        Host.FrameTick += Tick;
    }

    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;

    public readonly InternalSdk internalSDk = new InternalSdk();
    // Ids passed to PurchaseById, and the number of RestoreAllPurchases calls.
    public readonly List<string> purchaseRequests = new List<string>();
    public int restoreRequests;

    Action<bool> m_videoCallback;
    // Answers due in a later frame, with the frame they were queued in.
    readonly List<(int frame, Action action)> m_pending = new List<(int frame, Action action)>();

    // Kept across launches.
    public bool IsAdRemovedByIAP
    {
        get { return PlayerPrefs.GetInt("plugin_ad_removed", 0) == 1; }
        set
        {
            PlayerPrefs.SetInt("plugin_ad_removed", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public void AddNetworkCheckCallBack(Action<bool> callback)
    {
        Later(() => callback(netAvailable));
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void PurchaseById(string id)
    {
        purchaseRequests.Add(id);
        OnStartIapEvent?.Invoke();
        Later(() => OnEndIapEvent?.Invoke());
    }

    // Finds nothing: the query succeeds with an empty list.
    public void RestoreAllPurchases()
    {
        restoreRequests++;
        OnStartIapEvent?.Invoke();
        Later(() =>
        {
            OnRestoreQuerySuccessEvent?.Invoke(new string[0]);
            OnEndIapEvent?.Invoke();
        });
    }

    public void ShowRewardVideo(Action<bool> onFinished)
    {
        m_videoCallback = onFinished;
    }

    // For tests only.
    public void SimulatePurchaseSuccess(string id)
    {
        OnPurchaseSuccessEvent?.Invoke(id);
    }

    // For tests only.
    public void SimulateRestore(string[] ids)
    {
        OnRestoreQuerySuccessEvent?.Invoke(ids);
    }

    // For tests only: ends the pending rewarded video, calling its callback once.
    public void SimulateVideoFinished(bool watchedToEnd)
    {
        Action<bool> cb = m_videoCallback;
        m_videoCallback = null;
        cb?.Invoke(watchedToEnd);
    }

    void Later(Action action)
    {
        m_pending.Add((Time.frameCount, action));
    }

    void Tick()
    {
        List<(int frame, Action action)> due = m_pending.FindAll(p => p.frame < Time.frameCount);
        m_pending.RemoveAll(p => p.frame < Time.frameCount);
        foreach (var p in due)
        {
            p.action();
        }
    }

    public class InternalSdk
    {
        // Every alert text shown, last one at the end.
        public readonly List<string> alerts = new List<string>();

        public void popAlertDialog(string text)
        {
            alerts.Add(text);
        }
    }
}

public class ModuleManager
{
    static ModuleManager s_instance;

    public static ModuleManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ModuleManager();
            }
            return s_instance;
        }
    }

    static ModuleManager()
    {
        Host.OnReset += () => s_instance = null;
    }

    // Every EnterModule call in order.
    public readonly List<(string name, bool showAd)> entered = new List<(string name, bool showAd)>();

    public void EnterModule(string name, bool showAd)
    {
        entered.Add((name, showAd));
    }
}

public static class AndroidHelper
{
    // Store code the Android plug-in reports (32 = Google Play); a test sets it.
    public static int platformCode;

    static AndroidHelper()
    {
        Host.OnReset += () => platformCode = 0;
    }

    public static IapManagerObject getIapManagerAndroidObject()
    {
        return new IapManagerObject();
    }

    public class IapManagerObject
    {
        public T GetStatic<T>(string field)
        {
            return field == "platformCode" ? (T)(object)platformCode : default(T);
        }
    }
}
