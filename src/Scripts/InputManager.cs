/*
 * Turns player input into InputData, a steering vector, using the method stored in InputType and
 * saved in PlayerPrefs. Off mobile, Update reads the keyboard axes every frame whatever the type.
 * On mobile, Update reads the gyro, DragTwoCB reads two-finger drags and StickActionHandler reads
 * the on-screen stick, each acting only when its type is selected. Init turns screen height and
 * dpi into the vertical band that touch input is measured against: a physical band on large
 * screens (PadFlag), or a share of the height otherwise.
 */
using UnityEngine;

namespace Weltavex
{
    public class InputManager : MonoBehaviour
    {
        public enum inputTypeEnum
        {
            Stick,
            Touch,
            Gyro
        }

        public static Vector2 InputData;

        private static inputTypeEnum _InputType;
        private static bool _PadFlag;
        private static float _PadYHalf;
        private static float _PadYHalfFactor;
        private static float _PadYMiddle;
        private static float _PhoneYHalf;
        private static float _PhoneYHalfFactor;
        private static float _PhoneYMiddle;
        private static bool _YInverse;
        private static float _TempY0;
        private static float _TempY1;
        private static float _TempX;
        private static float _TempY;
        /// <summary>
        /// Sizes in centimetres; Init converts them to pixels with dpi / 2.54.
        /// </summary>
        public float padYBottomIgnore = 1;
        public float padYHalfRange = 2.5f;
        public float targetFactor = 0.1f;
        public float phoneYHalfRange = 0.7f;
        /// <summary>
        /// Minimum horizontal gap between the two fingers, as a share of screen width.
        /// </summary>
        public float xMinDistance = 0.5f;
        private Transform _inputChild;
        private Transform _inputParent;
        private float _y0;
        private float _y1;
        private Vector2 _tempPos0;
        private Vector2 _tempPos1;
        private Vector3 _tempV3;


        private void DragTwoCB(WDragData data)
        {
            if (_InputType == inputTypeEnum.Touch && !GameManager.ShowTouchGuide)
            {
                if (data.inputEnd)
                {
                    InputData = Vector2.zero;
                }
                else
                {
                    // For each finger, y is how far it has moved since touching down and x is its
                    // current screen x.
                    _tempPos0 = data.inputDataDic[0].pos - data.inputDataDic[0].startPos;
                    _tempPos0.x = data.inputDataDic[0].pos.x;
                    _tempPos1 = data.inputDataDic[1].pos - data.inputDataDic[1].startPos;
                    _tempPos1.x = data.inputDataDic[1].pos.x;
                    // With the default of 0.5, the fingers must be more than half the screen width
                    // apart; closer touches leave InputData unchanged.
                    if (Mathf.Abs(_tempPos0.x - _tempPos1.x) > Screen.width * xMinDistance)
                        InputData = TouchInputCalNoMid(_tempPos0, _tempPos1);
                }
            }
        }

        private void GameStatusChangeHandler(GameManager.GameStatusEnum status)
        {
            switch (status)
            {
                // A new round zeroes input and, in gyro mode, takes the current attitude as the
                // neutral pose that Update measures tilt from.
                case GameManager.GameStatusEnum.Gaming:
                    if (_InputType == inputTypeEnum.Gyro)
                        _inputParent.rotation = Input.gyro.attitude;//复位
                    InputData = Vector2.zero;
                    break;
            }
        }

        private void Init()
        {
            // Example: a 2048 px high screen at 264 dpi gives a phone half-range of 1433.6 px but
            // a pad half-range of about 259.8 px (2.5 cm), so PadFlag is set.
            _PhoneYHalf = Screen.height * phoneYHalfRange;
            _PadYHalf = padYHalfRange * Screen.dpi / 2.54f;
            _PadFlag = Screen.dpi != 0 && _PadYHalf < _PhoneYHalf;
            _PhoneYHalfFactor = 1 / _PhoneYHalf;
            _PadYHalfFactor = 1 / _PadYHalf;
            // The phone band is centred at 40% of the height with a 70% half-range. The pad band
            // is centred padYBottomIgnore + padYHalfRange cm up, so by default it spans 1 cm to 6
            // cm above the bottom.
            _PhoneYMiddle = Screen.height * 0.4f;
            _PadYMiddle = Screen.dpi * (padYBottomIgnore + padYHalfRange) / 2.54f;

            if (Application.isEditor)
                _PadFlag = false;
        }

        private void StickActionHandler(WTouchStick.posTypeEnum posType, Vector2 pos)
        {
            if (_InputType == inputTypeEnum.Stick)
            {
                if (_YInverse)
                    pos.y = -pos.y;
                // A zero value from a released stick takes effect at once; other values ease 15%
                // of the way per event.
                if (pos == Vector2.zero)
                    InputData = pos;
                else
                    InputData = Vector2.Lerp(InputData, pos, 0.15f);
            }
        }

        private void Awake()
        {
            Input.gyro.enabled = true;
            Input.gyro.updateInterval = 0.033f;
            // Touch is the default until another type is saved.
            _InputType = (inputTypeEnum)PlayerPrefs.GetInt("InputType", (int)inputTypeEnum.Touch);
            _YInverse = PlayerPrefs.GetInt("YInverse", 0) == 1;
            Init();
        }

        private void Start()
        {
            GameManager.GameStatusChange += GameStatusChangeHandler;
            // Parent and child objects for the gyro: the parent holds the neutral attitude, so the
            // child's local angles are the tilt from it.
            _inputParent = new GameObject().transform;
            _inputChild = new GameObject().transform;
            _inputChild.parent = _inputParent;
            WDragRecognizer<WDragData>.Register(DragTwoCB, 2);
            WTouchStick.StickAction += StickActionHandler;
        }

        private void Update()
        {
            if (Application.isMobilePlatform == false)
            {
                if (_YInverse)
                    InputData.y = -Input.GetAxis("Vertical");
                else
                    InputData.y = Input.GetAxis("Vertical");

                InputData.x = Input.GetAxis("Horizontal");
            }
            else
            {
                if (_InputType == inputTypeEnum.Gyro)
                {
                    _inputChild.rotation = Input.gyro.attitude;
                    _tempV3 = _inputChild.localEulerAngles;
                    // Angles above 180 are taken as negative, so tilt is signed around the neutral
                    // pose.
                    if (_tempV3.x > 180)
                        _tempV3.x -= 360;
                    if (_tempV3.z > 180)
                        _tempV3.z -= 360;

                    // 0.03 per degree: a 10 degree tilt gives 0.3, and about 33 degrees reaches
                    // the ±1 clamp.
                    _tempV3 *= 0.03f;
                    _tempV3.x = Mathf.Clamp(_tempV3.x, -1, 1);
                    _tempV3.z = Mathf.Clamp(_tempV3.z, -1, 1);
                    // x comes from negated roll; y comes from pitch, negated when YInverse is set.
                    if (_YInverse)
                        InputData = new Vector2(-_tempV3.z, -_tempV3.x);
                    else
                        InputData = new Vector2(-_tempV3.z, _tempV3.x);
                }
            }
        }

        public static inputTypeEnum InputType
        {
            get
            {
                return _InputType;
            }
            set
            {
                if (value != _InputType)
                {
                    _InputType = value;
                    PlayerPrefs.SetInt("InputType", (int)_InputType);
                }
            }
        }

        public static bool PadFlag => _PadFlag;

        /// <summary>
        /// Half-height of the touch band in pixels for the active device class; YBottom and YTop
        /// are YMiddle minus and plus it.
        /// </summary>
        public static float YHalf => _PadFlag ? _PadYHalf : _PhoneYHalf;

        public static bool YInverse
        {
            get
            {
                return _YInverse;
            }
            set
            {
                if (value != _YInverse)
                {
                    _YInverse = value;
                    PlayerPrefs.SetInt("YInverse", _YInverse ? 1 : 0);
                }
            }
        }

        public static float YMiddle => _PadFlag ? _PadYMiddle : _PhoneYMiddle;

        public static float YBottom
        {
            get
            {
                if (_PadFlag)
                    return _PadYMiddle - _PadYHalf;

                return _PhoneYMiddle - _PhoneYHalf;
            }
        }

        public static float YTop
        {
            get
            {
                if (_PadFlag)
                    return _PadYMiddle + _PadYHalf;

                return _PhoneYMiddle + _PhoneYHalf;
            }
        }

        /// <summary>
        /// Each finger's y is measured from the band middle in half-ranges. Their mean gives y, and
        /// their difference gives x, flipped when pos0 is right of pos1, so x is always left finger
        /// minus right finger. Example on a 1000 px phone: with middle 400 and half-range 700,
        /// fingers at 750 and 400 give 0.5 and 0 before ClampAbs1, so y is 0.25.
        /// </summary>
        public static Vector2 TouchInputCal(Vector2 pos0, Vector2 pos1)
        {
            if (_PadFlag)
            {
                _TempY0 = (pos0.y - _PadYMiddle) * _PadYHalfFactor;
                _TempY1 = (pos1.y - _PadYMiddle) * _PadYHalfFactor;
            }
            else
            {
                _TempY0 = (pos0.y - _PhoneYMiddle) * _PhoneYHalfFactor;
                _TempY1 = (pos1.y - _PhoneYMiddle) * _PhoneYHalfFactor;
            }

            _TempY0 = KUtils.ClampAbs1(_TempY0);
            _TempY1 = KUtils.ClampAbs1(_TempY1);
            _TempY = (_TempY0 + _TempY1) * 0.5f;

            if (_YInverse)
                _TempY = -_TempY;

            _TempX = _TempY0 - _TempY1;
            _TempX = KUtils.ClampAbs1(_TempX);
            if (pos0.x > pos1.x)
            {
                _TempX *= -1;
            }
            return new Vector2(_TempX, _TempY);
        }

        /// <summary>
        /// Same as TouchInputCal but without subtracting the middle, for y values that are already
        /// offsets, as DragTwoCB passes.
        /// </summary>
        public static Vector2 TouchInputCalNoMid(Vector2 pos0, Vector2 pos1)
        {
            if (_PadFlag)
            {
                _TempY0 = pos0.y * _PadYHalfFactor;
                _TempY1 = pos1.y * _PadYHalfFactor;
            }
            else
            {
                _TempY0 = pos0.y * _PhoneYHalfFactor;
                _TempY1 = pos1.y * _PhoneYHalfFactor;
            }

            _TempY0 = KUtils.ClampAbs1(_TempY0);
            _TempY1 = KUtils.ClampAbs1(_TempY1);
            _TempY = (_TempY0 + _TempY1) * 0.5f;

            if (_YInverse)
                _TempY = -_TempY;

            _TempX = _TempY0 - _TempY1;
            _TempX = KUtils.ClampAbs1(_TempX);
            if (pos0.x > pos1.x)
            {
                _TempX *= -1;
            }
            return new Vector2(_TempX, _TempY);
        }
    }
}
