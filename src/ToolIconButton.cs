/*
 * An icon button that can be locked behind an in-app purchase or a rewarded video. On Start, if
 * lockType is not None and UnlockManager reports the icon as locked, it adds a lock Image child
 * and disables any Toggle on the same object. A click on a locked icon opens either the IAP popup
 * or the video alert, depending on which sprite the lock image shows. A finished video calls
 * OnUnlock, which saves the unlock, removes the lock image and plays feedback. Once unlocked,
 * clicks reach onClickEvent through the Toggle's value change if there is a Toggle, or straight
 * from OnPointerClick if not.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    [Header("Unlock Setting")]
    public string id;
    public LockType lockType;
    public Sprite iapUnlockSprite;
    public Sprite adUnlockSprite;

    public Material unlockMat;
    public Vector2 lockImgPos;
    public float lockImgScale = 1;

    [Header("Call Funtions")]
    [SerializeField]
    private UnityEvent m_onClick = new UnityEvent();

    public UnityEvent onClickEvent
    {
        get
        {
            return this.m_onClick;
        }
    }

    Toggle m_tg = null;
    bool m_tg_default;//toggle的默认设置
    Image m_lockImg;

    void Start()
    {
        m_tg = GetComponent<Toggle>();
        if (m_tg)
        {
            m_tg.onValueChanged.AddListener(OnToggleChange);
            m_tg_default = m_tg.isOn;
        }
        if (lockType != LockType.None)
        {
            // Video and any other type other than Iap use the ad sprite.
            Sprite sprite = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;
            //如果没有网络，改用IAP解锁逻辑
            if (!PluginManager.netAvailable)
            {
                // With no network, every locked icon shows the IAP sprite, so clicks on it open
                // the IAP popup instead of the video alert.
                sprite = iapUnlockSprite;
            }
            if (UnlockManager.instance.GetSideIconUnlockStatus(this) == false)
            {
                GameObject imgObj = new GameObject("lockImg");
                m_lockImg = imgObj.AddComponent<Image>();
                // The lock image does not block raycasts, so pointer events still reach this
                // object.
                m_lockImg.raycastTarget = false;
                m_lockImg.sprite = sprite;
                m_lockImg.material = this.unlockMat;
                m_lockImg.rectTransform.SetParent(this.transform);
                m_lockImg.transform.localPosition = new Vector3(lockImgPos.x, lockImgPos.y, -0.01f);
                m_lockImg.transform.localScale = Vector3.one * lockImgScale;
                // This sizes the rect to the sprite's pixel size; lockImgScale is applied
                // separately through localScale.
                m_lockImg.SetNativeSize();

                if (m_tg)
                {
                    // A non-interactable Toggle does not change isOn, but OnPointerClick on this
                    // component still receives the click and routes it to unlocking.
                    m_tg.interactable = false;
                }
            }
        }
    }
    void ShowVideoAlert()
    {
        Transform tf = GameObject.Instantiate(Resources.Load<Transform>("VideoAlert"));
        tf.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        tf.localScale = Vector3.one;
        tf.localPosition = Vector3.zero;
        // The alert receives this id and calls OnUnlock when the video unlock succeeds.
        tf.GetComponent<VideoAlert>().SetVideoUnlockCallback(this.id, OnUnlock);
    }
    void ShowIapPopUp()
    {
        // No callback is passed here, so a purchase does not reach this button through this
        // method; Unlock is public for that case.
        Transform tf = GameObject.Instantiate(Resources.Load<Transform>("IapPopUp"));
        tf.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        tf.localScale = Vector3.one;
        tf.localPosition = Vector3.zero;
    }
    void OnUnlock()
    {
        Unlock();
        AudioManager.Instance.PlaySoundEffect("UI/congratulations");
        Transform tf = GameObject.Instantiate(Resources.Load<Transform>("IconParticle"));
        tf.transform.SetParent(this.transform);
        tf.transform.localScale = Vector3.one;
        tf.transform.localPosition = Vector3.zero;
        // The particle object is destroyed after 3 seconds.
        GameObject.Destroy(tf.gameObject, 3);

        Sequence seq = DOTween.Sequence();
        // The target scale is read when the sequence is built. For example, a scale of 1 tweens to
        // 1.2 and back to 1 over 0.4 s in total. The x value is applied to all three axes.
        seq.Append(transform.DOScale(transform.localScale.x + 0.2f, 0.2f));
        seq.Append(transform.DOScale(transform.localScale.x, 0.2f));
        seq.Play();
    }
    public void Unlock()
    {
        // Clearing m_lockImg below sends later clicks to the unlocked branch of OnPointerClick.
        UnlockManager.instance.SaveSideIconUnlock(this);
        if (m_lockImg)
        {
            GameObject.Destroy(m_lockImg.gameObject);
        }
        if (m_tg)
        {
            m_tg.interactable = true;
        }
        m_lockImg = null;
    }

    void OnToggleChange(bool isOn)
    {
        if (isOn)//toggle状态打开才执行，关闭不执行
        {
            // m_tg_default holds the last known value, so only an off-to-on change fires. A
            // repeated true and every switch to off only update the stored value.
            if (m_tg_default != isOn)
            {
                AudioManager.Instance.PlaySoundEffect("UI/button_common");
                this.onClickEvent.Invoke();
            }
        }
        m_tg_default = isOn;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        if (m_lockImg != null)
        {
            // The sprite decides the route. If both sprite fields hold the same sprite, the IAP
            // branch wins. Clicks made while dragging are ignored here.
            if (m_lockImg.sprite == iapUnlockSprite)
            {
                if (!eventData.dragging)
                {
                    ShowIapPopUp();
                }
            }
            else if (m_lockImg.sprite == adUnlockSprite)
            {
                if (!eventData.dragging)
                {
                    ShowVideoAlert();
                }
            }
        }
        else if (m_tg == null)
        {
            this.onClickEvent.Invoke();
        }
    }

    public enum LockType
    {
        /// <summary>
        /// None means the icon is never locked and Start adds no lock image.
        /// </summary>
        None,
        Iap,
        Video
    }
}
