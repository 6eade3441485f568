using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Weltavex {
    public class CollisionContainer : MonoBehaviour {
        // One group kind of obstacles; a round goes through the levels one group at a time.
        [Serializable]
        public class Level {
            public string name;
            public PlaneCollision[] normalArr;
            public PlaneCollision[] difficultArr;
            public PlaneCollision[] normalLastArr;
            public PlaneCollision[] difficultLastArr;
            public float spawnDistanceL = 30;
            public float spawnDistanceH = 50;
            public bool rotateSameFlag;
        }

        public static CollisionContainer Instance;
        public static Level CurrLevel;
        public Level[] levelArr;

        private List<Level> _levelList = new List<Level>();
        private int _levelIndex;

        public static float GetSpawnDistance() {
            return Random.Range(CurrLevel.spawnDistanceL, CurrLevel.spawnDistanceH);
        }

        // A kind without difficult or last obstacles uses its normal ones.
        public PlaneCollision GetCollision(bool difficult) {
            if (difficult && CurrLevel.difficultArr.Length > 0) {
                return Pick(CurrLevel.difficultArr);
            }

            return Pick(CurrLevel.normalArr);
        }

        public PlaneCollision GetLast(bool difficult) {
            PlaneCollision[] arr = difficult ? CurrLevel.difficultLastArr : CurrLevel.normalLastArr;
            if (arr.Length > 0) {
                return Pick(arr);
            }

            return GetCollision(difficult);
        }

        public void RefreshLevel() {
            _levelIndex = (_levelIndex + 1) % _levelList.Count;
            CurrLevel = _levelList[_levelIndex];
        }

        // A new shuffled order of the levels for the next round.
        public void RefreshLevelList() {
            _levelList.Clear();
            _levelList.AddRange(levelArr);
            for (int i = _levelList.Count - 1; i > 0; i--) {
                int j = Random.Range(0, i + 1);
                Level temp = _levelList[i];
                _levelList[i] = _levelList[j];
                _levelList[j] = temp;
            }

            _levelIndex = -1;
        }

        private static PlaneCollision Pick(PlaneCollision[] arr) {
            return arr.Length > 0 ? arr[Random.Range(0, arr.Length)] : null;
        }

        private void Awake() {
            Instance = this;
        }
    }
}
