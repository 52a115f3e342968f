/*
 * Fills several picture views for side-by-side comparison, giving view i the media file at index
 * i.
 */
using UnityEngine;

public class ComparePictureView : MediaElement
{
    public SinglePictureFullView[] CompareSingleImageElements;

    public override void SetContext(MediaBoxData data)
    {
        // The box data must hold at least as many files as there are views.
        for (int i = 0; i < CompareSingleImageElements.Length; i++)
        {
            CompareSingleImageElements[i].SetData(data.MediaDatas[i]);
        }
    }

    public override void Dispose()
    {
    }
}
