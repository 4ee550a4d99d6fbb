/*
 * Runs the photo decoration screen: the photo, a frame, a layer of stickers and a paint canvas,
 * switched by the state property between Edit and Draw. In Edit, a tap or the start of a drag
 * selects the photo or a sticker through EditSticker, which enables its SpriteDrag and gives its
 * collider to the rotate-scale button. OnClickNone clears that selection, and it also runs on each
 * "event_popup" message. Stickers and frames load asynchronously through the LoadTexture
 * coroutine. In Draw, Update passes the held pointer position to the painter.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PhotoDecoraViewController : MonoBehaviour
{
    public Transform content;
    public Transform decoraLayer;
    public Transform logo;
    public SpriteRenderer frame;
    public SpriteRenderer photo;
    public SpriteMask sm;
    public RotateScaleButton rotateScaleBtn;
    public Material spriteDefaultMat;
    public Material spriteMaskMat;

    /// <summary>
    /// Set in Start to 460 divided by the screen width in pixels, so a screen 920 pixels wide gives
    /// a photo scale of 0.5.
    /// </summary>
    [HideInInspector] public float photoSc;

    public RenderTexturePainter painter;
    /// <summary>
    /// The selected object, either the photo or a sticker; null when nothing is selected, and it is
    /// what OnClickNone deselects.
    /// </summary>
    GameObject m_CurrentSticker;

    public enum State
    {
        None,
        Draw,
        Edit
    }

    [HideInInspector] State m_state = State.Edit;

    public State state
    {
        get { return m_state; }
        // Entering Draw disables dragging on every sticker that has it (one still loading or
        // failed has none) and the photo so pen strokes do not move them; other states re-enable
        // nothing here.
        set
        {
            m_state = value;
            if(m_state == State.Draw)
            {
                for (int i = 0; i < decoraLayer.childCount; i++)
                {
                    SpriteDrag drag = decoraLayer.GetChild(i).GetComponent<SpriteDrag>();
                    if (drag)
                    {
                        drag.enabled = false;
                    }
                }
                photo.GetComponent<SpriteDrag>().enabled = false;
            }
        }
    }

    Color32 m_CurrentColor = new Color32(167, 62, 253, 255);

    /// <summary>
    /// ChangePenColor picks from this palette with a one-based index, so "1" selects the first
    /// entry and "12" the last.
    /// </summary>
    Color32[] m_PenColors = new Color32[]{
        new Color32(168,61,255,255),        
        new Color32(69,62,255,255),        
        new Color32(255,62,60,255),        
        new Color32(255,123,30,255),        
        new Color32(206,255,82,255),        
        new Color32(117,255,76,255),        
        new Color32(255,0,129,255),        
        new Color32(168,214,0,255),        
        new Color32(0,164,255,255),        
        new Color32(255,1,251,255),        
        new Color32(251,255,0,255),        
        new Color32(0,253,255,255),        
    };

    bool m_IsDown;

    void Start()
    {
        // Starting a drag on the photo selects it through the same handler the stickers use.
        photo.GetComponent<SpriteDrag>().OnBeginDragAction += OnStickersBeginDrag;

        float configHeight = 460;
        float screenWidth = Screen.width;

        photoSc = configHeight / screenWidth;

        photo.transform.localScale = new Vector3(photoSc, photoSc, 1);

        // OnDestroy removes this listener again.
        Messenger.AddListener("event_popup", OnPopup);

    }

    void OnPopup()
    {
        this.OnClickNone(null);
    }
    public void Init()
    {
        frame.sprite = BasePageManager.cacheSprite["Module6/frame/photoframe_5.png"];
    }
    public void Reset()
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink while this
        // loop walks the children.
        painter.ClearCanvas();
        for(int i=0;i<decoraLayer.childCount;i++)
        {
            Destroy(decoraLayer.GetChild(i).gameObject);
        }
    }

    public void ShowEdit()
    {//pic
        // Any existing collider is replaced with a new BoxCollider2D, which Unity sizes to the
        // photo's current sprite. The photo becomes the selection and the rotate-scale target, but
        // its drag is not enabled here and the rotate icon stays hidden.
        var col = photo.GetComponent<BoxCollider2D>();
        if (col)
        {
            Destroy(col);
        }
        col = photo.gameObject.AddComponent<BoxCollider2D>();
        col.isTrigger = true;

        m_CurrentSticker = photo.gameObject;
        rotateScaleBtn.col = col;
        rotateScaleBtn.HideRoateIcon();
    }

    /// <summary>
    /// Only Edit reacts. A tapped sticker also turns off photo dragging, moves to the last sibling
    /// and gets its depth recomputed. A tap on anything else leaves the selection as it is.
    /// </summary>
    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        if (m_state == State.Edit)
        {

            if (evt.pointerOnObject.transform == photo.transform)
            {//pic
                var targetObj = evt.pointerOnObject;
                EditSticker(targetObj);

            }
            else if (evt.pointerOnObject.transform.parent == decoraLayer)
            {//sticker
                photo.GetComponent<SpriteDrag>().enabled = false;
                var targetObj = evt.pointerOnObject;
                EditSticker(targetObj);
                targetObj.transform.SetAsLastSibling();
                UpdateSitckerLayerDepth();

            }
        }
    }

    public void OnClickNone(SpriteLayerInputManager.TouchEvent evt)
    {
        // The event argument is never read, so callers may pass null.
        if (m_CurrentSticker != null)
        {
            var d = m_CurrentSticker.GetComponent<SpriteDrag>();
            d.OnEndDragAction -= OnStickerDragEnd;
            d.enabled = false;
            m_CurrentSticker = null;
        }
        rotateScaleBtn.enabled = false;
        Input.multiTouchEnabled = false;
    }

    void EditSticker(GameObject go)
    {
        m_CurrentSticker = go;
        var d = m_CurrentSticker.GetComponent<SpriteDrag>();
        d.enabled = true;
        // The handler is removed first so that selecting the same sticker again never hooks it
        // twice. It is added back below only for stickers, so the photo is never checked or
        // destroyed when a drag ends.
        d.OnEndDragAction -= OnStickerDragEnd;

        rotateScaleBtn.enabled = true;
        Input.multiTouchEnabled = true;
        rotateScaleBtn.col = go.GetComponent<BoxCollider2D>();
        rotateScaleBtn.Reset();
        if (go == photo.gameObject)
        {
            rotateScaleBtn.HideRoateIcon();
        }
        else
        {
            d.OnEndDragAction += OnStickerDragEnd;
        }
    }

    void OnStickerDragEnd(SpriteDrag drager)
    {
        var col = drager.GetComponent<BoxCollider2D>();

        // The sticker's rectangle uses its collider size centred on its transform position. The
        // mask rectangle is inset by 0.65 units on each side and moved to the mask's position; a
        // mask 10 wide becomes 8.7 wide. A sticker with no overlap at all is deselected and
        // destroyed.
        Rect r = new Rect(-col.bounds.extents.x, -col.bounds.extents.y, col.bounds.size.x, col.bounds.size.y);
        r.x += col.transform.position.x;
        r.y += col.transform.position.y;
        Rect m = sm.maskSize;
        m.x += 0.65f;
        m.y += 0.65f;
        m.width -= 1.3f;
        m.height -= 1.3f;
        m.x += sm.transform.position.x;
        m.y += sm.transform.position.y;

        if (col != null)
        {
            if (!MathUtil.Intersect(ref r, ref m))
            {
                this.OnClickNone(null);
                Destroy(drager.gameObject);
            }
        }
    }

    /// <summary>
    /// Each child gets a z of its sibling index times -0.0001, so index 3 gets -0.0003 and the last
    /// sibling, which is where a selected sticker is moved, gets the lowest z.
    /// </summary>
    void UpdateSitckerLayerDepth()
    {
        for (int i = 0; i < decoraLayer.childCount; i++)
        {
            var trans = decoraLayer.GetChild(i);
            Vector3 localPos = trans.localPosition;
            localPos.z = -i * 0.0001f;
            trans.localPosition = localPos;
        }
    }

    public void AddStickers(int i)
    {
        // Twenty stickers are the most; the next one shows the alert instead.
        if (decoraLayer.childCount >= 20)
        {
            
            GameTipAlertPopController popController = GameTipAlertPopController.CreateAlert();
            popController.Show("You can only add maximal 20 stickers.Move some stickers out then you can add new ones.", delegate()
            {
            });
            return;
        }
        photo.GetComponent<SpriteDrag>().enabled = false;

        GamePageManager.gamePageInstance.PlayRandomSound();

        string url = "Module6/sticker/props_" + i + ".png";
        // The object is placed at the layer's origin now, but it gets its collider and drag, and
        // is selected, only if its image loads.
        GameObject go = new GameObject("sticker");
        go.transform.parent = decoraLayer;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.material = spriteMaskMat;
        StartCoroutine(LoadTexture(url, sr, delegate (bool loaded)
        {
            if (loaded)
            {
                var col = go.AddComponent<BoxCollider2D>();
                col.isTrigger = true;

                var drag = go.AddComponent<SpriteDrag>();
                drag.dragOffsetZ = 0;
                drag.dragCheckUGUI = true;
                drag.OnBeginDragAction += OnStickersBeginDrag;
                EditSticker(go);
            }
        }));

        UpdateSitckerLayerDepth();
        PhotoManager.Instance.uiController.ShowFinishBtn();

    }

    void OnStickersBeginDrag(SpriteDrag drag)
    {
        // Outside Edit, a drag that begins selects nothing. The photo is never moved in sibling
        // order or depth.
        if (state == State.Edit)
        {
            EditSticker(drag.gameObject);
            if (drag.transform != photo.transform)
            {
                drag.transform.SetAsLastSibling();
                UpdateSitckerLayerDepth();
            }
        }
    }

    public void ChangeFrame(string i)
    {
        string url = "Module6/frame/photoframe_" + i + ".png";
        StartCoroutine(LoadTexture(url, frame));

        GamePageManager.gamePageInstance.PlayRandomSound();

        PhotoManager.Instance.uiController.ShowFinishBtn();
    }

    public void ChangePenColor(string i)
    {
        // i is a one-based number given as text, so "3" picks m_PenColors[2]. Choosing a colour
        // also leaves erase mode and sets the pen brush scale to 0.3.
        m_CurrentColor = m_PenColors[int.Parse(i) - 1];
        painter.penColor = m_CurrentColor;

        painter.isErase = false;
        painter.brushScale = 0.3f;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_state == State.Draw && Input.GetMouseButton(0) && !InputUtil.CheckMouseOnUI())
        {
            painter.Drawing(Input.mousePosition, null);
        }

        // Releasing the button ends the stroke whatever the state is, so a stroke begun in Draw is
        // closed even if the state changed during it.
        if (Input.GetMouseButtonUp(0))
        {
            painter.EndDraw();
        }
    }

    public void SetEarse()
    {
        // Erasing uses a brush scale of 1, against 0.3 for the pen; ChangePenColor switches back
        // to the pen.
        painter.isErase = true;
        painter.brushScale = 1f;
    }

    IEnumerator LoadTexture(string url, SpriteRenderer sr, Action<bool> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        // The old sprite is freed after the request finishes, whatever its result, so a failed
        // load leaves the renderer without its previous image. Only unpacked sprites that have a
        // texture are freed, and this covers the sprites made here by Sprite.Create.
        if (www.isDone)
        {
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }

            if (www.error == null || www.error.Length == 0)
            {

                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                // The pivot sits at the centre and there are 100 pixels per unit, so a 200 by 100
                // texture shows as 2 by 1 units.
                sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100f, 0, SpriteMeshType.FullRect);
                tex.name = url;
                if (callBack != null) callBack(true);

            }
            else
            {
                print(www.error);
                if (callBack != null) callBack(false);
            }

        }

        www.Dispose();

    }

    void OnDestroy()
    {
        Messenger.RemoveListener("event_popup", OnPopup);
    }

    public void OnCameraStart()
    {
        // The logo stays visible from OnCameraStart until OnCameraOver hides it.
        logo.gameObject.SetActive(true);
    }

    public void OnCameraOver()
    {
        logo.gameObject.SetActive(false);

    }

}
