/*
 * Asks for confirmation before leaving for the map. On a yes answer it disables itself and spawns
 * the Loading prefab with nextScene set to MapPage. A no answer does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
public class MapButtonController : MonoBehaviour
{
    void Start()
    {
    }

    public void OnClickButton()
    {
        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0f);
        BackMapAlertPopController popUp = BackMapAlertPopController.CreateAlert();
        popUp.Show((yes) =>
        {
            if(yes)
            {
                enabled = false;  
                Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = "MapPage";   
            }
        });
    }

    
}
