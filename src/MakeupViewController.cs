/*
 * Applies makeup choices to a character's BodyPart renderers. Each Change method plays particles,
 * starts LoadTexture for one or more PNGs under the streaming assets path and shows the finish
 * button; some also hide a base layer on the renderer's parent. Cancel methods clear a part
 * through DestroyDress. Init either keeps the scene's character or swaps in a clone of the saved
 * one, and Save stores a copy of the current one. Sprite freeing goes through
 * CheckCanDestroySprite, so "_0" sprites and those the saved copy still uses survive.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class MakeupViewController : MonoBehaviour {

    public Transform jamsime;

    /// <summary>
    /// m_Part is the live character being edited. m_SavePart is set only when a saved character
    /// exists; it points into that stored object, not its clone, and is used only to protect
    /// sprites the two share.
    /// </summary>
    private BodyPart m_Part;
    private BodyPart m_SavePart;

    [Header("Particle")]
    public ParticleSystem hairParticle;

    public ParticleSystem mouthParticle;
    public ParticleSystem blushParticle;
    public ParticleSystem neckParticle;
    public ParticleSystem lash_eyeshadow_brow_particle;
    public ParticleSystem earring_l_particle;
    public ParticleSystem earring_r_particle;
    public ParticleSystem eyebrowParticle;
    public ParticleSystem headwearParticle;

    public void Init()
    {
        m_Part = jamsime.GetComponentInChildren<BodyPart>();
        if(GameManager.Instance.savedJasmine != null)
        {
            Destroy(jamsime.GetChild(0).gameObject);
            // The true flag searches inactive children, which is needed because Save leaves the
            // stored object inactive. Instantiate below copies the object but not its sprite
            // assets, so the clone and the stored copy share sprites.
            m_SavePart = GameManager.Instance.savedJasmine.GetComponentInChildren<BodyPart>(true);
            var savePlayerObj = GameObject.Instantiate(GameManager.Instance.savedJasmine);
            m_Part = savePlayerObj.GetComponentInChildren<BodyPart>(true);
            savePlayerObj.transform.parent = jamsime;
            savePlayerObj.transform.localScale = Vector3.one;
            savePlayerObj.transform.localPosition = Vector3.zero;
            savePlayerObj.SetActive(true);
        }
        jamsime.gameObject.SetActive(false);
    }

    public void ChangeBlusher(string i)
    {
        blushParticle.Play();
        // For example, i "3" loads Module4/blusher/blusher_3.png into the blush renderer.
        var url = "Module4/blusher/blusher_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.blush));
        MakeupManager.Instance.uiController.ShowFinishBtn();
    }

    public void CancelBlusher()
    {
        DestroyDress(m_Part.blush);
    }

    public void ChangeEyebrow(string i)
    {
        eyebrowParticle.Play();
        var url = "Module4/brow/brow_l_" + i + ".png";
        // The base brow layer is hidden once the new left brow's load ends, whether or not it
        // loaded.
        StartCoroutine(LoadTexture(url, m_Part.browL, (loaded) =>
        {
            m_Part.browL.transform.parent.GetComponent<Renderer>().enabled = false;
            m_Part.browR.transform.parent.GetComponent<Renderer>().enabled = false;
        }
        ));
        // The right brow has no callback; the left brow's callback hides both base layers.
        url = "Module4/brow/brow_r_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.browR));
        MakeupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void CancelEyeliner()
    {
        DestroyDress(m_Part.eyeliner);
    }

    public void ChangeEyeliner(string i)
    {
        lash_eyeshadow_brow_particle.Play();
        var url = "Module4/eyeliners/eyeliners_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.eyeliner));
        MakeupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void CancelEarrings()
    {
        DestroyDress(m_Part.earringL);
        DestroyDress(m_Part.earringR);
    }

    public void ChangeEarrings(string i)
    {
        earring_l_particle.Play();
        earring_r_particle.Play();
        var url = "Module4/earrings/earrings_l_" + i + ".png";
        // Once the left image loads, the right earring is given the very same Sprite object.
        // UpdateEarringsZ below runs at once, not after that load.
        StartCoroutine(LoadTexture(url, m_Part.earringL, (loaded) => { m_Part.earringR.sprite = m_Part.earringL.sprite; }));
        m_Part.UpdateEarringsZ();
        MakeupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ChangeEyeshadow(string i)
    {
        lash_eyeshadow_brow_particle.Play();

        // The base eyeshadow is hidden before loading, so a failed load leaves no eyeshadow
        // shown.
        m_Part.eyeShadow.transform.parent.GetComponent<Renderer>().enabled = false;
        m_Part.eyeshadow_c.transform.parent.GetComponent<Renderer>().enabled = false;

        var url = "Module4/eyeshadow/norm/eyeshadow_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.eyeShadow));
        url = "Module4/eyeshadow/norm_c/eyeshadow_c_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.eyeshadow_c));
        MakeupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
        // Clears the DIY eyeshadow selection in the UI, since a normal eyeshadow now replaces it.
        MakeupManager.Instance.uiController.CancelDiyEyeshadowSelected();
    }

    /// <summary>
    /// Works like ChangeEyeshadow but reads the DIY folders and leaves the UI selection alone.
    /// </summary>
    public void ChangeDiyEyeshadow(string i)
    {
        lash_eyeshadow_brow_particle.Play();
        m_Part.eyeShadow.transform.parent.GetComponent<Renderer>().enabled = false;
        m_Part.eyeshadow_c.transform.parent.GetComponent<Renderer>().enabled = false;
        var url = "Module4/eyeshadow/DIY/eyeshadow_DIY_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.eyeShadow));
        url = "Module4/eyeshadow/DIY_c/eyeshadow_DIYc_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.eyeshadow_c));
        MakeupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ChangeEyelash(string i)
    {
        lash_eyeshadow_brow_particle.Play();
        var url = "Module4/eyelash/eyelash_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.eyelash));
        MakeupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void CancelHair()
    {
        GameManager.Instance.hairIndex = "0";
        DestroyDress(m_Part.hair);
        DestroyDress(m_Part.hair_back);
        // Turns back on the base hair layers that ChangeHair's callbacks turned off.
        m_Part.hair.transform.parent.GetComponent<Renderer>().enabled = true;
        m_Part.otherHair.GetComponent<Renderer>().enabled = true;
        m_Part.hair_back.transform.parent.GetComponent<Renderer>().enabled = true;
    }

    public void ChangeHair(string i)
    {
        GameManager.Instance.hairIndex = i;
        hairParticle.Play();
        var url = "Module4/hair/hair_" + i + ".png";
        // The callback ignores its bool, so the base hair and otherHair are hidden even when the
        // load fails.
        StartCoroutine(LoadTexture(url, m_Part.hair, (loaded) =>
        {
            m_Part.hair.transform.parent.GetComponent<Renderer>().enabled = false;
            m_Part.otherHair.GetComponent<Renderer>().enabled = false;
        }
        ));
        // The back hair comes from an "h_" file; for example, i "2" gives Module4/hair/h_2.png.
        url = "Module4/hair/h_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.hair_back, (loaded) => { m_Part.hair_back.transform.parent.GetComponent<Renderer>().enabled = false; }
        ));
        MakeupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
        m_Part.UpdateEarringsZ();
    }

    public void CancelHeadwear()
    {
        DestroyDress(m_Part.headwear);
    }

    public void ChangeHeadwear(string i)
    {
        headwearParticle.Play();
        var url = "Module4/headwear/headwear_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.headwear));
        MakeupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void CancelNecklace()
    {
        DestroyDress(m_Part.necklace);
    }

    public void ChangeNecklace(string i)
    {
        neckParticle.Play();
        var url = "Module4/necklace/necklace_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.necklace));
        MakeupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ChangeMouth(string i)
    {
        mouthParticle.Play();
        // Folder 2 feeds the _1 renderers and folder 1 feeds the _2 ones, while the d and u
        // suffixes pick bottom and top. For example, i "5" loads Module4/mouth/2/5d.png into
        // mouth_bottom_1, and each callback hides that renderer's own base layer.
        var url = "Module4/mouth/2/" + i + "d.png";
        StartCoroutine(LoadTexture(url, m_Part.mouth_bottom_1, (loaded) => { m_Part.mouth_bottom_1.transform.parent.GetComponent<Renderer>().enabled = false; }));
        url = "Module4/mouth/2/" + i + "u.png";
        StartCoroutine(LoadTexture(url, m_Part.mouth_top_1, (loaded) => { m_Part.mouth_top_1.transform.parent.GetComponent<Renderer>().enabled = false; }));
        url = "Module4/mouth/1/" + i + "d.png";
        StartCoroutine(LoadTexture(url, m_Part.mouth_bottom_2, (loaded) => { m_Part.mouth_bottom_2.transform.parent.GetComponent<Renderer>().enabled = false; }));
        url = "Module4/mouth/1/" + i + "u.png";
        StartCoroutine(LoadTexture(url, m_Part.mouth_top_2, (loaded) => { m_Part.mouth_top_2.transform.parent.GetComponent<Renderer>().enabled = false; }));
        MakeupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
    }


    /// <summary>
    /// Frees the texture before the sprite that wraps it, or only detaches a sprite that must not
    /// be destroyed; the renderer keeps a dead sprite reference afterwards, and nothing re-enables
    /// the base layer here.
    /// </summary>
    private void DestroyDress(SpriteRenderer render)
    {
        // A sprite named, for example, "blush_0" fails CheckCanDestroySprite, so it is only
        // detached and its texture stays alive.
        if (render.sprite && render.sprite.texture && CheckCanDestroySprite(render.sprite))
        {
            DestroyImmediate(render.sprite.texture, false);
            DestroyImmediate(render.sprite, false);
        }
        else if (render.sprite)
        {
            render.sprite = null;
        }
    }

    private IEnumerator LoadTexture(string url, SpriteRenderer sr, Action<bool> callBack = null)
    {
        // The yield resumes only when the request finishes, whether or not it succeeds. Each call
        // is its own coroutine, so quickly repeated choices can finish in any order, and the last
        // one to finish sets the sprite.
        var www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        // The old sprite, where it may be, is destroyed even when the download failed, so a failed
        // load leaves such a part empty rather than unchanged.
        if (www.isDone)
        {
            // Packed sprites are skipped because their texture is an atlas that other sprites also
            // draw from.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture && CheckCanDestroySprite(sr.sprite))
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            if (www.error == null || www.error.Length == 0)
            {
                // Clamp stops edge pixels from wrapping around to the opposite side when the
                // sprite is drawn.
                var t = www.textureNonReadable;
                t.wrapMode = TextureWrapMode.Clamp;
                // The sprite covers the whole texture, pivots at its centre and uses 100 pixels
                // per unit, so a 200x100 image spans 2x1 units.
                sr.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
                t.name = url;
                if (callBack != null)
                {
                    callBack(true);
                }
            }
            else
            {
                print(www.error);
                if (callBack != null)
                {
                    callBack(false);
                }
            }
        }
        // Dispose releases the request on every path, including when isDone is false.
        www.Dispose();
    }

    private bool CheckCanDestroySprite(Sprite sp)
    {
        // Any "_0" after the first character matches, not only a suffix: "hair_0" and "eyelash_02"
        // both match past index 0 and return false.
        if (sp.name.LastIndexOf("_0") > 0)
        {
            return false;
        }
        // Nor may one that the saved character still shows, or the saved look would lose it.
        return m_SavePart == null || !m_SavePart.CheckSameSprite(sp);
    }

    public void Save()
    {
        if (GameManager.Instance.savedJasmine != null)
        {
            // Destroy is deferred to the end of the frame, but the field is overwritten at once
            // below.
            Destroy(GameManager.Instance.savedJasmine);
        }

        // Copies the BodyPart's object; its sprite assets are shared with the live character
        // rather than copied.
        GameManager.Instance.savedJasmine = GameObject.Instantiate(m_Part.gameObject);
        GameManager.Instance.savedJasmine.name = "jasmine";
        // The copy is kept inactive, moved far along x and kept across scene loads, so a later
        // Init can clone it without it ever being seen.
        GameManager.Instance.savedJasmine.SetActive(false);
        GameManager.Instance.savedJasmine.transform.localPosition = new Vector3(3000,0,0);
        DontDestroyOnLoad(GameManager.Instance.savedJasmine);
    }
}
