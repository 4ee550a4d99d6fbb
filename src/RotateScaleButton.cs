/*
 * Rotates and scales the selected 2D sprite. Setting col attaches an outline prefab to it, and
 * Update then rotates on a one-finger or mouse drag that starts off the collider, or scales it on
 * a two-finger pinch. The object named Photo is never rotated and scales within bounds tied to
 * photoSc.
 */
using System;
using UnityEngine;

public class RotateScaleButton : MonoBehaviour
{
    public Transform editLinePrefab;

    private BoxCollider2D m_Col;

    private Touch oldTouch1;

    private Touch oldTouch2;

    private bool m_isDown;

    private Vector3 m_MouseScreenPos;

    private Transform m_Edit;

    private bool m_isPhoto;

    private SpriteDrag m_drager;

    /// <summary>
    /// Setting a collider replaces any earlier outline, sizes it to the collider and reads whether
    /// it is the Photo and whether it has a SpriteDrag. Child 0 gets swapped axes times 0.27, so a
    /// 2x1 collider gives (0.27, 0.54, 1). Setting null removes the outline and stops any
    /// drag-rotate.
    /// </summary>
    public BoxCollider2D col
    {
        get
        {
            return this.m_Col;
        }
        set
        {
            this.m_Col = value;
            if (this.m_Col)
            {
                if (this.m_Edit)
                {
                    UnityEngine.Object.Destroy(this.m_Edit.gameObject);
                }
                this.m_Edit = UnityEngine.Object.Instantiate<Transform>(this.editLinePrefab);
                this.m_Edit.parent = this.m_Col.transform;
                this.m_Edit.localScale = this.m_Col.size;
                this.m_Edit.localPosition = Vector3.zero;
                this.m_Edit.localRotation = Quaternion.identity;
                this.m_Edit.GetChild(0).localScale = new Vector3(this.m_Edit.localScale.y * 0.27f, this.m_Edit.localScale.x * 0.27f, 1f);
                this.m_isPhoto = this.col.name.Equals("Photo");
                this.m_drager = this.m_Col.GetComponent<SpriteDrag>();
            }
            else
            {
                if (this.m_Edit)
                {
                    UnityEngine.Object.Destroy(this.m_Edit.gameObject);
                }
                this.m_drager = null;
                this.m_isDown = false;
            }
        }
    }

    /// <summary>
    /// A zero scale hides child 0 until col is set again.
    /// </summary>
    public void HideRoateIcon()
    {
        if (this.m_Edit)
        {
            this.m_Edit.GetChild(0).localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Resyncs the stored mouse position so the next mouse delta excludes movement made meanwhile.
    /// </summary>
    public void Reset()
    {
        this.m_isDown = false;
        this.m_MouseScreenPos = Input.mousePosition;
    }

    private void OnDisable()
    {
        if (this.m_Edit)
        {
            UnityEngine.Object.Destroy(this.m_Edit.gameObject);
        }
        // The collider is kept, but its outline is removed.
        Input.multiTouchEnabled = false;
    }

    private void Update()
    {
        if (this.col == null || InputUtil.CheckMouseOnUI())
        {
            return;
        }
        // A press on the selected collider leaves rotation off; a press elsewhere starts it.
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D[] hits = Physics2D.OverlapPointAll(origin);
            this.m_isDown = true;
            foreach (Collider2D hit in hits)
            {
                if (hit == this.col)
                {
                    this.m_isDown = false;
                    break;
                }
            }
            this.m_MouseScreenPos = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            this.m_isDown = false;
        }
        // The axis with the larger delta becomes degrees about Z, so a delta of (5, -12) rotates
        // by -12. On touch this needs the Moved phase; the mouse branch runs only in the editor.
        if (Input.touchCount < 2 && this.m_isDown)
        {
            Vector2 moveDelta;
            if (Input.touchCount == 1)
            {
                moveDelta = Input.GetTouch(0).deltaPosition;
            }
            else
            {
                moveDelta = Input.mousePosition - this.m_MouseScreenPos;
                this.m_MouseScreenPos = Input.mousePosition;
            }
            if (!this.m_isPhoto)
            {
                if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    if (Mathf.Abs(moveDelta.x) > Mathf.Abs(moveDelta.y))
                    {
                        this.col.transform.Rotate(Vector3.forward * moveDelta.x, Space.Self);
                    }
                    else
                    {
                        this.col.transform.Rotate(Vector3.forward * moveDelta.y, Space.Self);
                    }
                }
                else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
                {
                    if (Mathf.Abs(moveDelta.x) > Mathf.Abs(moveDelta.y))
                    {
                        this.col.transform.Rotate(Vector3.forward * moveDelta.x, Space.Self);
                    }
                    else
                    {
                        this.col.transform.Rotate(Vector3.forward * moveDelta.y, Space.Self);
                    }
                }
            }
            return;
        }
        if (Input.touchCount < 2)
        {
            return;
        }
        // Dragging is turned off once two fingers are down and is not turned back on here.
        if (this.m_drager)
        {
            this.m_drager.canDrag = false;
        }
        Touch touch = Input.GetTouch(0);
        Touch touch2 = Input.GetTouch(1);
        // When the second finger lands, the code only records a baseline for the pinch.
        if (touch2.phase == TouchPhase.Began)
        {
            this.oldTouch2 = touch2;
            this.oldTouch1 = touch;
            return;
        }
        if (touch.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Ended)
        {
            return;
        }
        float oldDistance = Vector2.Distance(this.oldTouch1.position, this.oldTouch2.position);
        float newDistance = Vector2.Distance(touch.position, touch2.position);
        float distanceDelta = newDistance - oldDistance;
        // The change in finger distance becomes a scale step added to every axis. A spread from
        // 200 to 250 px adds 0.5, or 0.1 for the Photo.
        float scaleStep = (!this.m_isPhoto) ? (distanceDelta / 100f) : (distanceDelta / 500f);
        Vector3 localScale = this.col.transform.localScale;
        Vector3 newScale = new Vector3(localScale.x + scaleStep, localScale.y + scaleStep, localScale.z + scaleStep);
        float minScale = 0.5f;
        float maxScale = 5f;
        if (this.col.name.Equals("Photo"))
        {
            minScale = 0.7f * PhotoManager.Instance.decoraViewController.photoSc;
            maxScale = 1.5f * PhotoManager.Instance.decoraViewController.photoSc;
        }
        // Bounds are exclusive, and an out-of-range step is dropped. The baselines still update
        // below, so a rejected step is not saved up for later.
        if (newScale.x > minScale && newScale.y > minScale && newScale.x < maxScale && newScale.y < maxScale)
        {
            this.col.transform.localScale = newScale;
        }
        this.oldTouch1 = touch;
        this.oldTouch2 = touch2;
    }
}
