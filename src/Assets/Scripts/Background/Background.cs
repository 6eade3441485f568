using UnityEngine;

namespace Weltavex {
    public class Background : MonoBehaviour {
        public ParticleSystem[] particleArr;
        protected bool _activeFlag;

        public virtual void ColorChangeHandler(Color color, float duration) {
            for (int i = 0; i < particleArr.Length; i++) {
                particleArr[i].startColor = color;
            }
        }

        // The object stays active: stopped particles die out on their own while the next theme fades in.
        public virtual void SetBackgroundActive(bool active) {
            _activeFlag = active;

            for (int i = 0; i < particleArr.Length; i++) {
                if (active) {
                    particleArr[i].Play();
                }
                else {
                    particleArr[i].Stop();
                }
            }
        }

        public virtual void Start() {
            RenderManager.ColorChange += ColorChangeHandler;
        }
    }
}
