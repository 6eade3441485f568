/*
 * Each frame, pins this object to the world z axis at the plane's depth.
 */
using UnityEngine;

namespace Weltavex
{
    public class Follow : MonoBehaviour
    {
        private void Update()
        {
            transform.position = new Vector3(0, 0, PlaneController.Instance.transform.position.z);
        }
    }
}
