/*
 * Scratch behaviour that logs lifecycle and tween timing. Start logs and runs Init, which moves
 * the first child of cg 100 units along local x over 2 s, waits 3 s, then moves it back in 1 s,
 * logging 0 and 1 with the realtime clock at each end. Test2 subscribes to the static TestAction
 * and then deactivates itself.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Weltavex
{
    public class Test1:MonoBehaviour
    {
        public class TestClass:IComparable<TestClass>
        {
            public int testI;
            public float testF;
            
            public TestClass(int testI,float testF)
            {
                this.testI = testI;
                this.testF = testF;
            }
            
            /// <summary>
            /// Orders ascending by testI; testF plays no part in the comparison.
            /// </summary>
            public int CompareTo(TestClass other)
            {
                return testI - other.testI;
            }
        }
        
        public static Test1 Instance;
        public static Action TestAction;
        
        public int frame ;
        public Tweener tweener;
        public CanvasGroup cg;

        private List<string> _list=new List<string>();
        private bool _flag;

        public void ClickStart()
        {

        }

        private void Init()
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(cg.transform.GetChild(0).GetComponent<RectTransform>().DOLocalMoveX(100, 2).OnComplete(() => T(0)));
            seq.AppendInterval(3);
            seq.Append(cg.transform.GetChild(0).GetComponent<RectTransform>().DOLocalMoveX(0, 1).OnComplete(() => T(1))).Play();
        }

        private void Rotate()
        {

        }

        private void T(int i)
        {
            Debug.Log(i+";"+Time.realtimeSinceStartup);
        }

        private void Awake()
        {
            Debug.Log("Awake"+Time.realtimeSinceStartup);
        }

        private void OnEnable()
        {

        }

        private void Start()
        {
            Debug.Log("Start"+Time.realtimeSinceStartup);
            Init();
            Rotate();
        }

        private void Update()
        {
            // _flag limits the log to the first Update call.
            if (!_flag)
            {
                Debug.Log("Update"+Time.realtimeSinceStartup);
                _flag = true;
            }
        }

        private void OnDisable()
        {

        }

        private void OnTriggerEnter(Collider collider)
        {
            Debug.Log(collider.gameObject.name);
        }

        private void OnCollisionEnter(Collision collision)
        {
            Debug.Log(collision.gameObject.name);
        }
    }
    
    
    public class Test2:MonoBehaviour
    {
        private void Test()
        {
            Debug.Log(name);
        }
        
        private void Start()
        {
            // The delegate keeps this reference, so invoking TestAction still calls Test after the
            // object is deactivated below.
            Test1.TestAction += Test;
            gameObject.SetActive(false);
            enabled = false;
        }
    }
}
