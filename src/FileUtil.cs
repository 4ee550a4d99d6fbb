using UnityEngine;

public static class FileUtil
{
    /// <summary>
    /// WWW URL of the StreamingAssets folder, ending with "/"; callers append a relative path.
    /// </summary>
    public static string streamingAssetPath
    {
        get { return "file://" + Application.streamingAssetsPath + "/"; }
    }
}
