// Stand-in for the Google Play expansion-file downloader plugin: this player has no expansion storage, so no file is needed.
using UnityEngine;

public static class GooglePlayDownloader
{
    // Null: no expansion storage, so the game starts at once.
    public static string GetExpansionFilePath()
    {
        return null;
    }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        return null;
    }

    public static void FetchOBB()
    {
        Debug.Log("GooglePlayDownloader: nothing to download");
    }
}
