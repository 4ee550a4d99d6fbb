/*
 * Keeps a SpriteDrag object on a vertical track above its starting local position. When it is
 * dragged up to offsetY it plays a place sound, fires OnComplete and removes the drag and collider
 * components so it stays put.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class HangBoneTool : MonoBehaviour
{
    public GameObject dragTip;


    public UnityEvent OnComplete = new UnityEvent();

    private SpriteDrag m_Drager;
    private Vector3 m_localPos;
    public float offsetY;

    void Awake()
    {
        // Read in Awake, which runs before Start subscribes to drag events, so this rest pose is
        // taken before any drag can move the object.
        m_localPos = transform.localPosition;
    }
    void Start()
    {
        m_Drager = GetComponent<SpriteDrag>();
        m_Drager.OnBeginDragAction += OnBeginDragAction;
        m_Drager.OnDragAction += OnDragAction;
    }

    void OnBeginDragAction(SpriteDrag obj)
    {
        AudioManager.Instance.PlaySoundEffect("Tools/comm_pick");
        if (dragTip) {
            Destroy(dragTip);
        }
    }

    void OnDragAction(SpriteDrag obj)
    {
        Vector3 pos = obj.transform.localPosition;
        if (pos.x != m_localPos.x) {
            pos.x = m_localPos.x;
        }
        // Range is 1 unit below rest up to offsetY above it. For example, rest y 0 and offsetY 2
        // gives -1 to 2.
        pos.y = Mathf.Clamp(pos.y, m_localPos.y - 1f, m_localPos.y + offsetY);
        obj.transform.localPosition = pos;
        // The 0.01 tolerance lets a drag clamped to the ceiling count as complete despite float
        // rounding.
        if (pos.y >= m_localPos.y + offsetY - 0.01f) {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
            OnComplete.Invoke();
            Destroy(m_Drager);
            Destroy(GetComponent<Collider2D>());
        }
    }

}
