/*
 * Sets up the level-select map. Each menu entry is lit and clickable when its index is below the
 * saved unlock level, and grey and disabled otherwise. If the previous scene put a newly unlocked
 * level in sharedData, that entry and all later ones start disabled. ShowMenus, started by the
 * page manager, then plays the unlock effect that brightens and re-enables that entry. Clicks on
 * Module1 to Module6 load the matching scene behind a loading screen. The menu materials are
 * greyed in Awake and OnDestroy so colours from an earlier visit do not carry over.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Linq;

public class MapViewController : MonoBehaviour
{

    [Space]
    public Transform menuContainer;
    public GameObject jasmine;
    //UI icon
    public Transform[] menus;

    public Material[] menuMats;

    public Transform flashLight;

    /// <summary>
    /// 是否解锁某个关卡
    /// </summary>
    bool m_haveUnlockMap = false;
    /// <summary>
    /// 解锁关卡
    /// </summary>
    int m_currentUnlockMap;

    void Awake()
    {
        // Starts at 1, leaving the first material to the lighting rules in Start and
        // UnlockMapEffect.
        for (int i = 1; i < menuMats.Length; i++) {
            menuMats[i].color = new Color(0.5f, 0.5f, 0.5f, 1);
        }
    }

    void Start()
    {
        //当前的关卡进度
        int currentLevel = UnlockManager.instance.GetUnlockMapLevel();

        if (BasePageManager.sharedData.ContainsKey("UnlockedMap")) {
            // The value is 1-based, so the entry index is m_currentUnlockMap - 1. For example, 3
            // means menus[2].
            m_currentUnlockMap = (int)BasePageManager.sharedData["UnlockedMap"];
            BasePageManager.sharedData.Remove("UnlockedMap");
            m_haveUnlockMap = true;
            // Kept disabled until UnlockMapEffect re-enables it once the effect starts.
            menus[m_currentUnlockMap - 1].GetComponent<Collider2D>().enabled = false;
            // Only entries before the new one get the lit or grey rule; the new entry keeps the
            // grey from Awake until its fade.
            for (int i = 0; i < m_currentUnlockMap - 1; i++) {
                ////当解锁的关卡等级<=当前解锁的关卡等级的时候显示明亮的图片，加可点击效果
                if (i < currentLevel) {
                    menuMats[i].color = new Color(1, 1, 1, 1);
                }
                else {//否则显示灰色图片不可点击
                    menus[i].GetComponent<Collider2D>().enabled = false;
                    menuMats[i].color = new Color(0.5f, 0.5f, 0.5f, 1);
                }
            }
            //将新解锁的关卡后面的图片设置为灰色不可点击
            for (int j = m_currentUnlockMap - 1; j < 6; j++) {
                menus[j].GetComponent<Collider2D>().enabled = false;
            }
        }
        //正常进入的情况
        else {
            // With the default saved level 1 only menus[0] is lit; a saved level of 3 lights
            // menus[0] to menus[2].
            for (int i = 0; i < menus.Length; i++) {
                ////当解锁的关卡等级<=当前解锁的关卡等级的时候显示明亮的图片，加可点击效果
                if (i < currentLevel) {
                    menuMats[i].color = new Color(1, 1, 1, 1);
                }
                else {//否则显示灰色图片不可点击
                    menus[i].GetComponent<Collider2D>().enabled = false;
                    menuMats[i].color = new Color(0.5f, 0.5f, 0.5f, 1);
                }
            }
        }

        //更换当前角色
        if (GameManager.Instance.savedJasmine) {
            // DestroyImmediate removes the old child at once, so the GetComponentInChildren call
            // below finds the new copy's Animator instead of the old one.
            DestroyImmediate(jasmine.transform.GetChild(0).gameObject);
            GameObject bone = Instantiate<GameObject>(GameManager.Instance.savedJasmine);
            bone.transform.parent = jasmine.transform;
            bone.transform.localScale = Vector3.one;
            bone.transform.localPosition = Vector3.zero;
            bone.SetActive(true);
        }
        jasmine.GetComponentInChildren<Animator>().Play("jasmine_standby_breath");
    }

    public IEnumerator ShowMenus()
    {
        yield return new WaitForSeconds(0.1f);
        UnlockMapEffect();
        // After 1 s it fires every 5 s while this component lives, picking either trigger with
        // about even odds.
        InvokeRepeating("RandomAnim", 1, 5f);
    }


    void RandomAnim()
    {
        string animName = Random.value > 0.5f ? "ThinkingTrigger" : "PrideTrigger";
        jasmine.GetComponentInChildren<Animator>().SetTrigger(animName);
    }

    void UnlockMapEffect()
    {
        //通过获得新的图片播放特效
        if (m_haveUnlockMap) {
            // Setting grey first makes the tween a visible fade from grey to white even if the
            // material was lit before.
            menuMats[m_currentUnlockMap - 1].color = new Color(0.5f, 0.5f, 0.5f, 1);
            menuMats[m_currentUnlockMap - 1].DOColor(Color.white, 0.5f);
            ParticleSystem particle = menus[m_currentUnlockMap - 1].FindChild("UnlockParticle").GetComponent<ParticleSystem>();
            particle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");
            menus[m_currentUnlockMap - 1].GetComponent<Collider2D>().enabled = true;
        }
    }

    /// <summary>
    /// Picks the sound and scene from the touched object's name; names other than Module1 to
    /// Module6 do nothing.
    /// </summary>
    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        switch (evt.pointerOnObject.name) {
            case "Module1": {
                    AudioManager.Instance.PlaySoundEffect("Audio/1 - Photo Booth Design");
                    LoadLevel(UnlockManager.Level1, evt.pointerOnObject.transform);
                }
                break;
            case "Module2": {
                    AudioManager.Instance.PlaySoundEffect("Audio/2 - Photo Booth Props DIY");
                    LoadLevel(UnlockManager.Level2, evt.pointerOnObject.transform);
                }
                break;
            case "Module3": {
                    AudioManager.Instance.PlaySoundEffect("Audio/3 - Eye shadow DIY");
                    LoadLevel(UnlockManager.Level3, evt.pointerOnObject.transform);
                }
                break;
            case "Module4": {
                    AudioManager.Instance.PlaySoundEffect("Audio/4 - Makeup");
                    LoadLevel(UnlockManager.Level4, evt.pointerOnObject.transform);
                }
                break;
            case "Module5": {
                    AudioManager.Instance.PlaySoundEffect("Audio/5 - Dress up");
                    LoadLevel(UnlockManager.Level5, evt.pointerOnObject.transform);
                }
                break;
            case "Module6": {
                    AudioManager.Instance.PlaySoundEffect("Audio/6 - Photo booth selfie");
                    LoadLevel(UnlockManager.Level6, evt.pointerOnObject.transform);
                }
                break;
        }
    }

    void LoadLevel(string levelName, Transform btn)
    {
        // A flash clone is placed under the clicked button, doubled in size and offset up and
        // right, and removed after one second.
        Transform flash = Instantiate<Transform>(flashLight);
        flash.parent = btn;
        flash.localScale = Vector3.one * 2f;
        flash.localPosition = new Vector3(0.9f, 1f, 1f);
        Destroy(flash.gameObject, 1f);
        btn.GetComponent<Animator>().Play("Click");
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        // PropDesign gets a 2 s loading delay; every other level gets 1.5 s.
        if (levelName.Equals(UnlockManager.Level2)) {
            loading.delay = 2;
        }
        else {
            loading.delay = 1.5f;
        }
        loading.nextScene = levelName;
        // Removing the container's Animator and disabling every collider freezes the menu, so a
        // second level cannot be chosen while loading.
        DestroyImmediate(menuContainer.GetComponent<Animator>());
        foreach (var ui in menus) {
            ui.GetComponent<Collider2D>().enabled = false;
        }
        var sequence = DOTween.Sequence();
        // The button shrinks to 0.7 and then 0.6 over 0.4 s in total.
        sequence.Append(btn.DOScale(0.7f, 0.2f));
        sequence.Append(btn.DOScale(0.6f, 0.2f));
        sequence.Play();
    }

    void OnDestroy()
    {
        // Greys the materials again on exit, so the next visit starts from the same state Awake
        // sets up.
        for (int i = 1; i < menuMats.Length; i++) {
            menuMats[i].color = new Color(0.5f, 0.5f, 0.5f, 1);
        }
    }
}
