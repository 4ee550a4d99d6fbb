/*
 * Plays the intro dialog as a coroutine. It fades in a dark mask, slides the character in, and
 * shows two timed lines, each with an animation and a clip. Then it reverses those steps, destroys
 * its own object and calls StartGame.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class PhotoBoothDesignDialogController : MonoBehaviour
{
    public Image mask;
    public Transform jasmine;
    public Transform dialog;
    public AudioClip audioClip1;
    public AudioClip audioClip2;
    void Start()
    {
       
    }

    public IEnumerator ShowDialog(){
        gameObject.SetActive(true);
        mask.gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        mask.color =  new Color(0,0,0,0);
        mask.DOFade(0.7f,0.5f);
        yield return jasmine.DOLocalMoveX(-1,0.75f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.25f);
        dialog.gameObject.SetActive(true);
        dialog.localScale = Vector3.zero;
        // This scale tween is not yielded, so the text, animation and sound start while the bubble
        // is still growing.
        dialog.DOScale(Vector3.one,0.25f).SetEase(Ease.OutBack).WaitForCompletion();
        dialog.GetComponentInChildren<TextMesh>().text = "What should I \nadd on the \nbackgrounds.";
        jasmine.GetComponentInChildren<Animator>().Play("jasmine_m1_whatshould");
        AudioManager.Instance.PlaySoundEffect(audioClip1);

        yield return new WaitForSeconds(2.5f);

        dialog.GetComponentInChildren<TextMesh>().text = "Haha, \nglitters for sure~";
        jasmine.GetComponentInChildren<Animator>().Play("jasmine_m1_hahaglitters");
        AudioManager.Instance.PlaySoundEffect(audioClip2);

        yield return new WaitForSeconds(2.5f);
        yield return dialog.DOScale(Vector3.zero,0.25f).SetEase(Ease.InBack).WaitForCompletion();
        yield return jasmine.DOLocalMoveX(-8,0.75f).SetDelay(0.25f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return mask.DOFade(0f,0.25f).WaitForCompletion();
        mask.gameObject.SetActive(false);
        // Destroy takes effect at the end of the frame, so the next line still runs inside this
        // coroutine.
        Destroy(gameObject);

        PhotoBoothDesignManager.Instance.StartGame();
    }
}
