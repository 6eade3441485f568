/*
 * Streams rings, and optionally drifting ghost planes, along the z axis ahead of the player plane.
 * Both come from KPool and are parented under one runtime transform. Update places a ring whenever
 * the plane is within preSpawnDistance of the next ring position, and trims the oldest ring once
 * the list passes its capacity. Ghost planes are added only while the game status is Gaming. On
 * Idle, Reset returns everything to the pool and rewinds both spawn positions to z 0. Start must
 * run before SetBackgroundActive, because it creates the parent transform that the other methods
 * use.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Weltavex {
    public class TunnelBackground : Background {
        public bool ghostPlaneFlag;
        public GameObject ghostPlanePrefab;
        public Material ringMaterial;
        public GameObject ringPrefab;
        public float ghostPlaneIntervalHigh = 500;
        public float ghostPlaneIntervalLow = 100;
        public float ghostPlaneRadiusHigh = 7;
        public float ghostPlaneRadiusLow = 3;

        public float ghostPlaneRotLimit = 5;
        public float ghostPlaneWaveTimeHigh = 20;
        public float ghostPlaneWaveTimeLow = 10;
        public float ghostPlaneXYSpeedLimit = 0.5f;
        public float ghostPlaneZSpeedHigh = 14;
        public float ghostPlaneZSpeedLow = 10;
        public float preSpawnDistance = 200;
        public float ringColorScale = 1.5f;
        public float ringInterval = 30;
        /// <summary>
        /// Z position where the next ghost plane is placed. SpawnGhostPlane moves it forward by a
        /// random gap.
        /// </summary>
        private float _ghostSpawnZIndex;
        private List<GameObject> _ghostList = new List<GameObject>();

        /// <summary>
        /// Largest number of rings kept alive at once. It is computed in Start from
        /// preSpawnDistance and ringInterval.
        /// </summary>
        private int _listCapacity;
        private float _planeZ;

        /// <summary>
        /// Parent of every spawned ring and ghost plane. It is created at scene root in Start, so
        /// its active state has to be copied from this component by hand.
        /// </summary>
        private Transform _ringParent;

        private List<GameObject> _ringList = new List<GameObject>();
        /// <summary>
        /// Z position where the next ring is placed. It rises by ringInterval for each ring.
        /// </summary>
        private float _ringSpawnZIndex;

        /// <summary>
        /// Rings take the broadcast colour scaled by ringColorScale. With the default 1.5, a grey
        /// of 0.4 becomes 0.6. A positive duration tweens the material; zero or less sets it at
        /// once.
        /// </summary>
        public override void ColorChangeHandler(Color color, float duration) {
            base.ColorChangeHandler(color, duration);

            if (duration > 0) {
                ringMaterial.DOColor(color * ringColorScale, duration);
            }
            else {
                ringMaterial.color = color * ringColorScale;
            }
        }

        public override void SetBackgroundActive(bool active) {
            base.SetBackgroundActive(active);

            _ringParent.gameObject.SetActive(active);
        }

        private void GameStatusChangeHandler(GameManager.GameStatusEnum status) {
            switch (status) {
                case GameManager.GameStatusEnum.Idle:
                    Reset();
                    break;
            }
        }

        /// <summary>
        /// Ghost planes are pooled and rewound only when ghostPlaneFlag is set. Otherwise only the
        /// rings are cleared.
        /// </summary>
        private void Reset() {
            for (int i = 0; i < _ringList.Count; i++) {
                KPool.Despawn(_ringList[i]);
            }

            _ringList.Clear();
            _ringSpawnZIndex = 0;

            if (ghostPlaneFlag) {
                for (int i = 0; i < _ghostList.Count; i++) {
                    KPool.Despawn(_ghostList[i]);
                }

                _ghostList.Clear();
                _ghostSpawnZIndex = 0;
            }
        }

        /// <summary>
        /// The plane is placed at a random angle and at a radius between ghostPlaneRadiusLow and
        /// ghostPlaneRadiusHigh around the z axis, at the current ghost position. That position
        /// then moves forward by 100 to 500 units with the default values.
        /// </summary>
        private void SpawnGhostPlane() {
            var go = KPool.Spawn(ghostPlanePrefab);
            var radian = Random.Range(0f, 360f);
            var r = Random.Range(ghostPlaneRadiusLow, ghostPlaneRadiusHigh);
            var x = r * Mathf.Cos(radian);
            var y = r * Mathf.Sin(radian);
            go.transform.position = new Vector3(x, y, _ghostSpawnZIndex);
            _ghostSpawnZIndex += Random.Range(ghostPlaneIntervalLow, ghostPlaneIntervalHigh);
            go.transform.parent = _ringParent;

            _ghostList.Add(go);

            var move = go.GetComponent<GhostPlaneMove>();
            move.Init();
            move.waveTime = Random.Range(ghostPlaneWaveTimeLow, ghostPlaneWaveTimeHigh);
            // The integer overload of Random.Range leaves out the upper bound, so this picks 0, 1
            // or 2. That choice sets which axis gets the random starting angle; the other two axes
            // get spin speeds within plus or minus ghostPlaneRotLimit.
            var rand = Random.Range(0, 3);
            switch (rand) {
                case 0:
                    go.transform.localEulerAngles = new Vector3(Random.Range(0f, 360f), 0, 0);
                    move.rotSpeed = new Vector3(0, Random.Range(-ghostPlaneRotLimit, ghostPlaneRotLimit),
                        Random.Range(-ghostPlaneRotLimit, ghostPlaneRotLimit));
                    break;
                case 1:
                    go.transform.localEulerAngles = new Vector3(0, Random.Range(0f, 360f), 0);
                    move.rotSpeed = new Vector3(Random.Range(-ghostPlaneRotLimit, ghostPlaneRotLimit), 0,
                        Random.Range(-ghostPlaneRotLimit, ghostPlaneRotLimit));
                    break;
                case 2:
                    go.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
                    move.rotSpeed = new Vector3(Random.Range(-ghostPlaneRotLimit, ghostPlaneRotLimit),
                        Random.Range(-ghostPlaneRotLimit, ghostPlaneRotLimit), 0);
                    break;
            }

            // Drift on x and y stays within plus or minus ghostPlaneXYSpeedLimit. Forward speed
            // falls between ghostPlaneZSpeedLow and ghostPlaneZSpeedHigh, which is 10 to 14 by
            // default.
            move.moveSpeed = new Vector3(Random.Range(-ghostPlaneXYSpeedLimit, ghostPlaneXYSpeedLimit),
                Random.Range(-ghostPlaneXYSpeedLimit, ghostPlaneXYSpeedLimit),
                Random.Range(ghostPlaneZSpeedLow, ghostPlaneZSpeedHigh));
        }

        public override void Start() {
            base.Start();

            // With the defaults, 200 / 30 is 6.67, which truncates to 6, plus 3 gives 9 rings. The
            // extra three keep a few rings behind the plane before they are recycled.
            _listCapacity = (int) (preSpawnDistance / ringInterval) + 3;

            _ringParent = new GameObject("ringParent").transform;

            GameManager.GameStatusChange += GameStatusChangeHandler;
        }

        /// <summary>
        /// Runs after Update so every particle system copies the plane's rotation for this frame.
        /// Null entries are skipped.
        /// </summary>
        private void LateUpdate() {
            if (_activeFlag) {
                if (particleArr != null && particleArr.Length > 0) {
                    for (int i = 0; i < particleArr.Length; i++) {
                        if (particleArr[i] != null) {
                            particleArr[i].transform.rotation = PlaneController.Instance.transform.rotation;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The parent is a separate root object, so disabling this component does not hide the
        /// rings by itself.
        /// </summary>
        private void OnDisable() {
            if (_ringParent != null) {
                _ringParent.gameObject.SetActive(false);
            }
        }

        private void OnEnable() {
            if (_ringParent != null) {
                _ringParent.gameObject.SetActive(true);
            }
        }

        private void Update() {
            if (_activeFlag) {
                _planeZ = PlaneController.Instance.transform.position.z;

                // At most one ring is spawned per frame. From z 0 with the defaults, rings at 0,
                // 30 and on up to 180 appear over seven frames. The ring at 210 then waits until
                // the plane passes z 10.
                if (_planeZ + preSpawnDistance > _ringSpawnZIndex) {
                    var go = KPool.Spawn(ringPrefab);
                    go.transform.eulerAngles = new Vector3(90, 0, 0);
                    go.transform.position = new Vector3(0, 0, _ringSpawnZIndex);
                    go.transform.parent = _ringParent;
                    _ringList.Add(go);
                    _ringSpawnZIndex += ringInterval;

                    // Drops the oldest ring first, so the list stays ordered by z.
                    if (_ringList.Count > _listCapacity) {
                        KPool.Despawn(_ringList[0]);
                        _ringList.RemoveAt(0);
                    }
                }

                // Ghost planes need the flag and the Gaming status, as well as the same look-ahead
                // test the rings use.
                if (ghostPlaneFlag && _planeZ + preSpawnDistance > _ghostSpawnZIndex &&
                    GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming) {
                    SpawnGhostPlane();

                    // Keeps at most three ghost planes, despawning the oldest.
                    if (_ghostList.Count > 3) {
                        KPool.Despawn(_ghostList[0]);
                        _ghostList.RemoveAt(0);
                    }
                }
            }
        }
    }
}
