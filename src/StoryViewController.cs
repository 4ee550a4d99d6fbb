/*
 * Plays the intro comic. Awake stores each panel's designed position and moves the panel to a
 * start point off screen. ShowComic slides the panels back on a timed schedule and then walks the
 * character in. StartDialog then plays two voiced lines before Over loads the map through the
 * Loading prefab. Both the skip button and the natural end go through Over, whose enabled check
 * lets the scene load only once.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
public class StoryViewController : MonoBehaviour
{
    public Transform jasmine;
    public Transform btnSkip;
    public Transform comic1;
    public Transform comic2;
    public Transform comic3;
    public Transform comic4;
    public Transform dialogTex;
    public AudioClip story1;
    public AudioClip story2;

    private Vector3 m_Comic1;
    private Vector3 m_Comic2;
    private Vector3 m_Comic3;
    private Vector3 m_Comic4;
    void Awake()
    {
        btnSkip.localScale = Vector3.zero;
        // The positions set in the scene are kept as tween targets before they are overwritten
        // below.
        m_Comic1 = comic1.localPosition;
        m_Comic2 = comic2.localPosition;
        m_Comic3 = comic3.localPosition;
        m_Comic4 = comic4.localPosition;

        comic1.localPosition = new Vector3(-6.5f,2.82f,0f);
        comic2.localPosition = new Vector3(6f,3.86f,0f);
        comic3.localPosition = new Vector3(7.5f,0.74f,0f);
        comic4.localPosition = new Vector3(0,-11f,0);
    }
    public void ShowComic()
    {
        AudioManager.Instance.PlaySoundEffect("Comic/1",1,0.5f);       
        // The panels arrive at 0.5, 3.5, 5.5 and 8.5 s, each moving for 1 s. The skip button
        // appears at 5 s, and the character starts moving at 14 s.
        comic1.DOLocalMove(m_Comic1,1f).SetDelay(0.5f);

        AudioManager.Instance.PlaySoundEffect("Comic/2",1,3.5f);
        comic2.DOLocalMove(m_Comic2,1f).SetDelay(3.5f);

        AudioManager.Instance.PlaySoundEffect("Comic/3",1,5.5f);
        comic3.DOLocalMove(m_Comic3,1f).SetDelay(5.5f);

        AudioManager.Instance.PlaySoundEffect("Comic/4",1,8.5f);
        comic4.DOLocalMove(m_Comic4,1f).SetDelay(8.5f);

        AudioManager.Instance.PlaySoundEffect("Comic/5",1,11.2f);
        jasmine.DOLocalMoveX(-1.55f,0.75f).SetDelay(14f).OnComplete(() =>
        {
            StartCoroutine(StartDialog());
        });
        btnSkip.DOScale(0.75f,0.5f).SetEase(Ease.OutBack).SetDelay(5f);
    }

    IEnumerator StartDialog()
    {
        Animator ani = jasmine.GetComponentInChildren<Animator>();
        yield return new WaitForSeconds(0.25f);
        dialogTex.gameObject.SetActive(true);
        dialogTex.localScale = Vector3.zero;
        dialogTex.DOScale(1f,0.25f).SetEase(Ease.OutBack);
        TextMesh text = dialogTex.GetComponentInChildren<TextMesh>();
        text.text = "Tonight will \nbe unforgettable.";

        AudioManager.Instance.PlaySoundEffect(story1,1f, 0f);
        ani.Play("jasmine_comic_tonightwillbe");
        yield return new WaitForSeconds(2.75f);
        text.text = "Time to \nstart preparation.";

        AudioManager.Instance.PlaySoundEffect(story2,1,0f);
        ani.Play("jasmine_comic_timetostart");
        yield return new WaitForSeconds(1.5f);
        // SetSpeedBased makes 5 a speed in units per second rather than a duration, so the exit
        // takes as long as the distance to x = 8.3 requires.
        jasmine.DOLocalMoveX(8.3f,5f).SetSpeedBased();
        dialogTex.DOScale(0f,0.25f).SetEase(Ease.InBack).OnComplete(()=> 
        {
            Destroy(dialogTex.gameObject);
        });
        // From the character's arrival to Over takes 0.25 + 2.75 + 1.5 + 1.5 = 6 s.
        yield return new WaitForSeconds(1.5f);
        Over();
    }

    IEnumerator SetMaskColor(Color32 color, float delay)
    {
        yield return new WaitForSeconds(delay);
        Camera.main.backgroundColor = color;
    }

    void Over()
    {
        if(enabled)
        {
            // StopAllCoroutines halts coroutines running on the AudioManager component, not on
            // this one.
            AudioManager.Instance.StopAllCoroutines();
            enabled = false;
            Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
            loading.nextScene = "MapPage";
        }
    }
    public void OnSkip()
    {
        if(enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1f,0f);  
            Over();
        }
    }
}
