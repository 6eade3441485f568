using System.Collections.Generic;
using DG.Tweening;
using SWS;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Weltavex
{
    // Builds what Unity's scene would hold, then says the scene is loaded. Tests build it the same way.
    public static class SceneBuilder
    {
        private static Transform _Canvas;

        public static void Build(string prefsFile, bool phone)
        {
            PlayerPrefs.Open(prefsFile);
            Application.isMobilePlatform = phone;
            SystemInfo.supportsGyroscope = phone;

            var rig = Make("CameraRig").AddComponent<FollowCamera>();
            var camera = Make("Main Camera", rig.transform);
            camera.AddComponent<Camera>();
            camera.AddComponent<FxPro>();
            camera.AddComponent<BlurBehind>();
            camera.transform.localPosition = new Vector3(0, 0.5f, -4);

            var plane = BuildPlane();
            rig.target = plane.transform;

            var manager = Make("GameManager");
            var game = manager.AddComponent<GameManager>();
            manager.AddComponent<PathManager>();
            game.CFGArr = new[]
            {
                new GameManager.ThemeCFG { theme = GameManager.ThemeEnum.Void, background = BuildBackground<Background>("Void") },
                new GameManager.ThemeCFG { theme = GameManager.ThemeEnum.Tunnel, background = BuildTunnel() },
                new GameManager.ThemeCFG { theme = GameManager.ThemeEnum.DeepSea, background = BuildBackground<Background>("DeepSea") }
            };
            manager.AddComponent<PiecesManager>();
            manager.AddComponent<InputManager>();
            manager.AddComponent<WInputController>();
            Make("Curve").AddComponent<CurveManager>();
            BuildRender();
            BuildAudio();
            BuildSpawners();

            var walls = Make("Walls");
            walls.AddComponent<Follow>();
            Box("Wall", walls.transform, new Vector3(0, 12, 0), new Vector3(40, 10, 20));
            Box("Wall", walls.transform, new Vector3(0, -12, 0), new Vector3(40, 10, 20));
            Box("Wall", walls.transform, new Vector3(12, 0, 0), new Vector3(10, 40, 20));
            Box("Wall", walls.transform, new Vector3(-12, 0, 0), new Vector3(10, 40, 20));

            BuildUI();
            Engine.LoadScene();
            Engine.Frame();
        }

        #region Scene
        private static GameObject BuildPlane()
        {
            var go = Make("Plane");
            var plane = go.AddComponent<PlaneController>();
            go.AddComponent<PlaneTrigger>();
            go.AddComponent<splineMove>().speed = 22;
            go.AddComponent<BoxCollider>().isTrigger = true;
            go.AddComponent<Rigidbody>();
            plane.transform.position = plane.startPos;
            plane.rotationSpeed = -120;
            plane.yMoveSpeed = 6;
            plane.axisFactor = 0.3f;
            plane.rewindSpeedAccEase = Ease.InQuad;
            plane.planeModel = Make("PlaneModel", go.transform).transform;
            plane.propellor = Make("Propellor", plane.planeModel).transform;
            plane.planeLight1 = Make("Light1", go.transform).AddComponent<Light>();
            plane.planeLight2 = Make("Light2", go.transform).AddComponent<Light>();
            plane.tearsParticles = new[] { Make("Tears", plane.planeModel).AddComponent<ParticleSystem>() };
            plane.burst = Prefab("Burst").AddComponent<ParticleSystem>();
            plane.endParticle = Prefab("EndParticle").AddComponent<ParticleSystem>();
            plane.startPoint = Make("StartPoint").transform;
            plane.endPoint = Make("EndPoint").transform;
            return go;
        }

        private static T BuildBackground<T>(string theme) where T : Background
        {
            var go = Make(theme + "Background");
            var background = go.AddComponent<T>();
            go.AddComponent<FollowByGameStatus>().followStatus = GameManager.GameStatusEnum.Gaming;
            background.particleArr = new[] { Make(theme + "Dust", go.transform).AddComponent<ParticleSystem>() };
            return background;
        }

        private static TunnelBackground BuildTunnel()
        {
            var tunnel = BuildBackground<TunnelBackground>("Tunnel");
            tunnel.ghostPlaneFlag = true;
            tunnel.ringMaterial = new Material { name = "Ring" };
            tunnel.ringPrefab = Prefab("Ring");
            tunnel.ringPrefab.AddComponent<MeshRenderer>().material = tunnel.ringMaterial;
            tunnel.ghostPlanePrefab = Prefab("GhostPlane");
            tunnel.ghostPlanePrefab.AddComponent<GhostPlaneMove>();
            return tunnel;
        }

        private static void BuildRender()
        {
            var render = Make("RenderManager").AddComponent<RenderManager>();
            // Red, orange, yellow, green, cyan, blue, purple, white.
            float[] hues = { 0f, 0.08f, 0.16f, 0.33f, 0.5f, 0.62f, 0.78f, 0f };
            var defines = new List<RenderManager.ColorDefine>();
            for (int i = 0; i < hues.Length; i++)
            {
                defines.Add(new RenderManager.ColorDefine
                {
                    limit1 = i == 7 ? Color.white : Color.HSVToRGB(hues[i], 1, 1),
                    limit2 = i == 7 ? new Color(0.9f, 0.9f, 0.9f) : Color.HSVToRGB(hues[i] + 0.04f, 0.8f, 1)
                });
            }
            render.colorDefineArr = defines.ToArray();
            render.CFGArr = new[]
            {
                RenderCFG(GameManager.ThemeEnum.Void, RenderManager.ColorTypeEnum.white, RenderManager.ColorTypeEnum.purple, RenderManager.ColorTypeEnum.blue),
                RenderCFG(GameManager.ThemeEnum.Tunnel, RenderManager.ColorTypeEnum.red, RenderManager.ColorTypeEnum.orange, RenderManager.ColorTypeEnum.yellow),
                RenderCFG(GameManager.ThemeEnum.DeepSea, RenderManager.ColorTypeEnum.cyan, RenderManager.ColorTypeEnum.green, RenderManager.ColorTypeEnum.blue)
            };
        }

        private static RenderManager.RenderCFG RenderCFG(GameManager.ThemeEnum theme, params RenderManager.ColorTypeEnum[] types)
        {
            return new RenderManager.RenderCFG { theme = theme, colorTypeArr = types, normalFogStart = 10 };
        }

        private static void BuildAudio()
        {
            var go = Make("AudioManager");
            var audio = go.AddComponent<AudioManager>();
            audio.musicSource = go.AddComponent<AudioSource>();
            audio.musicSource.loop = true;
            audio.soundSource = go.AddComponent<AudioSource>();
            string[] songs = { "Drift", "Echo", "Tide" };
            audio.musicArr = new AudioManager.Music[songs.Length];
            for (int i = 0; i < songs.Length; i++)
            {
                audio.musicArr[i] = new AudioManager.Music { name = songs[i], sprite = new Sprite { name = songs[i] }, clip = new AudioClip { name = songs[i] }, beatFile = "Music/song" + i };
            }
            audio.throughClip = new AudioClip { name = "Through" };
            audio.getPieceClip = new AudioClip { name = "GetPiece" };
            audio.bookOpenClip = new AudioClip { name = "BookOpen" };
            audio.bookCloseClip = new AudioClip { name = "BookClose" };
            audio.pageTurnClip = new AudioClip { name = "PageTurn" };
            audio.widgetClip = new AudioClip { name = "Widget" };
            audio.buttonOnClip = new AudioClip { name = "ButtonOn" };
            audio.buttonOffClip = new AudioClip { name = "ButtonOff" };
        }

        private static void BuildSpawners()
        {
            var spawner = Make("CollisionSpawner").AddComponent<CollisionSpawner>();
            spawner.guideCollisionArr = new[]
            {
                new KTransform.SimpleTrans { pos = new Vector3(0, 2, 0), rot = Vector3.zero },
                new KTransform.SimpleTrans { pos = Vector3.zero, rot = Vector3.zero },
                new KTransform.SimpleTrans { pos = Vector3.zero, rot = new Vector3(0, 0, 60) },
                new KTransform.SimpleTrans { pos = Vector3.zero, rot = Vector3.zero }
            };

            var gapNormal = Obstacle<GapNormal>(1, PlaneCollision.collisionTypeEnum.Gap);
            gapNormal.top = Part(gapNormal, "Top", 0);
            gapNormal.bottom = Part(gapNormal, "Bottom", 180);
            var gapDouble = Obstacle<GapDouble>(2, PlaneCollision.collisionTypeEnum.Gap);
            gapDouble.top = Part(gapDouble, "Top", 0);
            gapDouble.bottom = Part(gapDouble, "Bottom", 180);
            gapDouble.middle = Make("Middle", gapDouble.transform).transform;
            Box("Block", gapDouble.middle, Vector3.zero, new Vector3(1, 1, 1));
            gapDouble.moveDuration = 1;
            gapDouble.stayDuration = 1;
            var gapCross = Obstacle<GapCross>(3, PlaneCollision.collisionTypeEnum.Gap);
            gapCross.topLeft = Quarter(gapCross, "TopLeft", -1, 1);
            gapCross.topRight = Quarter(gapCross, "TopRight", 1, 1);
            gapCross.bottomLeft = Quarter(gapCross, "BottomLeft", -1, -1);
            gapCross.bottomRight = Quarter(gapCross, "BottomRight", 1, -1);
            gapCross.moveDuration = 1;
            gapCross.stayDuration = 1;
            var holeRect = Obstacle<HoleRect>(4, PlaneCollision.collisionTypeEnum.Hole);
            holeRect.collisionArr = new[] { Part(holeRect, "Up", 0), Part(holeRect, "Down", 180) };
            holeRect.minDis = 0;
            holeRect.disDiff = 3.2f;
            holeRect.moveIntervalMin = 0.5f;
            holeRect.moveIntervalMax = 1.5f;
            var holeRound = Obstacle<HoleRound>(5, PlaneCollision.collisionTypeEnum.Hole);
            holeRound.hole = Make("Hole", holeRound.transform).transform;
            holeRound.sizeFactor = 1.5f;
            Box("Block", holeRound.hole, new Vector3(0, 11, 0), new Vector3(44, 20, 1));
            Box("Block", holeRound.hole, new Vector3(0, -11, 0), new Vector3(44, 20, 1));
            Box("Block", holeRound.hole, new Vector3(11, 0, 0), new Vector3(20, 2, 1));
            Box("Block", holeRound.hole, new Vector3(-11, 0, 0), new Vector3(20, 2, 1));
            var laserFixed = Obstacle<LaserFixed>(6, PlaneCollision.collisionTypeEnum.Laser);
            laserFixed.laser = Make("Laser", laserFixed.transform).transform;
            laserFixed.scaleFactor = 1.5f;
            Box("Beam", laserFixed.laser, new Vector3(0, 1.5f, 0), new Vector3(60, 1, 2));
            Box("Beam", laserFixed.laser, new Vector3(0, -1.5f, 0), new Vector3(60, 1, 2));
            var laserRect = Obstacle<LaserRect>(7, PlaneCollision.collisionTypeEnum.Laser);
            laserRect.laserArr = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                var side = Make("Side" + i, laserRect.transform).transform;
                side.localEulerAngles = new Vector3(0, 0, 90 * i);
                laserRect.laserArr[i] = Box("Laser", side, Vector3.zero, new Vector3(1, 0.5f, 4)).transform;
            }
            var roller = Obstacle<Roller>(8, PlaneCollision.collisionTypeEnum.StickRoller);
            roller.pedestal = Make("Pedestal", roller.transform).transform;
            roller.speed = 90;
            Box("Stick", roller.pedestal, new Vector3(16, 0, 0), new Vector3(29, 1, 2));
            Box("Stick", roller.pedestal, new Vector3(-16, 0, 0), new Vector3(29, 1, 2));
            var wave = Obstacle<WaveUnit>(9, PlaneCollision.collisionTypeEnum.StickWave);
            wave.top = Part(wave, "Top", 0);
            wave.bottom = Part(wave, "Bottom", 180);

            var all = new PlaneCollision[] { gapNormal, gapDouble, gapCross, holeRect, holeRound, laserFixed, laserRect, roller, wave };
            foreach (var c in all)
                Box("Channel", c.transform, Vector3.zero, new Vector3(60, 60, 1));

            var container = Make("CollisionContainer").AddComponent<CollisionContainer>();
            container.levelArr = new[]
            {
                Level("Gaps", new PlaneCollision[] { gapNormal, wave }, new PlaneCollision[] { gapDouble, gapCross }),
                Level("Holes", new PlaneCollision[] { holeRound, holeRect }, new PlaneCollision[] { holeRect }),
                Level("Lasers", new PlaneCollision[] { laserFixed, laserRect }, new PlaneCollision[] { laserRect, roller }),
                Level("Mixed", new PlaneCollision[] { gapNormal, gapCross, holeRound, laserRect, roller, wave }, new PlaneCollision[] { gapDouble, holeRect })
            };

            var texts = Make("TextSpawner").AddComponent<TextSpawner>();
            var flow = Prefab("FlowText");
            texts.prefab = flow.AddComponent<FlowText>();
            texts.prefab.TMPRO = flow.AddComponent<TextMeshPro>();
            texts.prefab.disParticle = Prefab("DisParticle").AddComponent<ParticleSystem>();
        }

        private static CollisionContainer.Level Level(string name, PlaneCollision[] normal, PlaneCollision[] difficult)
        {
            return new CollisionContainer.Level { name = name, normalArr = normal, difficultArr = difficult, normalLastArr = normal, difficultLastArr = difficult };
        }

        private static T Obstacle<T>(int code, PlaneCollision.collisionTypeEnum type) where T : PlaneCollision
        {
            var c = Prefab(typeof(T).Name).AddComponent<T>();
            c.codeName = code;
            c.collisionType = type;
            return c;
        }

        // A part of an obstacle whose block fills the side of it above its own up.
        private static Transform Part(PlaneCollision c, string name, float rotZ)
        {
            var part = Make(name, c.transform).transform;
            part.localEulerAngles = new Vector3(0, 0, rotZ);
            Box("Block", part, new Vector3(0, 10, 0), new Vector3(60, 20, 1));
            return part;
        }

        private static Transform Quarter(PlaneCollision c, string name, float x, float y)
        {
            var part = Make(name, c.transform).transform;
            Box("Block", part, new Vector3(10 * x, 10 * y, 0), new Vector3(20, 20, 1));
            return part;
        }

        private static GameObject Box(string name, Transform parent, Vector3 center, Vector3 size)
        {
            var go = Make(name, parent);
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = center;
            box.size = size;
            return go;
        }
        #endregion

        #region UI
        private static void BuildUI()
        {
            var canvas = Ui("Canvas", null);
            _Canvas = canvas.transform;
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CanvasScaler>();
            var ui = canvas.AddComponent<UIManager>();
            ui.blurMaterial = new Material { name = "Blur" };
            ui.uiMaterial = new Material { name = "UI" };
            ui.shieldColor = new Color(0, 0, 0, 0.6f);
            ui.voyageText = Label("Voyage", _Canvas);
            ui.debugText = Label("Debug", _Canvas);
            ui.changeColorBtn = MakeButton("ChangeColor", _Canvas);
            ui.changeColorBtn.gameObject.SetActive(false);
            ui.blackCG = Ui("Black", _Canvas).AddComponent<CanvasGroup>();
            ui.blackCG.blocksRaycasts = false;
            var shields = new List<Image>();

            var main = Widget<MainWidget>("MainWidget");
            main.bookModel = Make("BookModel").transform;
            main.bookParticle = Make("BookParticle").AddComponent<ParticleSystem>();
            main.bookIconBg = Ui("BookIconBg", main.transform);
            MakeButton("Postcard", main.bookIconBg.transform);
            main.googleIconBg = Ui("GoogleIconBg", main.transform);
            MakeButton("Achievements", main.googleIconBg.transform);
            main.zenIconBg = Ui("ZenIconBg", main.transform);
            MakeButton("Zen", main.zenIconBg.transform);
            main.settingsBtn = MakeButton("Settings", main.transform);
            main.startBtn = MakeButton("Start", main.transform);
            main.startBtn.gameObject.AddComponent<Animator>();
            main.pieceCountText = Label("PieceCount", main.transform);

            var game = Widget<GameWidget>("GameWidget");
            game.exitBtn = MakeButton("Exit", game.transform).gameObject;
            game.pauseBtn = MakeButton("Pause", game.transform).gameObject;
            game.playBtn = MakeButton("Play", game.transform).gameObject;
            game.playBtn.AddComponent<CanvasGroup>();
            game.playBtn.AddComponent<Animator>();
            game.leftFinger = Finger("LeftFinger", game.transform);
            game.rightFinger = Finger("RightFinger", game.transform);
            game.hint = Label("GuideHint", game.transform);
            game.songCG = Ui("Song", game.transform).AddComponent<CanvasGroup>();
            game.songCG.alpha = 0;
            Ui("Disc", game.songCG.transform).AddComponent<Image>();
            Label("SongName", game.songCG.transform);

            var book = Widget<BookWidget>("BookWidget");
            shields.Add(Shield("BookBack", book.transform, ui.PostcardShieldClicked));
            book.bookCG = Ui("Book", book.transform).AddComponent<CanvasGroup>();
            book.bookBG = Ui("BookBG", book.bookCG.transform).transform;
            book.textCG = Ui("BookText", book.bookBG).AddComponent<CanvasGroup>();
            book.summaryText = Label("Summary", book.textCG.transform);
            book.content1Text = Label("Content1", book.textCG.transform);
            book.content2Text = Label("Content2", book.textCG.transform);
            book.border1 = Ui("Border1", book.bookBG).AddComponent<Image>();
            book.border2 = Ui("Border2", book.bookBG).AddComponent<Image>();
            book.bookmarkList = new List<CanvasGroup>();
            foreach (var theme in new[] { "Void", "Tunnel", "DeepSea", "EX" })
            {
                var mark = Ui(theme + "Mark", book.transform).AddComponent<CanvasGroup>();
                MakeButton("Bookmark" + theme, mark.transform);
                book.bookmarkList.Add(mark);
            }
            book.videoButton = MakeButton("BookVideo", book.transform);
            book.guideBtn = Ui("BookGuide", book.transform);
            book.guideBtn.AddComponent<Animator>();
            book.guideBtn.SetActive(false);
            book.manCorner = new Sprite { name = "ManCorner" };
            book.womanCorner = new Sprite { name = "WomanCorner" };
            book.thirdBorder = new Sprite { name = "ThirdBorder" };
            book.point = new Sprite { name = "Point" };
            book.pointDark = new Sprite { name = "PointDark" };
            book.pointLight = new Sprite { name = "PointLight" };

            var setting = Widget<SettingWidget>("SettingWidget");
            shields.Add(Shield("SettingsBack", setting.transform, ui.SettingsCGHide));
            setting.xDistance = 100;
            setting.moveDuration = 0.3f;
            setting.inputGroup = Ui("InputGroup", setting.transform);
            setting.inputFg = Fg("InputFg", setting.inputGroup.transform);
            var inputs = setting.inputGroup.AddComponent<ToggleGroup>();
            setting.gyroToggle = MakeToggle("Gyro", setting.inputGroup.transform, inputs);
            setting.touchToggle = MakeToggle("Touch", setting.inputGroup.transform, inputs);
            var qualityGroup = Ui("QualityGroup", setting.transform);
            setting.qualityFg = Fg("QualityFg", qualityGroup.transform);
            var qualities = qualityGroup.AddComponent<ToggleGroup>();
            setting.performanceToggle = MakeToggle("Performance", qualityGroup.transform, qualities);
            setting.qualityToggle = MakeToggle("Quality", qualityGroup.transform, qualities);
            var languageGroup = Ui("LanguageGroup", setting.transform);
            setting.languageFg = Fg("LanguageFg", languageGroup.transform);
            var languages = languageGroup.AddComponent<ToggleGroup>();
            setting.englishToggle = MakeToggle("English", languageGroup.transform, languages);
            setting.simpleToggle = MakeToggle("Simplified", languageGroup.transform, languages);
            setting.traditionalToggle = MakeToggle("Traditional", languageGroup.transform, languages);
            setting.yInverseToggle = MakeToggle("YInverse", setting.transform, null);
            setting.yInverseCG = Fg("YInverseFg", setting.yInverseToggle.transform).GetComponent<CanvasGroup>();
            setting.aboutButton = MakeButton("About", setting.transform);
            setting.helpButton = MakeButton("Help", setting.transform);
            setting.restoreButton = MakeButton("Restore", setting.transform);

            var zen = Widget<ZenWidget>("ZenWidget");
            shields.Add(Shield("ZenBack", zen.transform, ui.ZenShieldClicked));
            zen.title = Label("ZenTitle", zen.transform);
            zen.pointParent = Ui("Points", zen.transform).transform;
            zen.buyMask = Mask("BuyMask", "Buy", zen.transform);
            Ui("Hint", zen.buyMask);
            zen.videoMask = Mask("VideoMask", "ZenVideo", zen.transform);
            zen.WXMask = Mask("WXMask", "WeChatPay", zen.transform);
            zen.ZFBMask = Mask("ZFBMask", "Alipay", zen.transform);
            var songs = Ui("Songs", zen.transform);
            songs.AddComponent<CanvasGroup>();
            for (int i = 0; i < 3; i++)
            {
                var song = Ui("SongItem" + i, songs.transform);
                song.AddComponent<CanvasGroup>();
                MakeButton("Song" + i, song.transform);
            }
            songs.SetActive(false);
            zen.songParent = songs.transform;

            var indicator = Widget<IndicatorWidget>("IndicatorWidget");
            indicator.loadingCG = Ui("Loading", indicator.transform).AddComponent<CanvasGroup>();
            var guide = Widget<GuideWidget>("GuideWidget");
            guide.hintText = Label("GuideText", guide.transform);
            guide.touchGuideData = new GuideWidget.GuideData { guideStrKey = new[] { "Guide/Touch1", "Guide/Touch2" }, guideStrDuration = new[] { 3f, 6f } };
            guide.gyroGuideData = new GuideWidget.GuideData { guideStrKey = new[] { "Guide/Gyro1", "Guide/Gyro2" }, guideStrDuration = new[] { 3f, 6f } };
            var hint = Widget<HintWidget>("HintWidget");
            Label("HintText", hint.transform).text = "Two fingers steer the plane: slide them up or down together to climb or dive, apart to turn.";
            MakeButton("HintOK", hint.transform);
            ui.shieldArr = shields.ToArray();
        }

        private static T Widget<T>(string name) where T : Component
        {
            var go = Ui(name, _Canvas);
            var cg = go.AddComponent<CanvasGroup>();
            cg.alpha = 0;
            cg.blocksRaycasts = false;
            return go.AddComponent<T>();
        }

        private static Image Shield(string name, Transform parent, UnityEngine.Events.UnityAction click)
        {
            var button = MakeButton(name, parent);
            button.onClick.AddListener(click);
            return button.GetComponent<Image>();
        }

        private static RectTransform Finger(string name, Transform parent)
        {
            var finger = Ui(name, parent);
            finger.AddComponent<CanvasGroup>().alpha = 0;
            Ui("Light", finger.transform).AddComponent<Image>();
            return (RectTransform)finger.transform;
        }

        private static Transform Fg(string name, Transform parent)
        {
            var fg = Ui(name, parent);
            fg.AddComponent<CanvasGroup>();
            return fg.transform;
        }

        private static RectTransform Mask(string name, string buttonName, Transform parent)
        {
            var mask = Ui(name, parent);
            mask.AddComponent<CanvasGroup>();
            MakeButton(buttonName, mask.transform);
            return (RectTransform)mask.transform;
        }

        private static Button MakeButton(string name, Transform parent)
        {
            var go = Ui(name, parent);
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            Label(name + "Label", go.transform).text = name;
            return button;
        }

        private static Toggle MakeToggle(string name, Transform parent, ToggleGroup group)
        {
            var go = Ui(name, parent);
            var toggle = go.AddComponent<Toggle>();
            toggle.group = group;
            Label(name + "Label", go.transform).text = name;
            return toggle;
        }

        private static Text Label(string name, Transform parent)
        {
            return Ui(name, parent).AddComponent<Text>();
        }

        private static GameObject Ui(string name, Transform parent)
        {
            var go = Make(name, parent);
            go.AddComponent<RectTransform>();
            return go;
        }
        #endregion

        private static GameObject Make(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        // Prefabs are inactive objects of the scene: only their copies run.
        private static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }
    }
}
