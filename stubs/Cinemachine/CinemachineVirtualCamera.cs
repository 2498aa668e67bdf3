// Stand-in for Cinemachine (Cinemachine): an enabled virtual camera drives the main camera each frame (its lens
// size and its position), as the camera's Cinemachine brain would, without blending.
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 5f };

        private void LateUpdate()
        {
            var camera = Camera.main;
            if (camera == null) return;
            camera.orthographicSize = m_Lens.OrthographicSize;
            camera.transform.position = transform.position;
        }
    }
}
