/*
 * Runs a two-sided curtain-hanging sequence, left side first and then right. Each drop handler
 * marks the slot it hit, removes or hides the dragged tool, and unlocks the next item in
 * currentBottomBar by enabling its drag, whitening its icon and starting a looping pulse. Item3
 * starts a screwdriver step: StartScrewdriver moves the screwdriver onto the nail, and
 * OnClickScrewdriver needs three clicks before it returns. Item4 enables a bone collider, and
 * OnHangOver counts finished hangs, moving to the right bar after the first and zooming out after
 * the second. Init must run before any handler because it sets currentBottomBar.
 */
using UnityEngine;
using System.Collections;
using Bone2D;
using UnityEngine.UI;
using DG.Tweening;

public class HangCurtainViewController : MonoBehaviour
{
    public Transform content;
    public Armature pb;
    public Transform boneLeft;
    public Transform boneRight;
    public Transform screwdriver;
    [HideInInspector]
    public Transform currentBottomBar;
    public ParticleSystem particleLeft;
    public ParticleSystem particleRight;
    public Sprite huangedJiazi;
    /// <summary>
    /// Counts Item2 placements on the current side; reaching exactly 2 unlocks Item3, and
    /// StartNextCurtain resets it for the right side.
    /// </summary>
    int m_item2Count;
    /// <summary>
    /// Counts finished screwdriver sequences on the current side; the second one unlocks Item4.
    /// </summary>
    int m_item3Count;

    /// <summary>
    /// Clicks on the screwdriver for the screw in progress; StartScrewdriver resets it and the
    /// third click ends the sequence.
    /// </summary>
    int m_clickScrewdriverCount;
    /// <summary>
    /// Tool whose screw sequence is running, read later inside the tween callbacks of
    /// OnClickScrewdriver.
    /// </summary>
    CollisionTriggerTool m_currentTool;

    /// <summary>
    /// Number of finished hangs: 0 picks the left bone in OnItem4ToolHover, and any other value
    /// picks the right one.
    /// </summary>
    int m_hangCount;

    public SpriteRenderer jiazi_L;
    public SpriteRenderer jiazi_R;

    void Start()
    {
        // Lowers each bone by 0.5 local units on startup.
        var pos = boneLeft.localPosition;
        pos.y-=0.5f;
        boneLeft.localPosition = pos;

        pos = boneRight.localPosition;
        pos.y-=0.5f;
        boneRight.localPosition = pos;


    }

    /// <summary>
    /// Handlers look up their next item under currentBottomBar, so this must run before any drop is
    /// handled.
    /// </summary>
    public void Init(){
        currentBottomBar = PhotoBoothDesignManager.Instance.uiController.bottomBarLeft;
        ShowLeft();
    }

    public void ShowLeft(){
        // Pans the content and zooms to 1.5x over one second; ShowRight only mirrors the x offset
        // and keeps the zoom.
        content.DOLocalMove(new Vector3(1.77f,-2.76f,0f), 1f);
        content.DOScale(1.5f, 1f);
    }

    public void ShowRight(){
        content.DOLocalMove(new Vector3(-1.77f,-2.76f,0f), 1f);
    }

    public void ShowNormal(){
        content.DOScale(1f, 1f);
        // The finish button appears only after the pan back to the origin completes.
        content.DOLocalMove(new Vector3(0f,0f,0f), 1f).OnComplete(()=>{
            PhotoBoothDesignManager.Instance.uiController.ShowFinishBtn();
        });
    }

    public void OnItem1ToolHover(CollisionTriggerTool tool){
        Collider2D collider = tool.currentCollider;
        // Disabling the collider stops a second drop on the same slot, and enabling the sprite
        // shows the placed item.
        collider.enabled = false;
        collider.GetComponent<SpriteRenderer>().enabled = true;

        Destroy(tool.GetComponent<UGUIDrag>().dragTarget.gameObject);
        tool.draggingTip.SetActive(false);
        Destroy(tool.gameObject);
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place");

        //enable next item 
        Transform item2 = currentBottomBar.FindChild("Item2");
        item2.GetComponent<UGUIDrag>().enabled = true;
        item2.FindChild("default").GetComponent<Image>().color = Color.white;
        item2.DOScale(0.95f,0.75f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.Linear);


        item2 = currentBottomBar.FindChild("Item2_1");
        item2.GetComponent<UGUIDrag>().enabled = true;
        item2.FindChild("default").GetComponent<Image>().color = Color.white;
        item2.DOScale(0.9f,0.75f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.Linear);
        
    }

    public void OnItem2ToolHover(CollisionTriggerTool tool){
        Collider2D collider = tool.currentCollider;
        SpriteRenderer spriteRenderer = collider.GetComponent<SpriteRenderer>();
        // An enabled sprite means this slot is already filled, so the drop is ignored and the tool
        // and the count stay unchanged.
        if(spriteRenderer.enabled){
            return;
        }
        tool.draggingTip.SetActive(false);

        spriteRenderer.enabled = true;

        Destroy(tool.GetComponent<UGUIDrag>().dragTarget.gameObject);
        tool.draggingTip.SetActive(false);
        Destroy(tool.gameObject);
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
        m_item2Count++;
        // Uses an exact match, so the unlock runs once: the second placement makes the count 2,
        // and any later one passes over it.
        if(m_item2Count ==2){
             //enable next item 
            Transform item3 = currentBottomBar.FindChild("Item3");
            item3.GetComponent<UGUIDrag>().enabled = true;
            item3.FindChild("default").GetComponent<Image>().color = Color.white;
            item3.DOScale(0.9f,0.75f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.Linear);
        }
    }

    public void OnItem3ToolHover(CollisionTriggerTool tool){
        m_currentTool = tool;
        Collider2D collider = tool.currentCollider;
        // The tool is kept for reuse; only the hint child named after the hit collider is removed.
        Destroy(tool.draggingTip.transform.FindChild(collider.name).gameObject);
        StartCoroutine(StartScrewdriver(collider.transform,tool));
    }

    /// <summary>
    /// Each click turns the screwdriver 100 degrees over 0.7 s. The collider stays off during the
    /// turn so clicks cannot overlap, and it comes back on unless this was the third click. After
    /// the third click (300 degrees in all), the screwdriver flies to the tool's drag target and
    /// hides.
    /// </summary>
    public void OnClickScrewdriver(){
        if (screwdriver.childCount>0) {
            screwdriver.GetChild(0).gameObject.SetActive(false);
        }
        AudioManager.Instance.PlaySoundEffect("Tools/LiftingJack");
        screwdriver.GetComponent<Collider2D>().enabled = false;
        screwdriver.DOLocalRotate(new Vector3(0, 0, screwdriver.localEulerAngles.z-100), 0.7f).OnComplete(()=>{
            m_clickScrewdriverCount++;
            if(m_clickScrewdriverCount>=3){
                screwdriver.DOMove(m_currentTool.drager.dragTarget.position,0.5f).OnComplete(()=>{

                    screwdriver.gameObject.SetActive(false);
                    //show the tool's images again
                    ShowOrHideImage(m_currentTool.transform, true);
                    m_item3Count++;
                    // Two screws per side: after the second, the tool's drag component and pulse
                    // are removed, its icon goes half transparent, and Item4 is unlocked.
                    if(m_item3Count==2){
                        //disable the tool tip
                        Destroy(m_currentTool.drager);
                        DOTween.Kill(m_currentTool.transform);
                        m_currentTool.transform.FindChild("default").GetComponent<Image>().color = new Color(1f,1f,1f,0.5f);
                         //enable the next item (nail)
                        Transform item4 = currentBottomBar.FindChild("Item4");
                        item4.GetComponent<UGUIDrag>().enabled = true;
                        item4.FindChild("default").GetComponent<Image>().color = Color.white;
                        item4.DOScale(0.9f,0.75f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.Linear);
                    }
                });
            }else{
                screwdriver.GetComponent<Collider2D>().enabled = true;
            }
        });
    }

    /// <summary>
    /// Resets the click count and destroys the nail's collider so it cannot be targeted again.
    /// Hides the tool's images, places the screwdriver at the drag target with z at -1, and moves
    /// it to the nail.
    /// </summary>
    IEnumerator StartScrewdriver(Transform nail,CollisionTriggerTool tool){
        m_clickScrewdriverCount = 0;
        Destroy(nail.GetComponent<Collider2D>());
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
        ShowOrHideImage(tool.drager.dragTarget,false);
        ShowOrHideImage(tool.transform,false);
        tool.draggingTip.SetActive(false);
        screwdriver.localRotation = Quaternion.identity;
        screwdriver.gameObject.SetActive(true);
        Vector3 worldPos = tool.drager.dragTarget.position;
        worldPos.z=-1f;
        screwdriver.transform.position = worldPos;
        yield return screwdriver.DOLocalMove(nail.localPosition,0.25f).WaitForCompletion();

        nail.localScale = Vector3.one*0.5f;
        // The collider is enabled only after the move finishes, so clicks cannot start while the
        // screwdriver is still travelling.
        screwdriver.GetComponent<Collider2D>().enabled = true;
        if (screwdriver.childCount>0) {
            screwdriver.GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Toggles every Image in the hierarchy, including the root's own; the GameObjects stay active.
    /// </summary>
    void ShowOrHideImage(Transform tran,bool enable){
        Image[] images = tran.GetComponentsInChildren<Image>();
        foreach (var item in images) {
            item.enabled = enable;
        }

    }
 
    public void OnItem4ToolHover(CollisionTriggerTool tool){
        Collider2D collider = tool.currentCollider;
        collider.GetComponent<SpriteRenderer>().enabled = true;

        Destroy(tool.GetComponent<UGUIDrag>().dragTarget.gameObject);
        tool.draggingTip.SetActive(false);
        Destroy(tool.gameObject);
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
        if(m_hangCount==0){
            boneLeft.GetComponent<Collider2D>().enabled = true;
            boneLeft.GetComponent<HangBoneTool>().dragTip.SetActive(true);
        }else{
            boneRight.GetComponent<Collider2D>().enabled = true;
            boneRight.GetComponent<HangBoneTool>().dragTip.SetActive(true);
        }
        
    }

    /// <summary>
    /// The first call finishes the left side and schedules the right; the second finishes the right
    /// and zooms out. Later calls only raise the count.
    /// </summary>
    public void OnHangOver(){
        m_hangCount++;
        if(m_hangCount==1){
            PhotoBoothDesignManager.Instance.uiController.HideBottomBarLeft();
            particleLeft.Play();
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");
            jiazi_L.sprite = huangedJiazi;
            StartCoroutine(StartNextCurtain());
        }else if(m_hangCount==2){
            PhotoBoothDesignManager.Instance.uiController.HideBottomBarRight();
            particleRight.Play();
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");
            jiazi_R.sprite = huangedJiazi;
            StartCoroutine(ShowComplete());
        }
        


    }

    IEnumerator StartNextCurtain(){
        // The counters are reset before the right side begins, so its thresholds of two count from
        // zero again.
        m_item2Count = 0;
        m_item3Count = 0;

        yield return new WaitForSeconds(1f);
        ShowRight();

        yield return new WaitForSeconds(0.75f);
        // After a 1 s pause and a 0.75 s pan, the right bar is shown and becomes the bar the
        // handlers unlock items in.
        PhotoBoothDesignManager.Instance.uiController.ShowBottomBarRight();
        currentBottomBar = PhotoBoothDesignManager.Instance.uiController.bottomBarRight;

    }

    IEnumerator ShowComplete(){
        yield return new WaitForSeconds(1f);
        ShowNormal();
    }
}
