/*
 * Serializable holder for a single camera position stored as a Vector3.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraData
{
    public Vector3 Position;

    public CameraData()
    {

    }
}
