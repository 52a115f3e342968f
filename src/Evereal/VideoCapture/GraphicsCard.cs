/*
 * GPU vendor categories: NVIDIA, AMD, or any other device as unsupported.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum GraphicsCard
    {
        NVIDIA,
        AMD,
        UNSUPPORTED_DEVICE
    }
}
