/*
 * Holds shared dress-up state in a single instance that is created on first read of Instance and
 * then reused. The state is a color table, a saved GameObject, the pb path, four part indices kept
 * as strings, and lists of DiyProp entries and eyeshadow strings. Any code that reads or writes
 * these fields works on that one shared copy, and ResetAll puts every field back to its starting
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager
{
    private static GameManager m_Instance;
    /// <summary>
    /// This is a plain class rather than a MonoBehaviour, so it is built with new and is not tied
    /// to any scene.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameManager();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// These names are keys for Messenger; GamePageManager listens on EVENT_UNLOCK_CONTENT and
    /// calls its OnUnlockAds.
    /// </summary>
    public const string EVENT_UNLOCK_CONTENT = "event_unlock_content";//解锁广告后刷新面板回调
    public const string EVENT_POPUP = "event_popup";

    /// <summary>
    /// 腮红的颜色
    /// </summary>
    public Color32[] shimmeringColors = new Color32[]
    {
        new Color32(204, 193, 96,255),
        new Color32(163, 65, 200,255),
        new Color32(196, 50, 33,255),
        new Color32(224, 107, 186,255),
        new Color32(43, 118, 251,255),
        new Color32(222, 162, 95,255),
        new Color32(70, 179, 53,255),
        new Color32(160, 134, 207,255),
        new Color32(100, 197, 205,255),
        new Color32(0, 93, 199,255),
        new Color32(175, 167, 145,255),
        new Color32(164, 139, 132,255)
    };

    public GameObject savedJasmine;

    /// <summary>
    /// 选择的哪个脸部面板
    /// </summary>
    public string pb = "Pb/pb1_1.png";

    //四个部分的索引号
    public string hairIndex = "0";
    public string topClothIndex = "0";
    public string bottomClothIndex = "0";
    public string skirtClothIndex = "0";

    public class DiyProp
    {
        public string style;//记录当前样式
        public string color;//记录当前颜色
        public string stick;//记录当前是否是吸取状态
    }
    public List<DiyProp> diyProps = new List<DiyProp>();
    public List<string> diyEyeshadows = new List<string>();

    /// <summary>
    /// 清空数据
    /// </summary>
    public void ResetAll()
    {
        pb = "Pb/pb1_1.png";
        hairIndex = "0";
        diyProps.Clear();
        diyEyeshadows.Clear();
        // Unity's bool conversion for Object is false for both null and destroyed objects. The
        // field is not cleared after Destroy, so a second ResetAll call skips Destroy.
        if (this.savedJasmine)
        {
            Object.Destroy(this.savedJasmine);
        }
        topClothIndex = "0";
        bottomClothIndex = "0";
        skirtClothIndex = "0";
    }
}
