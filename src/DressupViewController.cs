/*
 * Dresses a character by loading PNG pictures from streaming assets into the SpriteRenderers of
 * its BodyPart, with one LoadTexture coroutine per picture. Init must run first: it picks the
 * BodyPart to dress and, when GameManager holds a saved character, swaps in a copy of it, keeping
 * the saved one's BodyPart so sprites it still shows are never freed. Each Change method builds a
 * path from the chosen index and starts its loads, then plays particles and a sound and shows the
 * finish button. Tops, bottoms and skirts also keep GameManager's index strings and the UI toggles
 * in step, with "0" meaning nothing chosen. Save stores a hidden, persistent copy half a second
 * later.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class DressupViewController : MonoBehaviour
{
    /// <summary>
    /// Parent whose first child is the character; Init replaces that child when a saved character
    /// exists.
    /// </summary>
    public Transform jamsime;

    [Header("Particle")]
    public ParticleSystem headwearParticle;
    public ParticleSystem neckParticle;
    public ParticleSystem earring_l_particle;
    public ParticleSystem earring_r_particle;
    public ParticleSystem topParticle;
    public ParticleSystem bottomParticle;
    public ParticleSystem shoeParticle;

    /// <summary>
    /// m_Part is the BodyPart being dressed. m_SavePart belongs to the saved character and stays
    /// null when there is none.
    /// </summary>
    BodyPart m_Part;
    BodyPart m_SavePart;

    /// <summary>
    /// One-based index of the chosen preset prop, as a string. Only ChangeProp sets it.
    /// </summary>
    string propIndex = "0";

    /// <summary>
    /// Local positions for the DIY prop picture, indexed by style minus one, so the 12 entries
    /// serve styles "1" to "12"; for example, style "9" uses index 8, (2.86, -1.4, -0.0001).
    /// </summary>
    Vector3[] m_diyPropPos =
    {
        new Vector3(03.320f,-0.7940f,-0.0001f),
        new Vector3(03.320f,-0.7940f,-0.0001f),
        new Vector3(03.380f,-0.4770f,-0.0001f),
        new Vector3(03.234f,-0.8120f,-0.0001f),
        new Vector3(03.019f,-0.7720f,-0.0001f),
        new Vector3(03.303f,-0.3970f,-0.0001f),
        new Vector3(03.477f,-0.3290f,-0.0001f),
        new Vector3(03.000f,-0.6800f,-0.0001f),
        new Vector3(02.860f,-1.4000f,-0.0001f),
        new Vector3(03.416f,-0.5080f,-0.0001f),
        new Vector3(03.370f,-0.4400f,-0.0001f),
        new Vector3(03.700f,-0.8600f,-0.0001f)
    };

    public void Init()
    {
        m_Part = jamsime.GetComponentInChildren<BodyPart>();
        if (GameManager.Instance.savedJasmine != null)
        {
            Destroy(jamsime.GetChild(0).gameObject);

            // Points at the saved character itself, not the copy. The copy's renderers reference
            // the same sprites, so CheckCanDestroySprite spares them.
            m_SavePart = GameManager.Instance.savedJasmine.GetComponentInChildren<BodyPart>(true);

            GameObject obj = Instantiate(GameManager.Instance.savedJasmine);
            m_Part = obj.GetComponentInChildren<BodyPart>(true);
            // Assigning transform.parent keeps the world position, so scale and local position are
            // reset afterwards.
            obj.transform.parent = jamsime;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.SetActive(true);

        }
        jamsime.gameObject.SetActive(false);

    }

    public IEnumerator InitAnim()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Looked up through jamsime, so the Animator found is on whichever child Init left there.
        jamsime.GetComponentInChildren<Animator>().Play("jasmine_standby_breath_2");
    }

    /// <summary>
    /// The DIY picture goes into diyPhotobooth and the stick into diyStick. When the DIY picture's
    /// load ends, whether or not it succeeded, the preset prop picture is freed, so the two never
    /// show together.
    /// </summary>
    public void ChangeDiyProp(GameManager.DiyProp diyProp)
    {
        // A propIndex of "0" means no preset prop is chosen; otherwise that prop's toggle (index
        // minus one) is turned off while a DIY prop is shown, so it can be picked again.
        if (!propIndex.Equals("0"))
        {
            (DressupManager.Instance.uiController.propIcons.GetChild(int.Parse(propIndex) - 1).GetComponent<Toggle>()).isOn = false;
        }

        m_Part.propParticle.Play();

        string url = "Module2/DIY/" + diyProp.style + "_" + diyProp.color + ".png";
        StartCoroutine(LoadTexture(url, m_Part.diyPhotobooth, (bool loaded) =>
        {
            DestroyDress(m_Part.photobooth);
        }));
        // Set at once, before the picture arrives; for example, style "3" gives index 2, (3.38,
        // -0.477, -0.0001). A style outside "1" to "12" throws.
        m_Part.diyPhotobooth.transform.localPosition = m_diyPropPos[(int.Parse(diyProp.style) - 1)];

        url = "Module2/Stick/" + diyProp.stick + ".png";
        StartCoroutine(LoadTexture(url, m_Part.diyStick));
        PlayPropAnim();
        DressupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    /// <summary>
    /// Turns off every DIY prop toggle, inactive ones included, and records the preset index. Once
    /// the preset picture's load ends, the DIY picture is freed.
    /// </summary>
    public void ChangeProp(string i)
    {
        foreach (var item in DressupManager.Instance.uiController.diyPropIcons.GetComponentsInChildren<Toggle>(true))
        {
            item.isOn = false;
        }

        propIndex = i;

        m_Part.propParticle.Play();

        string url = "Module5/photobooth/photobooth_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.photobooth, (bool loaded) =>
        {
            DestroyDress(m_Part.diyPhotobooth);
        }));
        DressupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
        PlayPropAnim();
    }

    /// <summary>
    /// propIndex is left as it was, so the next ChangeDiyProp still clears that preset toggle.
    /// </summary>
    public void CancelPropSelected()
    {
        DestroyDress(m_Part.photobooth);
        DestroyDress(m_Part.diyPhotobooth);
    }

    /// <summary>
    /// Random.value lies in 0 to 1, so roughly seven calls in ten go on. The dress trigger is reset
    /// so a pending one cannot fire after the prop one, and nothing is set while the props state
    /// already plays.
    /// </summary>
    void PlayPropAnim()
    {
        if (UnityEngine.Random.value > 0.7f)
        {
            return;
        }

        Animator animator = m_Part.GetComponentInChildren<Animator>();
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("jasmine_dressup_props"))
        {
            animator.ResetTrigger("DressTrigger");
            animator.SetTrigger("PropTrigger");
        }
    }

    /// <summary>
    /// Mirrors PlayPropAnim, with the dress and prop triggers swapped.
    /// </summary>
    void PlayDressAnim()
    {
        if (UnityEngine.Random.value > 0.7f)
        {
            return;
        }

        Animator animator = m_Part.GetComponentInChildren<Animator>();
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("jasmine_dressup_dress"))
        {
            animator.ResetTrigger("PropTrigger");
            animator.SetTrigger("DressTrigger");
        }
    }

    /// <summary>
    /// After a load, both renderers share one sprite. Freeing the left one destroys it, so the
    /// right renderer's check then finds no sprite.
    /// </summary>
    public void CancelEarrings()
    {
        DestroyDress(m_Part.earringL);
        DestroyDress(m_Part.earringR);
    }

    /// <summary>
    /// Only the left picture is loaded. When its load ends, the right renderer takes the same
    /// sprite, which is empty if the load failed. UpdateEarringsZ runs at once, before the picture
    /// arrives.
    /// </summary>
    public void ChangeEarrings(string i)
    {
        earring_l_particle.Play();
        earring_r_particle.Play();

        string url = "Module4/earrings/earrings_l_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.earringL, (bool loaded) =>
        {
            m_Part.earringR.sprite = m_Part.earringL.sprite;
        }));

        m_Part.UpdateEarringsZ();
        DressupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void CancelHeadwear()
    {
        DestroyDress(m_Part.headwear);
    }

    public void ChangeHeadwear(string i)
    {
        headwearParticle.Play();

        string url = "Module4/headwear/headwear_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.headwear));
        DressupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void CancelNecklace()
    {
        DestroyDress(m_Part.necklace);
    }

    public void ChangeNecklace(string i)
    {
        neckParticle.Play();

        string url = "Module4/necklace/necklace_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.necklace));
        DressupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    /// <summary>
    /// Left and right pictures share the index and load independently.
    /// </summary>
    public void ChangeShoe(string i)
    {
        shoeParticle.Play();

        string url = "Module5/shoes/shoes_l_" + i + ".png";
        // Each shoe's parent renderer, the bare foot, is hidden once its shoe picture's load ends,
        // whether or not it loaded.
        StartCoroutine(LoadTexture(url, m_Part.shoeL, (bool loaded) =>
        {
            m_Part.shoeL.transform.parent.GetComponent<SpriteRenderer>().enabled = false;
        }));
        url = "Module5/shoes/shoes_r_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.shoeR, (bool loaded) =>
        {
            m_Part.shoeR.transform.parent.GetComponent<SpriteRenderer>().enabled = false;
        }));
        DressupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    /// <summary>
    /// Ignored when the same top is picked again with no skirt on. Any skirt is cleared from its
    /// toggle and from GameManager. The bottom is reloaded because a skirt writes into the same
    /// renderers. With no bottom, every bottom piece is hidden and the bare hip and leg renderers
    /// are shown again. For example, with top "3" and skirt "5" on, choosing top "4" turns off
    /// skirt toggle 4, sets the skirt to "0" and loads top 4.
    /// </summary>
    public void ChangeTopCloth(string index)
    {
        if (GameManager.Instance.topClothIndex == index && GameManager.Instance.skirtClothIndex == "0")
        {
            return;
        }
        GameManager.Instance.topClothIndex = index;

        int skirtIndex = int.Parse(GameManager.Instance.skirtClothIndex);
        if (skirtIndex > 0)
        {
            DressupManager.Instance.uiController.skirIcons.GetChild(skirtIndex - 1).GetComponent<Toggle>().isOn = false;
            GameManager.Instance.skirtClothIndex = "0";
        }

        LoadTopCloth(index);
        if (GameManager.Instance.bottomClothIndex != "0")
        {
            LoadBottomCloth(GameManager.Instance.bottomClothIndex);
        }
        else
        {
            m_Part.clothBottom.gameObject.SetActive(false);
            m_Part.clothLegL.gameObject.SetActive(false);
            m_Part.clothLegR.gameObject.SetActive(false);
            m_Part.clothForeLegL.gameObject.SetActive(false);
            m_Part.clothForeLegR.gameObject.SetActive(false);
            m_Part.clothBelow.gameObject.SetActive(false);

            m_Part.clothBottom.transform.parent.GetComponent<SpriteRenderer>().enabled = true;
            m_Part.clothLegL.transform.parent.GetComponent<SpriteRenderer>().enabled = true;
            m_Part.clothLegR.transform.parent.GetComponent<SpriteRenderer>().enabled = true;
        }

        if (topParticle)
        {
            topParticle.Play();
        }
        DressupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
        PlayDressAnim();
    }

    /// <summary>
    /// The arms are shown at once. The body piece is shown, and the bare torso hidden, only when
    /// the body picture's load ends, even if it failed.
    /// </summary>
    void LoadTopCloth(string index)
    {
        string url;
        url = "Module5/cloth/top/cloth" + index + "_body.png";
        StartCoroutine(LoadTexture(url, m_Part.clothTop, (bool loaded) =>
        {
            m_Part.clothTop.transform.parent.GetComponent<SpriteRenderer>().enabled = false;
            m_Part.clothTop.gameObject.SetActive(true);
        }));

        url = "Module5/cloth/top/cloth" + index + "_arm_l.png";
        StartCoroutine(LoadTexture(url, m_Part.clothArmL));

        url = "Module5/cloth/top/cloth" + index + "_arm_r.png";
        StartCoroutine(LoadTexture(url, m_Part.clothArmR));

        m_Part.clothArmL.gameObject.SetActive(true);
        m_Part.clothArmR.gameObject.SetActive(true);
    }

    /// <summary>
    /// Mirrors ChangeTopCloth. With no top chosen, the bare torso is shown and the top and arm
    /// pieces hidden, since a skirt may have filled them.
    /// </summary>
    public void ChangeBottomCloth(string index)
    {
        if (GameManager.Instance.bottomClothIndex == index && GameManager.Instance.skirtClothIndex == "0")
        {
            return;
        }
        GameManager.Instance.bottomClothIndex = index;

        int skirtIndex = int.Parse(GameManager.Instance.skirtClothIndex);
        if (skirtIndex > 0)
        {
            DressupManager.Instance.uiController.skirIcons.GetChild(skirtIndex - 1).GetComponent<Toggle>().isOn = false;
            GameManager.Instance.skirtClothIndex = "0";
        }

        LoadBottomCloth(index);
        if (GameManager.Instance.topClothIndex != "0")
        {
            LoadTopCloth(GameManager.Instance.topClothIndex);
        }
        else
        {
            m_Part.clothTop.transform.parent.GetComponent<SpriteRenderer>().enabled = true;
            m_Part.clothTop.gameObject.SetActive(false);
            m_Part.clothArmL.gameObject.SetActive(false);
            m_Part.clothArmR.gameObject.SetActive(false);
        }

        DressupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();
        PlayDressAnim();
        if (bottomParticle)
        {
            bottomParticle.Play();
        }
    }

    /// <summary>
    /// Hip and legs always load. Fore-leg pictures exist only for bottom "1" and a below-hip
    /// picture only for "4" and "8"; for any other index those renderers are freed.
    /// </summary>
    void LoadBottomCloth(string index)
    {
        string url = "Module5/cloth/bottoms/cloth" + index + "_hip.png";
        StartCoroutine(LoadTexture(url, m_Part.clothBottom, (bool loaded) =>
        {
            m_Part.clothBottom.gameObject.SetActive(true);
            m_Part.clothBottom.transform.parent.GetComponent<SpriteRenderer>().enabled = false;
        }));

        url = "Module5/cloth/bottoms/cloth" + index + "_leg_l.png";
        StartCoroutine(LoadTexture(url, m_Part.clothLegL, (bool loaded) =>
        {
            m_Part.clothLegL.transform.parent.GetComponent<SpriteRenderer>().enabled = false;
            m_Part.clothLegL.gameObject.SetActive(true);
        }));

        url = "Module5/cloth/bottoms/cloth" + index + "_leg_r.png";
        StartCoroutine(LoadTexture(url, m_Part.clothLegR, (bool loaded) =>
        {
            m_Part.clothLegR.transform.parent.GetComponent<SpriteRenderer>().enabled = false;
            m_Part.clothLegR.gameObject.SetActive(true);
        }));

        if (index == "1")
        {
            url = "Module5/cloth/bottoms/cloth" + index + "_foreleg_l.png";
            StartCoroutine(LoadTexture(url, m_Part.clothForeLegL));

            url = "Module5/cloth/bottoms/cloth" + index + "_foreleg_r.png";
            StartCoroutine(LoadTexture(url, m_Part.clothForeLegR));

            m_Part.clothForeLegL.gameObject.SetActive(true);
            m_Part.clothForeLegR.gameObject.SetActive(true);
        }
        else
        {
            DestroyDress(m_Part.clothForeLegL);
            DestroyDress(m_Part.clothForeLegR);
        }

        if (index == "4" || index == "8")
        {
            url = "Module5/cloth/bottoms/cloth" + index + "_blow_hip.png";
            StartCoroutine(LoadTexture(url, m_Part.clothBelow));

            m_Part.clothBelow.gameObject.SetActive(true);
        }
        else
        {
            DestroyDress(m_Part.clothBelow);
        }
    }

    /// <summary>
    /// Picking the current skirt again only resets the top and bottom indices to "0" and returns,
    /// leaving every picture as it is. Otherwise the top and bottom toggles are turned off but
    /// their indices are kept, so a later ChangeTopCloth reloads the stored bottom. For example,
    /// with top "3" and bottom "2" stored, wearing skirt "5" and then picking top "4" reloads
    /// bottom 2.
    /// </summary>
    public void ChangeSkirt(string i)
    {
        if (GameManager.Instance.skirtClothIndex == i)
        {
            GameManager.Instance.topClothIndex = "0";
            GameManager.Instance.bottomClothIndex = "0";
            return;
        }
        GameManager.Instance.skirtClothIndex = i;

        int topIndex = int.Parse(GameManager.Instance.topClothIndex);
        if (topIndex > 0)
        {
            DressupManager.Instance.uiController.dressTopIcons.GetChild(topIndex - 1).GetComponent<Toggle>().isOn = false;
        }

        int bottomIndex = int.Parse(GameManager.Instance.bottomClothIndex);
        if (bottomIndex > 0)
        {
            DressupManager.Instance.uiController.dressBottomIcons.GetChild(bottomIndex - 1).GetComponent<Toggle>().isOn = false;
        }

        string url = "Module5/skirt/dress" + i + "_body.png";
        // The skirt body reuses the top renderer. The bare torso and legs are hidden, and the
        // particles play, only once this load ends.
        StartCoroutine(LoadTexture(url, m_Part.clothTop, (bool loaded) =>
        {
            m_Part.clothTop.gameObject.SetActive(true);

            m_Part.clothTop.transform.parent.GetComponent<SpriteRenderer>().enabled = false;
            m_Part.clothLegL.transform.parent.GetComponent<SpriteRenderer>().enabled = false;
            m_Part.clothLegR.transform.parent.GetComponent<SpriteRenderer>().enabled = false;

            if (topParticle)
            {
                topParticle.Play();
            }
            if (bottomParticle)
            {
                bottomParticle.Play();
            }
        }));

        url = "Module5/skirt/dress" + i + "_arm_l.png";
        // Shown only if the skirt has an arm picture that loaded.
        StartCoroutine(LoadTexture(url, m_Part.clothArmL, (bool loaded) =>
        {
            m_Part.clothArmL.gameObject.SetActive(loaded);
        }));

        url = "Module5/skirt/dress" + i + "_arm_r.png";
        StartCoroutine(LoadTexture(url, m_Part.clothArmR, (bool loaded) =>
        {
            m_Part.clothArmR.gameObject.SetActive(loaded);
        }));

        url = "Module5/skirt/dress" + i + "_hip.png";
        StartCoroutine(LoadTexture(url, m_Part.clothBottom, (bool loaded) =>
        {
            m_Part.clothBottom.gameObject.SetActive(loaded);
            m_Part.clothBottom.transform.parent.GetComponent<SpriteRenderer>().enabled = false;
        }));
        // Only skirts "7" and "11" have a below-hip picture.
        if (i == "7" || i == "11")
        {
            url = "Module5/skirt/dress" + i + "_blow_hip.png";
            StartCoroutine(LoadTexture(url, m_Part.clothBelow, (bool loaded) =>
            {
                m_Part.clothBelow.gameObject.SetActive(loaded);
            }));
        }
        else
        {
            DestroyDress(m_Part.clothBelow);
        }

        // These are freed at once, while the bare legs stay visible until the body load ends.
        DestroyDress(m_Part.clothForeLegL);
        DestroyDress(m_Part.clothForeLegR);
        DestroyDress(m_Part.clothLegL);
        DestroyDress(m_Part.clothLegR);
       
        DressupManager.Instance.uiController.ShowFinishBtn();
        GamePageManager.gamePageInstance.PlayRandomSound();

        // For skirts "1", "2", "9" and "12", no dress animation starts. If the dress state is
        // playing, the breath trigger is set instead.
        string[] special = new string[] { "1", "2", "9", "12" };
        for (int j = 0; j < special.Length; j++)
        {
            if (i == special[j])
            {
                Animator animator = jamsime.GetComponentInChildren<Animator>();
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("jasmine_dressup_dress"))
                {
                    animator.SetTrigger("BreathTrigger");
                }
                return;
            }
        }

        PlayDressAnim();
    }

    /// <summary>
    /// Uses the prop animation and BodyPart's own particle, not a field of this class.
    /// </summary>
    public void ChangeHandwear(string i)
    {
        string url = "Module5/handwear/shoulian_" + i + ".png";
        StartCoroutine(LoadTexture(url, m_Part.handwear));
        m_Part.handwearParticle.Play();
        DressupManager.Instance.uiController.ShowFinishBtn();
       GamePageManager.gamePageInstance.PlayRandomSound();
        PlayPropAnim();
    }

    public void CancelHandwear()
    {
        DestroyDress(m_Part.handwear);
    }

    /// <summary>
    /// Frees the picture's texture and sprite, or only detaches it while the saved character still
    /// shows it. The renderer keeps a freed sprite's reference; a later load or an empty check
    /// clears it.
    /// </summary>
    void DestroyDress(SpriteRenderer render)
    {
        if (render.sprite && render.sprite.texture && CheckCanDestroySprite(render.sprite))
        {
            // The texture is freed first, because it is reached through the sprite.
            DestroyImmediate(render.sprite.texture, false);
            DestroyImmediate(render.sprite, false);
        }
        else if (render.sprite)
        {
            render.sprite = null;
        }
    }

    /// <summary>
    /// Loads streamingAssetPath plus url. When the request ends, sr's old sprite is freed, or only
    /// detached if it is packed or still shown by the saved character. This happens even when the
    /// new load fails, so a failure leaves sr empty. On success, a sprite is made covering the
    /// whole texture, pivoted at its centre at 100 pixels per unit, and the texture is named after
    /// url. The callback, if given, gets true or false.
    /// </summary>
    IEnumerator LoadTexture(string url, SpriteRenderer sr, Action<bool> callBack = null)
    {
        WWW www;

            www = new WWW(FileUtil.streamingAssetPath + url);

        yield return www;

        if (www.isDone)
        {
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture && CheckCanDestroySprite(sr.sprite))
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            else if (sr.sprite)
            {
                sr.sprite = null;
            }

            if (www.error == null || www.error.Length == 0)
            {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.filterMode = FilterMode.Bilinear;
                tex.anisoLevel = 4;
                sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * .5F, 100, 0, SpriteMeshType.FullRect);
                tex.name = url;

                if (callBack != null)
                {
                    callBack(true);
                }
            }
            else
            {
                MonoBehaviour.print(www.error);
                if (callBack != null)
                {
                    callBack(false);
                }
            }
        }

        www.Dispose();
    }

    /// <summary>
    /// Returns false only while the saved character still shows sp; with no saved character, any
    /// sprite may be freed.
    /// </summary>
    bool CheckCanDestroySprite(Sprite sp)
    {
        if (m_SavePart != null)
        {
            return !m_SavePart.CheckSameSprite(sp);
        }
        return true;
    }

    /// <summary>
    /// The old saved copy is destroyed before the new one is made. The breath trigger is set now,
    /// and the copy is taken 0.5 s later.
    /// </summary>
    public void Save()
    {

        if(GameManager.Instance.savedJasmine != null)
        {
            Destroy(GameManager.Instance.savedJasmine);
        }

        m_Part.GetComponentInChildren<Animator>().SetTrigger("BreathTrigger");

        StartCoroutine(_DelaySave());
    }

    IEnumerator _DelaySave(){
        yield return new WaitForSeconds(0.5f);
        GameManager.Instance.savedJasmine = Instantiate(m_Part.gameObject);
        (GameManager.Instance.savedJasmine).name = "jasmine";
        GameManager.Instance.savedJasmine.SetActive(false);
        // Kept inactive, far off at x 3000, and across scene loads. Init later instantiates a copy
        // of it and resets that copy's local position.
        GameManager.Instance.savedJasmine.transform.localPosition = new Vector3(3000, 0, 0);

        DontDestroyOnLoad(GameManager.Instance.savedJasmine);
    }

}
