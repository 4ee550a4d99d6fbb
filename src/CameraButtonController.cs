/*
 * When the button is clicked, plays a camera sound and opens the PhotoPopUp prefab at unit scale,
 * centred under the Canvas-tagged object.
 */
using UnityEngine;
using UnityEngine.UI;
public class CameraButtonController : MonoBehaviour
{
    void Start()
    {
    }

    public void OnClickButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_camera",1,0f);
        Transform photoPopUp = Instantiate(Resources.Load<Transform>("PhotoPopUp"));
        photoPopUp.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        photoPopUp.transform.localPosition = Vector3.zero;
        photoPopUp.transform.localScale = Vector3.one;
    }

    
}
