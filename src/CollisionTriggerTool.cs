using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sits beside a UGUIDrag: shows draggingTip while the item is dragged and, on each drag move
/// with the dragged picture over one of its targets, raises OnHover with itself;
/// currentCollider is that target.
/// </summary>
public class CollisionTriggerTool : MonoBehaviour
{
    public UGUIDrag drager;
    // Marks the drop places; its children are named after the target colliders.
    public GameObject draggingTip;
    public List<Collider2D> targets = new List<Collider2D>();

    public UnityEvent<CollisionTriggerTool> OnHover = new UnityEvent<CollisionTriggerTool>();

    [HideInInspector]
    public Collider2D currentCollider;

    void Start()
    {
        drager.OnBeginDragAction += delegate(UGUIDrag d) { draggingTip.SetActive(true); };
        drager.OnDragAction += OnDragAction;
        drager.OnEndDragAction += delegate(UGUIDrag d) { draggingTip.SetActive(false); };
    }

    void OnDragAction(UGUIDrag d)
    {
        if (!d.dragTarget)
        {
            return;
        }
        foreach (Collider2D hit in Physics2D.OverlapPointAll(d.dragTarget.position))
        {
            if (targets.Contains(hit))
            {
                currentCollider = hit;
                OnHover.Invoke(this);
                return;
            }
        }
    }
}
