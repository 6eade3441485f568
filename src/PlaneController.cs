/*
 * Flies the player's plane. During play, FixedUpdate steers it from touch or guide input while
 * pushing it forward along z; in idle it only drifts forward. PlaneTrigger calls Collision and
 * PassThrough to end the run or score a pass. On the Ending status the plane is rewound along a
 * spline through its start point, each obstacle already passed and its final pose, using the end
 * pose and the short-or-long choice that EndSet stores. RewindEnd returns the game to idle, and
 * the Idle status resets position and rotation, while RenderManager color changes tint the
 * particles and lights.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using SWS;

namespace Weltavex {
    public class PlaneController : MonoBehaviour {

        public float axisFactor;
        /// <summary>
        /// Forward speed in units per second while Gaming; idleZSpeed plays the same role in Idle.
        /// </summary>
        public float gameZSpeed = 22;

        public float idleZSpeed = 5;

        // 飞机受控机体倾斜最大角度
        public float planeXRotLimit = 20;

        // 飞机受控机体轴向lerp因子
        public float planeRotSpeed = 0.2f;

        public float propellorRotateSpeed = 16;

        /// <summary>
        /// Seconds Rewind waits on a WTimerManager timer before RewindCB starts moving the plane
        /// back.
        /// </summary>
        public float rewindDelay = 0.5f;

        /// <summary>
        /// In long mode, the amount taken off the tween's fullPosition each frame at full speed; it
        /// is also the divisor of RewindSpeedRatio.
        /// </summary>
        public float rewindMaxSpeed = 1.5f;

        /// <summary>
        /// Seconds over which rewindSpeedAccEase eases the rewind speed, or in short mode the path
        /// position itself.
        /// </summary>
        public float rewindSpeedAccDuration = 5f;

        public Vector3 startPos = new Vector3(0, 0, -3f);

        // 飞机位置lerp因子
        public float modelPosLerpFactor = 0.1f;

        // 飞机受控机体水平方向最大偏移
        public float planeYRotLimit = 3f;

        // 炸飞机的粒子
        public ParticleSystem burst;

        public ParticleSystem endParticle;

        public Transform endPoint;

        public Light planeLight1;
        public Light planeLight2;

        //飞机模型XZ
        public Transform planeModel;

        public Transform propellor;

        public Ease rewindSpeedAccEase;

        public float rotationSpeed;


        public Transform startPoint;

        public ParticleSystem[] tearsParticles;

        public float yMoveSpeed;


        public static ParticleSystem BurstInstance;

        // 终结粒子
        public static ParticleSystem EndParticleInstance;

        #region Singleton
        public static PlaneController Instance;
        #endregion


        private Vector3 _tempModelPos;


        /// <summary>
        /// Set when a crash ends the run so that Rewind plays the end particle; Reset clears it.
        /// </summary>
        private bool _collisionFlag = false;
        splineMove _move = null;

        bool _rewindFlag = false;

        /// <summary>
        /// True when EndSet measured under 100 units flown; the rewind is then a single eased tween
        /// instead of a per-frame speed.
        /// </summary>
        bool _rewindShortFlag = false;

        float _rewindSpeed = 0;

        /// <summary>
        /// Real time at the start of the rewind; Update stops rewinding after GameManager's
        /// endDuration even if the path has not reached 0.
        /// </summary>
        float _rewindTS;
        private Vector2 _tempInput;
        private Vector3 _tempModelRot;

        private Vector3 _tempPos;
        private Vector3 _tempRot;

        private float _zSpeed;

        private void FixedUpdate() {
            _tempPos = Vector3.zero;
            _tempModelPos = Vector3.zero;
            _zSpeed = 0;

            if (GameManager.ShowTouchGuide) {
                _tempInput = GameWidget.GuideInput;
            } else {
                _tempInput = InputManager.InputData;
            }

            if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming) {
                _zSpeed = gameZSpeed;

                _tempRot = transform.localEulerAngles;

                // Horizontal input rolls the whole plane about z, and vertical input moves it
                // along its own up axis, which that roll has turned.
                _tempRot.z += _tempInput.x * rotationSpeed * Time.deltaTime;

                _tempPos = transform.up * _tempInput.y * yMoveSpeed * Time.deltaTime;

                _tempModelRot = planeModel.localEulerAngles;

                // 修正模型角度valueType
                if (_tempModelRot.x > 180) {
                    // localEulerAngles reports 0 to 360, so a tilt stored as 350 is read as -10
                    // before lerping.
                    _tempModelRot.x -= 360;
                }

                // Pitch eases toward -(y + |x|) times planeXRotLimit; input (0.5, 0.5) with a
                // limit of 20 gives -20, so turning also tilts the model.
                _tempModelRot.x = Mathf.LerpAngle(_tempModelRot.x, -(_tempInput.y + Mathf.Abs(_tempInput.x)) * planeXRotLimit, planeRotSpeed);

                _tempModelRot.y = Mathf.LerpAngle(_tempModelRot.y, _tempInput.x * planeYRotLimit, planeRotSpeed);

                transform.rotation = Quaternion.Euler(_tempRot);
                planeModel.localEulerAngles = _tempModelRot;
                // The model rises by |x| times axisFactor during a turn and eases back as the
                // input falls.
                _tempModelPos = Vector3.up * Mathf.Abs(_tempInput.x) * axisFactor;

                planeModel.localPosition = Vector3.Lerp(planeModel.localPosition, _tempModelPos, modelPosLerpFactor);
            } else if (GameManager.CurrStatus == GameManager.GameStatusEnum.Idle) {
                _zSpeed = idleZSpeed;
            }


            // In Ending the spline owns the position, so no forward motion is applied here.
            if (GameManager.CurrStatus != GameManager.GameStatusEnum.Ending) {
                _tempPos.z += _zSpeed * Time.deltaTime;

                transform.position += _tempPos;
            }

            propellor.Rotate(Vector3.forward, propellorRotateSpeed * Time.deltaTime);
        }

        private void Start() {
            Instance = this;

            GameManager.GameStatusChange += GameStatusChangeHandler;

            RenderManager.ColorChange += ColorChangeHandler;

            BurstInstance = KPool.Spawn(burst);
            EndParticleInstance = KPool.Spawn(endParticle);

            _move = GetComponent<splineMove>();

            if (SystemInfo.graphicsShaderLevel < 30) {
                planeLight1.intensity *= 4;
                planeLight2.intensity *= 4;
            }
        }

        private void Update() {


            if (_rewindFlag) {
                if (!_rewindShortFlag) {
                    _move.tween.fullPosition -= _rewindSpeed;
                }

                // Rewinding ends when the start is reached or endDuration of real time has passed,
                // and the position snaps to 0 first.
                if (_move.tween.fullPosition <= 0 || Time.realtimeSinceStartup - _rewindTS >= GameManager.Instance.endDuration) {
                    _move.tween.fullPosition = 0;
                    RewindEnd();
                }
            }
        }
        public float EndSet() {

            // Stores the camera's z and z-rotation offsets from the plane before the plane is
            // moved back.
            FollowCamera.CameraZ = FollowCamera.Instance.transform.position.z - transform.position.z;

            FollowCamera.CameraRotZ = FollowCamera.Instance.transform.eulerAngles.z - transform.eulerAngles.z;

            startPoint.position = startPos;

            endPoint.position = transform.position;

            endPoint.rotation = transform.rotation;

            // Rewind time grows with the z distance flown: under 100 units it is endMinDuration,
            // and beyond that it adds one second per 250 units, capped at endMaxDuration. A
            // distance of 600 gives endMinDuration + 2.
            float distance = endPoint.position.z - startPoint.position.z;

            float time = 0;

            _rewindShortFlag = distance < 100;

            if (distance < 100) {
                time = GameManager.Instance.endMinDuration;
            } else {
                time = GameManager.Instance.endMinDuration + (distance - 100) / 250f;
            }

            if (time > GameManager.Instance.endMaxDuration) {
                time = GameManager.Instance.endMaxDuration;
            }

            return time;
        }
        private void ColorChangeHandler(Color color, float duration) {
            // Black is ignored. Particles take the color as it is, while the lights get it at 40 %
            // of its saturation, so HSV (0.5, 1, 1) lights at saturation 0.4. A positive duration
            // tweens the lights; zero or less sets them at once.
            if (color != Color.black) {
                if (tearsParticles != null && tearsParticles.Length > 0) {
                    for (int i = 0; i < tearsParticles.Length; i++) {
                        tearsParticles[i].startColor = color;
                    }
                }

                BurstInstance.startColor = color;
                EndParticleInstance.startColor = color;

                Vector3 hsv = KUtils.RGBToHSV(color);

                hsv.y *= 0.4f;
                color = Color.HSVToRGB(hsv.x, hsv.y, hsv.z);

                if (duration > 0) {
                    planeLight1.DOColor(color, duration);
                    planeLight2.DOColor(color, duration);
                } else {
                    planeLight1.color = color;
                    planeLight2.color = color;
                }
            }
        }

        private void GameStatusChangeHandler(GameManager.GameStatusEnum status) {
            switch (status) {
                case GameManager.GameStatusEnum.Idle:
                    if (tearsParticles != null && tearsParticles.Length > 0) {
                        for (int i = 0; i < tearsParticles.Length; i++) {
                            tearsParticles[i].Play();
                        }
                    }

                    Reset();
                    break;
                case GameManager.GameStatusEnum.Gaming:
                    break;
                case GameManager.GameStatusEnum.Ending:
                    Rewind();
                    break;
            }
        }

        private void Reset() {
            transform.position = startPos;
            planeModel.localEulerAngles = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;

            _collisionFlag = false;
        }

        private void Rewind() {

            // Only a run ended by a crash shows the end particle, one unit ahead of the plane.
            if (_collisionFlag) {
                EndParticleInstance.transform.position = Instance.transform.position + new Vector3(0, 0, 1);
                EndParticleInstance.Play();
            }

            _rewindTS = Time.realtimeSinceStartup;

            PathManager pathM = GameManager.Instance.GetComponent<PathManager>();

            List<PlaneCollision> spawnList = CollisionSpawner.SpawnList;

            // Waypoints are the start point, the first CurrCollisionIndex spawned obstacles and
            // the end point, so an index of 3 gives a 5-point path.
            Transform[] path = new Transform[CollisionSpawner.CurrCollisionIndex + 2];


            path[0] = startPoint;
            for (int i = 0; i < CollisionSpawner.CurrCollisionIndex; i++) {
                path[i + 1] = spawnList[i].transform;

            }

            path[CollisionSpawner.CurrCollisionIndex + 1] = endPoint;


            // Speed restarts from 0 so the long-mode tween accelerates from standstill on every
            // rewind.
            _rewindSpeed = 0;


            pathM.Create(path, false);
            _move.SetPath(pathM);

            // The plane jumps to the last waypoint, its current pose, and is held there until
            // RewindCB runs.
            _move.GoToWaypoint(CollisionSpawner.CurrCollisionIndex + 1);

            _move.Pause(0f);

            WTimerManager.AddTimer(rewindDelay, RewindCB, this, true, 1, null, null);
        }
        private void RewindCB(WSimpleBundle bundle) {
            _rewindFlag = true;
            if (_rewindShortFlag) {
                // SetUpdate(true) makes these tweens ignore Time.timeScale, matching the real-time
                // limit checked in Update.
                DOTween.To(
                    () => _move.tween.fullPosition,
                    x => _move.tween.fullPosition = x,
                    0,
                    rewindSpeedAccDuration
                    ).SetUpdate(true).SetEase(rewindSpeedAccEase);
            } else {

                DOTween.To(
                    () => _rewindSpeed,
                    x => _rewindSpeed = x,
                    rewindMaxSpeed,
                    rewindSpeedAccDuration
                    ).SetUpdate(true).SetEase(rewindSpeedAccEase);

            }

            // The model's tilt eases back to level over 3 seconds.
            planeModel.DOLocalRotate(Vector3.zero, 3f).SetUpdate(true);
        }

        private void RewindEnd() {
            _rewindFlag = false;
            _move.Stop();
            _move.pathContainer = null;

            GameManager.Idle();
        }

        #region PublicStaticMethod
        public static float CurrSpeed {
            get {

                
                return Instance._zSpeed;
            }
        }

        public static float RewindSpeedRatio {
            get {
                // With _rewindSpeed at 0 and rewindMaxSpeed 1.5 this is 0.2, and at full speed it
                // is 1.2; in short mode _rewindSpeed stays 0.
                return (Instance._rewindSpeed + 0.3f) / Instance.rewindMaxSpeed;
            }
        }
        public static void Collision(bool wall, int collisionIndex = 0) {
            // Zen and About runs never end on impact: a wall only puts x and y back to 0 at the
            // same z, and obstacles are ignored.
            if (GameManager.CurrGameType != GameManager.GameTypeEnum.Zen && GameManager.CurrGameType != GameManager.GameTypeEnum.About) {
                if (wall) {
                    collisionIndex = -1;
                }

                // In testMode nothing ends and the crash flag stays clear. The reason passed to
                // End is "Wall" for walls and "Coll" plus the obstacle code otherwise, so the -1
                // set above does not appear in it.
                if (!GameManager.Instance.testMode) {
                    Instance._collisionFlag = true;
                    GameManager.End(wall ? "Wall" : "Coll" + collisionIndex);
                }
            } else {
                if (wall) {
                    Instance.transform.position = new Vector3(0, 0, Instance.transform.position.z);
                }
            }
        }

        public static void PassThrough(bool showFX) {

            switch (GameManager.CurrStatus) {
                case GameManager.GameStatusEnum.Gaming:
                    // Each channel passed while Gaming adds one to the score, and with showFX the
                    // burst plays five units ahead; nothing happens during Ending.
                    GameManager.Score++;

                    if (showFX) {
                        BurstInstance.transform.position = Instance.transform.position + new Vector3(0, 0, 5);
                        BurstInstance.Play();
                    }
                    break;
                case GameManager.GameStatusEnum.Ending:
                    break;
            }

        }

        #endregion

        public class PassThroughPoint {
            public Vector3 position;
            public Vector3 rotation;
        }
    }
}
