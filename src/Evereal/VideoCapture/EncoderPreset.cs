/*
 * The codec and container pairs offered for encoded output.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum EncoderPreset
    {
        H264_MP4,
        H264_LOSSLESS_MP4,
        H265_MP4,
        FFV1_MKV,
        VP8_WEBM,
        VP9_WEBM,
    }
}
