/*
 * Plays a short intro before the dressup game. It dims the screen with a mask, slides the
 * character in and pops up a speech box whose text and sound change after four seconds. It then
 * reverses those steps, destroys its own object and calls DressupManager.StartGame. Everything
 * runs in one coroutine, so most steps wait for the tween or delay before them.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DressupDialogController : MonoBehaviour
{
    public Image mask;
    public Transform jasmine;
    public Transform dialog;
    public AudioClip audioClip1;
    public AudioClip audioClip2;
    private void Start()
    {

    }

    public IEnumerator ShowDialog()
    {

        gameObject.SetActive(true);

        mask.gameObject.SetActive(true);
        mask.transform.SetAsLastSibling();
        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.7f, 0.5f);

        yield return jasmine.DOLocalMoveX(-1, 0.75f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.25f);
        dialog.gameObject.SetActive(true);
        dialog.localScale = Vector3.zero;
        // This tween is not yielded, so the text and sound below start while the box is still
        // growing.
        dialog.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).WaitForCompletion();
        dialog.GetComponentInChildren<TextMesh>().text = "Like my makeup?" + '\n' + "My friends will" + '\n' + "come to my " + '\n' + "house in any " + '\n' + "minute.";
        AudioManager.Instance.PlaySoundEffect(audioClip1);
        jasmine.GetComponentInChildren<Animator>().Play("jasmine_m5_likemymakeup");
       
        yield return new WaitForSeconds(4);
        AudioManager.Instance.PlaySoundEffect(audioClip2);
        dialog.GetComponentInChildren<TextMesh>().text = "Hurry up to " + '\n' + "put on my " + '\n' + "awesome dress.";
        yield return new WaitForSeconds(2);

        yield return dialog.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack).WaitForCompletion();
        yield return jasmine.DOLocalMoveX(-8, 0.75f).SetDelay(0.25f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return mask.DOFade(0, 0.25f).WaitForCompletion();
        mask.gameObject.SetActive(false);
        // Destroy only takes effect at the end of the frame, so the StartGame call below still
        // runs.
        Destroy(gameObject);

        DressupManager.Instance.StartGame();
    }
}
