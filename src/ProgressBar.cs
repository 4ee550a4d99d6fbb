using UnityEngine;

/// <summary>
/// A horizontal bar whose fill's x scale shows progress from 0 to 1.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public Transform fill;
    float m_progress;

    public float progress
    {
        get { return m_progress; }
        set
        {
            m_progress = value;
            Vector3 scale = fill.localScale;
            scale.x = value;
            fill.localScale = scale;
        }
    }
}
