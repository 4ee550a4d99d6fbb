/*
 * Holds the scene's singleton and links the intro dialog, the design view, the curtain-hanging
 * view and the UI. OnLoadingRemoved starts the dialog, the dialog calls StartGame, and
 * StartHangCurtain cross-fades through a white mask into the hanging view.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PhotoBoothDesignManager : GamePageManager
{
    public static PhotoBoothDesignManager Instance;
    [Space]
    public PhotoBoothDesignViewController viewController;
    public HangCurtainViewController hangViewController;
    public PhotoBoothDesignUIController uiController;
    public PhotoBoothDesignDialogController dialogController;

    public Image mask;

    void Awake(){
        // Set in Awake so other components can reach Instance from their Start or later calls.
        Instance = this;
       
    }

    protected override void Init()
    {
      
    }

    protected override void OnLoadingRemoved()
    {
        dialogController.StartCoroutine(dialogController.ShowDialog());
        ModuleManager.Instance.EnterModule("dailycare1.0_core_diy_photobooth", false);
    }

    public void StartGame(){
        viewController.gameObject.SetActive(true);
        hangViewController.gameObject.SetActive(false);
        viewController.Init();

        //show ui
        Invoke("ShowUI",0.5f);
    }

    void ShowUI(){
        uiController.ShowFirstIconBar();
    }

    public void StartHangCurtain(){
        AudioManager.Instance.PlaySoundEffect("Audio/12 - Looks cool");
        // An IndexOf of 0 means the string starts with this prefix; only then is the right bone's
        // offsetY set to 0.08.
        if(GameManager.Instance.pb.IndexOf("Pb/pb2_")==0){
            hangViewController.boneRight.GetComponent<HangBoneTool>().offsetY = 0.08f;
        }
        // The design view's texture is copied onto the hanging view before that view is destroyed.
        hangViewController.pb.ChangeSpriteMesh("pb1_1",viewController.pbSprite.sprite.texture);
        mask.color = new Color(1f,1f,1f,0);
        mask.gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        // The views are swapped while the mask is fully opaque. Init runs only after the fade-out
        // ends, once the left bar has been shown.
        mask.DOFade(1f,0.5f).OnComplete(()=>{
            Destroy(viewController.gameObject);
                hangViewController.gameObject.SetActive(true);
                mask.DOFade(0f,0.5f).OnComplete(()=>{
                    mask.gameObject.SetActive(false);
                uiController.ShowBottomBarLeft();
                hangViewController.Init();
            });
        });
    }

    protected override void OnUnlockAds()
    {
        uiController.UnlockIcons();
    }



}
