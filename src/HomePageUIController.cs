/*
 * Controls the home screen UI. Start records each element's designed anchored position, moves the
 * side buttons and logo out of place and hides the play button. ShowLogo tweens the logo back,
 * starts an endless bob and returns the side buttons. ShowAnim then pops in the play button. The
 * remaining public methods are click handlers that open popups or the privacy page. The audio
 * toggle stores its state in PlayerPrefs under "audio", where 1 is sound on and 0 is muted.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class HomePageUIController : MonoBehaviour
{

    public RectTransform logo;
    public RectTransform btnPlay;
    public RectTransform btnAudio;
    public RectTransform btnShop;
    public RectTransform btnSound;
    public RectTransform btnPrivacy;
    public RectTransform btnRateus;

    private Vector2 m_logoPos;
    private Vector2 m_shopPos;
    private Vector2 m_soundPos;
    private Vector2 m_privacyPos;
    private Vector2 m_rateUsPos;

    void Start()
    {
        // These must be saved before the offsets below, because ShowLogo tweens each element back
        // to these values.
        m_logoPos = logo.anchoredPosition;
        m_shopPos = btnShop.anchoredPosition;
        m_soundPos = btnSound.anchoredPosition;
        m_privacyPos = btnPrivacy.anchoredPosition;
        m_rateUsPos = btnRateus.anchoredPosition;
        btnSound.anchoredPosition += Vector2.up * 200;
        btnPrivacy.anchoredPosition += Vector2.up * 200;

        btnShop.anchoredPosition += Vector2.left * 200;
        // Rate Us starts from the shop button's shifted spot, not 200 left of its own, and slides
        // back to its own saved position.
        btnRateus.anchoredPosition = btnShop.anchoredPosition;

        // Only y changes; ShowLogo later tweens the logo from 147 back to its saved y.
        logo.anchoredPosition = new Vector2(logo.anchoredPosition.x, 147);
        btnPlay.localScale = Vector3.zero;
        btnPlay.gameObject.SetActive(false);
        int isSoundOn = PlayerPrefs.GetInt("audio", 1);
        // The toggle is on when muted: a stored 1 (sound on) gives isOn false.
        btnAudio.GetComponent<Toggle>().isOn = isSoundOn == 0;
        // The listener is added after isOn is set, so the initial assignment does not run
        // OnAudioChange.
        btnAudio.GetComponent<Toggle>().onValueChanged.AddListener(OnAudioChange);
    }

    public void OnClickShop()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Transform iapPopUp = Instantiate<Transform>(Resources.Load<Transform>("IapPopUp"));
        // The popup is parented to the object tagged Canvas, then scale and position are reset so
        // it sits centred at normal size.
        iapPopUp.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        iapPopUp.localScale = Vector3.one;
        iapPopUp.localPosition = new Vector3(0, 0, 0);
    }

    private void OnAudioChange(bool muted)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Setting the value it already has does not raise onValueChanged again, so this cannot
        // recurse.
        btnAudio.GetComponent<Toggle>().isOn = muted;
        PlayerPrefs.SetInt("audio", muted ? 0 : 1);
        // Muting goes through the global listener volume; LaunchManager restores it from the same
        // "audio" key at startup.
        AudioListener.volume = muted ? 0 : 1;
        PlayerPrefs.Save();
    }

    public void ShowLogo()
    {
        AudioManager.Instance.PlayMusic("InGame/Title");
        logo.DOAnchorPosY(m_logoPos.y, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            logo.GetComponentInChildren<Animator>().Play("LogoShow");
            // Loops without end, moving between the rest y and 10 units above it every 1.25 s.
            logo.DOAnchorPosY(m_logoPos.y + 10, 1.25f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            btnPrivacy.DOAnchorPos(m_privacyPos, 0.5f);
            btnSound.DOAnchorPos(m_soundPos, 0.5f);
            btnShop.DOAnchorPos(m_shopPos, 0.5f);
            btnRateus.DOAnchorPos(m_rateUsPos, 0.5f);
        });
    }

    public void ShowPrivacy()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Application.OpenURL("http://www.studio.example/privacy/");
    }

    public void ShowRateus()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        RateUsPopUp rateUs = Instantiate<RateUsPopUp>(Resources.Load<RateUsPopUp>("RateUsPopUp"));
        rateUs.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        rateUs.transform.localScale = Vector3.one;
        rateUs.transform.localPosition = new Vector3(0, 0, 0);
    }

    public System.Collections.IEnumerator ShowAnim()
    {
        yield return new WaitForSeconds(0.25f);
        // Start left it inactive at scale zero, so it is shown here and grows to 1.
        btnPlay.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/show");
        btnPlay.transform.DOScale(1, 0.75f).SetEase(Ease.OutBack);
    }
}
