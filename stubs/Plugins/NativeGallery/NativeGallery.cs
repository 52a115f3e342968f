// Stand-in for the NativeGallery package (yasirkula): the phone gallery's image and video pickers. The picker
// hands the callback the paths the host queued with Player.QueueDialogAnswer (at most maxCount), or null when
// none was queued (cancelled), as the gallery does.
using System;
using System.Linq;
using UnityEngine.StandIn;

public static class NativeGallery
{
    public static void GetImagesFromGallery(Action<string[]> callback, string title = "", string mime = "image/*", int maxCount = 0)
    {
        string[] answer = Player.TakeDialogAnswer();
        if (answer != null && maxCount > 0 && answer.Length > maxCount) answer = answer.Take(maxCount).ToArray();
        callback?.Invoke(answer);
    }

    public static void GetVideosFromGallery(Action<string[]> callback, string title = "", string mime = "video/*")
    {
        callback?.Invoke(Player.TakeDialogAnswer());
    }
}
