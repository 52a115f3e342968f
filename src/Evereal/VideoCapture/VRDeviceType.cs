/*
 * The headset kinds that are recognised, with UNKNOWN first as ordinal 0.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum VRDeviceType
    {
        UNKNOWN,
        OCULUS_RIFT,
        HTC_VIVE
    }
}
