/*
 * Plays a scripted intro before play starts: it dims the screen, slides a character in, and shows
 * two timed speech lines with animations and sound clips. It then reverses all of that and calls
 * PropDesignManager.StartGame. ShowDialog is a coroutine, and each stage waits for the tween or
 * delay before it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PropDesignDialogController : MonoBehaviour
{
    public Image mask;
    public Transform jasmine;
    public Transform dialog;

    public AudioClip audioClip1;
    public AudioClip audioClip2;

    void Start()
    {
      
    }

    /// <summary>
    /// Takes about 7.5 s in all. The mask is moved to the last sibling so it draws over the rest of
    /// the UI.
    /// </summary>
    public IEnumerator  ShowDialog()
    {
        gameObject.SetActive(true);

        mask.gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.7f, 0.5f);

        yield return jasmine.DOLocalMoveX(-1,0.75f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.25f);

        dialog.gameObject.SetActive(true);
        dialog.localScale = Vector3.zero;
        // Not yielded, so the text and voice start while the bubble is still scaling up.
        dialog.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).WaitForCompletion();

        dialog.GetComponentInChildren<TextMesh>().text = "OK, the props are\nsuper important \nfor photo booth.";
        jasmine.GetComponentInChildren<Animator>().Play("jasmine_m2_oktheprops");
        AudioManager.Instance.PlaySoundEffect(audioClip1);

        yield return new WaitForSeconds(3.5f); 

        dialog.GetComponentInChildren<TextMesh>().text = "Let's make \ncool props.";
        jasmine.GetComponentInChildren<Animator>().Play("jasmine_m2_letsmake");
        AudioManager.Instance.PlaySoundEffect(audioClip2);

        yield return new WaitForSeconds(1.5f);

        yield return dialog.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack).WaitForCompletion();
        yield return jasmine.DOLocalMoveX(-8, 0.75f).SetDelay(0.25f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return mask.DOFade(0, 0.25f).WaitForCompletion();

        mask.gameObject.SetActive(false);
        // Destroy takes effect at the end of the frame, so the StartGame call below still runs.
        Destroy(gameObject);

        PropDesignManager.Instance.StartGame();
    }
}
