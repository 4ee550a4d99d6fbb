using UnityEngine;

/// <summary>
/// Marks the photo area; stickers dropped outside it are removed.
/// </summary>
public class SpriteMask : MonoBehaviour
{
    /// <summary>
    /// The photo area local to this transform: x, y is the lower-left corner.
    /// </summary>
    public Rect maskSize;
}
