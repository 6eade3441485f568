/*
 * Sways this object in x and y around the local position saved by Init, with amplitude moveSpeed
 * and a period of waveTime seconds. It also moves along z at moveSpeed.z per second and spins by
 * rotSpeed degrees per second; before Init it sways around the local origin.
 */
using UnityEngine;

namespace Weltavex
{
    public class GhostPlaneMove : MonoBehaviour
    {
        public Vector3 moveSpeed;
        public Vector3 rotSpeed;
        public float waveTime;
        private float _time;
        private Vector3 _defaultPos;

        public void Init()
        {
            _defaultPos = transform.localPosition;
        }

        private void FixedUpdate()
        {
            _time += Time.deltaTime;
            var pos = moveSpeed * Mathf.Sin(2 * Mathf.PI * _time / waveTime) + _defaultPos;
            transform.localPosition = new Vector3(pos.x, pos.y, transform.localPosition.z + moveSpeed.z * Time.deltaTime);
            transform.localEulerAngles += rotSpeed * Time.deltaTime;
        }
    }
}
