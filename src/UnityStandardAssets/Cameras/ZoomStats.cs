/*
 * Serializable data holding one set of camera values, where mouseSensity is hidden from the
 * Inspector and the other fields can be edited there.
 */
using UnityEngine;
using UnityStandardAssets.Cameras;

namespace UnityStandardAssets.Cameras
{
    [System.Serializable]
    public class ZoomStats
    {
        public float relativeMouseSencity;
        [HideInInspector]
        public float mouseSensity;
        public float pivotHeight;
        public float camDistance;
        public float fildOfView;
        public Transform pointOfView;
    }
}
