using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raises OnHover every frame its collider overlaps one of its targets (a tool over the piece it
/// works on); hoverCollider2D is that target, or null. A tool whose dragging is switched off
/// hovers no more.
/// </summary>
public class SpriteCollisionTriggerTool : MonoBehaviour
{
    public List<Collider2D> targets = new List<Collider2D>();

    public UnityEvent OnHover = new UnityEvent();

    [HideInInspector]
    public Collider2D hoverCollider2D;

    Collider2D m_col;
    SpriteDrag m_drag;

    void Awake()
    {
        m_col = GetComponent<Collider2D>();
        m_drag = GetComponent<SpriteDrag>();
    }

    void Update()
    {
        hoverCollider2D = null;
        if (!m_col.isActiveAndEnabled || m_drag && !m_drag.enabled)
        {
            return;
        }
        foreach (Collider2D target in targets)
        {
            // Compared in x and y only, so a tool lifted in z still touches the piece below.
            if (target && target.isActiveAndEnabled && Overlap(m_col.bounds, target.bounds))
            {
                hoverCollider2D = target;
                OnHover.Invoke();
                return;
            }
        }
    }

    static bool Overlap(Bounds a, Bounds b)
    {
        return Mathf.Abs(a.center.x - b.center.x) <= a.extents.x + b.extents.x
            && Mathf.Abs(a.center.y - b.center.y) <= a.extents.y + b.extents.y;
    }
}
