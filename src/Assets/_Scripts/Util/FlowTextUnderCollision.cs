/*
 * Fades a TextMeshPro label in as the camera nears it and holds it just in front of the camera for
 * a while once the camera reaches it. Update drives the alpha from the distance and from how
 * closely the label's rotation matches PlaneController's; with flowFlag set, reaching the label
 * schedules Flow, which sends a particle across the text while UpdateText strips the characters
 * one by one.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Weltavex
{
    public class FlowTextUnderCollision:MonoBehaviour
    {
        public bool flowFlag = true;
        public ParticleSystem particle;
        public float characterSpacing = 0.3f;
        private Material _material;
        private TextMeshPro _TMPRO;

        private Color _color = Color.white; //alpha随距离
        private bool _stayFlag;
        private float _stayTS;
        /// <summary>
        /// Absolute quaternion dot with the plane's rotation, 1 when aligned; it scales the alpha
        /// and gates Flow.
        /// </summary>
        private float _dot;
        private float _stayDuration;

        private ParticleSystem _instance;
        
        public void ChangeWords(string text)
        {
            _TMPRO.text = text;
        }
        
        private void Flow(WSimpleBundle bundle)
        {
            if (_dot > 0.5f)
            {
                int length = _TMPRO.text.Length;
                // The start x sits at the end of the text: five characters at 0.3 spacing give
                // −1.5 + 1.5 = 0, and the particle then moves to −1.5 in 1 s.
                Vector3 startPos = new Vector3(-1.5f + length * characterSpacing, 0, 0);
                if (_instance == null)
                {
                    _instance = KPool.Spawn(particle, startPos, Quaternion.identity, transform);
                }
                else
                {
                    _instance.transform.localPosition = startPos;
                }
                _instance.Play();
                _instance.transform.DOLocalMoveX(-1.5f, 1);
                // Each UpdateText call drops the last character, so length calls spaced 0.3/length
                // apart clear the text in about 0.3 s.
                WTimerManager.AddTimer(0.3f/length, UpdateText, this, false, length);
            }
        }

        private void UpdateText(WSimpleBundle bundle)
        {
            _TMPRO.text = _TMPRO.text.Remove(_TMPRO.text.Length - 1, 1);
        }

        private void OnEnable()
        {
            _TMPRO = GetComponent<TextMeshPro>();
            // Resets the position so a reused label starts at its parent's origin.
            transform.localPosition=Vector3.zero;
        }

        private void Start()
        {
            // Renderer.material gives this renderer its own material copy, so setting _FaceColor
            // affects only this label.
            _material = GetComponent<MeshRenderer>().material;
        }

        private void Update()
        {
            // Distance is measured along z from a point 4 units ahead of the camera; only values
            // between −10 and 100 are processed.
            float distance = transform.position.z-Camera.main.transform.position.z-4;//0~100 超过距离消失
            if (distance<100&&distance>-10)
            {
                float distanceAlphaPer = 1;
                if (distance > 0)
                {
                    // The alpha fraction falls 0.05 per unit: 10 units gives 0.5, and 20 or more
                    // gives 0 once Lerp clamps it.
                    distanceAlphaPer = 1- distance*0.05f;
                    _stayFlag = false;
                    // Refreshed only while the label is ahead of that point; afterwards it keeps
                    // its last value.
                    _dot = Mathf.Abs(Quaternion.Dot(PlaneController.Instance.transform.rotation, transform.rotation));
                }
                else
                {
                    // Without flowing, passing the point fades faster: −1 gives 0.6 and −2.5 gives
                    // 0.
                    if (!flowFlag)
                        distanceAlphaPer = 1 + distance*0.4f;
                    
                    // The first frame at or behind the point records the time and picks the hold
                    // length: 5 s with a Flow after 1 s, or 1 s otherwise.
                    if (!_stayFlag)
                    {
                        _stayFlag = true;
                        _stayTS = Time.time;
                        if (flowFlag)
                        {
                            _stayDuration = 5;
                            WTimerManager.AddTimer(1,Flow,this,false,1);
                        }
                        else
                        {
                            _stayDuration = 1;
                        }
                    }
                    // During the hold the label is pinned 3.9 units ahead of the camera, which
                    // keeps distance at −0.1.
                    if(_stayFlag&&Time.time-_stayTS<_stayDuration)
                        transform.position=new Vector3(transform.position.x,transform.position.y,Camera.main.transform.position.z+3.9f);
                }
                float alpha = Mathf.Lerp(0,1,distanceAlphaPer);
                // Rotations matching by less than 0.2 hide the label completely.
                if (_dot < 0.2f)
                {
                    _dot = 0;
                }
                alpha *=_dot;
                _color.a = alpha;
                _material.SetColor("_FaceColor", _color);
            }
        }
    }
}
