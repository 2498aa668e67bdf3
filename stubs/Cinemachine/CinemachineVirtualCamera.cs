// Stand-in for Cinemachine (Cinemachine): an enabled virtual camera drives the main camera each frame (its lens
// size and its position), as the camera's Cinemachine brain would, without blending; with a Follow target it first
// moves onto the target's x and y (keeping its own depth), without damping.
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
        public Transform m_Follow;

        public Transform Follow { get => m_Follow; set => m_Follow = value; }

        private void LateUpdate()
        {
            if (m_Follow != null)
                transform.position = new Vector3(m_Follow.position.x, m_Follow.position.y, transform.position.z);
            var camera = Camera.main;
            if (camera == null) return;
            camera.orthographicSize = m_Lens.OrthographicSize;
            camera.transform.position = transform.position;
        }
    }
}
