/*
 * Moves a camera rig after a target and stages the end-of-round camera move. Each fixed step
 * outside Ending, the rig eases its position and local rotation toward target. GameStatusChange
 * drives the rest: Idle detaches the rig to the world origin, and Ending parents it to the plane.
 * Start registers the instance and handler and records the main camera's local position, so that a
 * shake can be undone.
 */
using DG.Tweening;
using UnityEngine;

namespace Weltavex
{
    public class FollowCamera : MonoBehaviour
    {
        public float posZLerp = 0.3f;
        public float posXYLerp = 0.5f;
        public float rotLerp = 0.3f;
        /// <summary>
        /// These are the rig's local z and roll under the plane at the moment Ending starts; both
        /// are then tweened to zero.
        /// </summary>
        public static float CameraZ;
        public static float CameraRotZ;
        public static FollowCamera Instance;
        public Transform target;

        private Transform _cam;
        private Vector3 _camLocalPos;
        private Vector3 _tempPos;

        private void GameStatusChangeHandler(GameManager.GameStatusEnum status)
        {
            switch (status)
            {
                case GameManager.GameStatusEnum.Idle:
                    transform.parent = null;
                    transform.position = Vector3.zero;
                    transform.rotation = Quaternion.identity;
                    break;

                case GameManager.GameStatusEnum.Gaming:
                    break;

                // Places the rig at CameraZ and CameraRotZ under the plane, then closes both to
                // zero over 1.5 s; the rotation tween ignores timeScale.
                case GameManager.GameStatusEnum.Ending:
                    transform.parent = PlaneController.Instance.transform;
                    transform.localPosition = new Vector3(0, 0, CameraZ);
                    transform.localEulerAngles = new Vector3(0, 0, CameraRotZ);
                    transform.DOLocalMoveZ(0, 1.5f);
                    transform.DOLocalRotate(Vector3.zero, 1.5f).SetUpdate(true);
                    break;
            }
        }

        private void Shake(float strength)
        {
            // Shakes the camera for endDuration with vibrato 50 and randomness 180, unaffected by
            // timeScale.
            _cam.DOShakePosition(GameManager.Instance.endDuration, strength, 50, 180f).SetUpdate(true);
        }

        private void ShakeEndCallback()
        {
            // Stops the shake and returns the camera to the local position saved in Start.
            DOTween.Kill(_cam);
            _cam.localPosition = _camLocalPos;
        }

        private void Start()
        {
            Instance = this;
            GameManager.GameStatusChange += GameStatusChangeHandler;
            _cam = Camera.main.transform;
            _camLocalPos = _cam.localPosition;
        }

        private void FixedUpdate()
        {
            if (target != null && GameManager.CurrStatus != GameManager.GameStatusEnum.Ending)
            {
                _tempPos = transform.position;
                // Each step covers the given share of the remaining gap: at 0.5, a gap of 4
                // becomes 2, then 1.
                _tempPos.x = Mathf.Lerp(_tempPos.x, target.position.x, posXYLerp);
                _tempPos.y = Mathf.Lerp(_tempPos.y, target.position.y, posXYLerp);
                _tempPos.z = Mathf.Lerp(_tempPos.z, target.position.z, posZLerp);

                transform.position = _tempPos;
                transform.localRotation = Quaternion.Lerp(transform.localRotation, target.localRotation, rotLerp);
            }
        }
    }
}
