/*
 * Handles the single press of the home play button. It blocks further clicks, plays sound,
 * particles and a shrink on the inner ButtonPlay, then after 1.2 seconds spawns the Loading prefab
 * aimed at StoryPage.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class HomePagePlayButtonController : MonoBehaviour, IPointerClickHandler
{
    public ParticleSystem playParticle;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Disabling the component and the Button keeps repeat clicks from scheduling NextScene
        // more than once during the wait.
        enabled = false;
        GetComponent<UnityEngine.UI.Button>().interactable = false;

        AudioManager.Instance.PlaySoundEffect("UI/tap_pointout");

        // The touch-scale component is removed first, and the button is then tweened back to scale
        // one.
        Destroy(GetComponent<UITouchScale>());
        transform.DOScale(Vector3.one, 0.2f);

        if (playParticle) {
            playParticle.Play();
        }

        Destroy(transform.GetComponentInChildren<DG.Tweening.DOTweenAnimation>());
        transform.FindChild("ButtonPlay").DOScale(0, 0.5f).SetDelay(0.5f).SetEase(DG.Tweening.Ease.InCirc);

        Invoke("NextScene", 1.2f);
    }

    void NextScene()
    {
        Loading load = Instantiate(Resources.Load<Loading>("Loading"));
        load.nextScene = "StoryPage";
    }

}
