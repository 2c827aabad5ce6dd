// The PlatformPlanet scene (Platform Planet), loaded by GameBase beside the shell: the main camera carrying
// the game manager and CameraFollow, the scenery camera, the stack and piece holders, the target marker, the
// planet, the saucers' flight ends, the HUD with its score and accuracy texts, and the dev panel (shown in
// debug builds) with its settings. Also the prefabs the manager and the slabs load, and their sounds.
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using static Player.Kit;

namespace Player.Scenes
{
    /// <summary>
    /// Every member is static: the Scene attribute marks Build, the Assets attribute marks Art, and
    /// the Prefab attribute marks each builder under the resource path it names.
    /// </summary>
    public static class PlatformPlanetScene
    {
        [Assets]
        static void Art()
        {
            // Four of the clips sit under the game's own audio folder and one, Clink2, is shared
            // with other games.
            Engine.RegisterArt(typeof(AudioClip), "Games/PlatformPlanet/Audio/GameOver", "Games/PlatformPlanet/Audio/Accuracy",
                "Games/PlatformPlanet/Audio/AccuracyBonus", "Games/PlatformPlanet/Audio/UFO", "Audio/GamesShared/Clink2");
        }

        [Scene("PlatformPlanet")]
        public static void Build()
        {
            // GameBase owns the audio listener, so the game's camera has none. CameraFollow only moves the
            // camera, so it is turned once to look at the stack from its starting offset.
            var cam = MainCamera(orthographic: false, position: new Vector3(5, 1.4f, 5), listener: false);
            // From (5, 1.4, 5) toward (0, -0.1, 0) the view direction is (-5, -1.5, -5), tilted
            // about 12 degrees below level across the stack's base.
            cam.transform.LookAt(new Vector3(0, -0.1f, 0));
            var follow = cam.gameObject.Add<CameraFollow>();
            // The follow offset is 0.1 higher than the starting position, so the first follow step
            // lifts the camera slightly while keeping the same turn.
            follow.offset = new Vector3(5, 1.5f, 5);
            // The manager shares the camera's object, but it still receives the camera through
            // mainCam rather than finding it.
            var gm = cam.gameObject.Add<PlatformPlanetGameManager>();
            gm.mainCam = cam;

            var scenery = Go("SceneryCamera", null, typeof(Camera));
            scenery.transform.position = new Vector3(0, 2, -20);
            // A depth of -1 renders the scenery camera before any camera with a higher depth, so
            // those cameras draw over it.
            scenery.GetComponent<Camera>().depth = -1;
            gm.sceneryCam = scenery.GetComponent<Camera>();

            gm.stackHolder = Go("StackHolder").transform;
            gm.pieceHolder = Go("PieceHolder").transform;
            gm.nextTargetMarker = Go("NextTargetMarker");
            var planet = Go("PlanetSurface", null, typeof(MeshFilter), typeof(MeshRenderer));
            planet.transform.position = new Vector3(0, -0.5f, 0);
            // The surface is 40 units wide and deep, flattened to one unit high and centred half a
            // unit below zero.
            planet.transform.localScale = new Vector3(40, 1, 40);
            gm.planetSurface = planet.GetComponent<MeshRenderer>();
            gm.ufoStartPos = Go("UFOStartPos").transform;
            // The saucers fly between opposite corners, (-8, 0, 8) and (8, 0, -8), a diagonal of
            // about 22.6 units through the origin the camera looks at.
            gm.ufoStartPos.position = new Vector3(-8, 0, 8);
            gm.ufoEndPos = Go("UFOEndPos").transform;
            gm.ufoEndPos.position = new Vector3(8, 0, -8);
            gm.uiHeightText = Go("HeightText", null, typeof(TextMeshPro)).GetComponent<TextMeshPro>();
            gm.uiHeightText.transform.position = new Vector3(0, 0.5f, 1.2f);
            // The manager is given exactly four slab colours, in this order.
            gm.colours = new[] { new Color(0.95f, 0.45f, 0.3f), new Color(0.3f, 0.6f, 0.95f), new Color(0.5f, 0.9f, 0.4f), new Color(0.9f, 0.8f, 0.3f) };

            var hud = Canvas("HUDCanvas", null, RenderMode.ScreenSpaceOverlay, 5);
            gm.HUDCanvas = hud.GetComponent<Canvas>();
            gm.scoreUIText = Tmp("ScoreText", hud.transform, "", -700, 400, 400);
            gm.accuracyText = Text("AccuracyText", hud.transform, "", -700, 340, 400);
            gm.forwardBackwardLabel = Text("ForwardBackwardLabel", hud.transform, "", -700, 280, 400);
            // Options passes true to ShowHideOptions and the dev panel's Close passes false, so
            // one manager method serves both buttons. DebugOnly limits the button to debug builds.
            Button("OptionsButton", hud.transform, "Options", 800, 380, 200, 60, gm, nameof(gm.ShowHideOptions), true).gameObject.Add<DebugOnly>();

            var dev = Panel("DevPanel", hud.transform);
            gm.devPanel = dev.gameObject;
            // The texts are the starting values shown in the panel; each reaches its setter only
            // when the edit ends.
            gm.minSpeedInput = Field(dev, "MinSpeedInput", "0.5", 300, gm, nameof(gm.SetMinSpeed));
            gm.startSpeedInput = Field(dev, "StartSpeedInput", "2", 220, gm, nameof(gm.SetStartSpeed));
            gm.speedDeltaInput = Field(dev, "SpeedDeltaInput", "0.0075", 140, gm, nameof(gm.SetSpeedDelta));
            // Unlike the three fields above, the step fields pass an extra argument of 0 along
            // with the call.
            gm.accuracyStepsInput = Field(dev, "AccuracyStepsInput", "4", 60, gm, nameof(gm.SetAccuracySteps), 0);
            gm.colorStepsInput = Field(dev, "ColorStepsInput", "6", -20, gm, nameof(gm.SetColorSteps), 0);
            gm.moveCurveSlider = Slider("MoveCurveSlider", dev, 1, 300, 300);
            // The range is set after the slider is created and before its listener is added, so
            // range changes made during setup never call SetMoveCurve.
            gm.moveCurveSlider.minValue = 0.4f; gm.moveCurveSlider.maxValue = 4;
            On(gm.moveCurveSlider.onValueChanged, gm, nameof(gm.SetMoveCurve));
            gm.bonusSizeSlider = Slider("BonusSizeSlider", dev, 0.2f, 300, 220);
            On(gm.bonusSizeSlider.onValueChanged, gm, nameof(gm.SetBonusSize));
            gm.accThreshInput = Slider("AccuracyThresholdSlider", dev, 0, 300, 140);
            // The value is set last, after both bounds, so 950 lands inside 750 to 990 instead of
            // being clamped to the slider's earlier range.
            gm.accThreshInput.minValue = 750; gm.accThreshInput.maxValue = 990; gm.accThreshInput.value = 950;
            On(gm.accThreshInput.onValueChanged, gm, nameof(gm.SetAccuracyThreshold));
            gm.smoothStepToggle = Toggle("SmoothStepToggle", dev, false, 300, 60);
            On(gm.smoothStepToggle.onValueChanged, gm, nameof(gm.SetSmoothstep));
            // Magnetic snap starts on and smoothstep starts off.
            gm.magneticSnapToggle = Toggle("MagneticSnapToggle", dev, true, 300, -20);
            On(gm.magneticSnapToggle.onValueChanged, gm, nameof(gm.SetMagneticSnap));
            // Only the Start button is kept on the manager; the other panel buttons are wired here
            // and not stored.
            gm.startButton = Button("StartButton", dev, "Start", -300, -150, 200, 60, gm, nameof(gm.BeginBuilding));
            Button("StackButton", dev, "Stack", -80, -150, 200, 60, gm, nameof(gm.ShowHideStack));
            Button("PiecesButton", dev, "Pieces", 140, -150, 200, 60, gm, nameof(gm.ShowHidePieces));
            Button("PiecesFallButton", dev, "Pieces fall", 360, -150, 200, 60, gm, nameof(gm.TogglePiecesFall));
            Button("CloseButton", dev, "Close", 0, -250, 200, 60, gm, nameof(gm.ShowHideOptions), false);
            // Both canvases start hidden. The dev panel sits inside the HUD, so activating the HUD
            // alone still leaves the panel shut.
            dev.gameObject.SetActive(false);
            hud.SetActive(false);
        }

        /// <summary>A dev panel input that hands its text to the manager when the edit ends.</summary>
        static TMP_InputField Field(Transform panel, string name, string text, float y, Object gm, string method, params object[] args)
        {
            // The field is created empty and filled afterwards; its listener is added last, so
            // filling it reports nothing to the manager.
            var f = Input(name, panel, "", -300, y, 300);
            f.text = text;
            // Any extra arguments are forwarded with the method name, which is how the step fields
            // pass their 0.
            On(f.onEndEdit, gm, method, args);
            return f;
        }

        /// <summary>A slab: a cube the full width and depth of the stack, one slab high.</summary>
        [Prefab("Games/PlatformPlanet/Prefabs/Slab")]
        static GameObject Slab()
        {
            var slab = GameObject.CreatePrimitive(PrimitiveType.Cube);
            slab.name = "Slab";
            // A primitive cube is one unit on each side, so scaling by the three constants makes
            // the slab exactly one slab's size.
            slab.transform.localScale = new Vector3(PlatformPlanetGameManager.Constants.SLAB_WIDTH,
                PlatformPlanetGameManager.Constants.SLAB_HEIGHT, PlatformPlanetGameManager.Constants.SLAB_DEPTH);
            // The global prefix is needed because, inside this class, the name Slab means this
            // builder method rather than the component type.
            slab.Add<global::Slab>();
            return slab;
        }

        [Prefab("Games/PlatformPlanet/Prefabs/UFO")]
        static GameObject Ufo() => Saucer("UFO", new Color(0.6f, 0.8f, 0.9f));

        [Prefab("Games/PlatformPlanet/Prefabs/UFO_Alt")]
        static GameObject UfoAlt() => Saucer("UFO_Alt", new Color(0.9f, 0.4f, 0.8f));

        /// <summary>A flat saucer with its looping wobble.</summary>
        static GameObject Saucer(string name, Color colour)
        {
            var ufo = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            ufo.name = name;
            ufo.transform.localScale = new Vector3(1, 0.3f, 1);
            // Accessing material gives this saucer its own material instance, so the two variants
            // keep their separate tints.
            ufo.GetComponent<Renderer>().material.color = colour;
            var anim = ufo.Add<Animation>();
            // The clip is registered under the same name it carries and is also set as the default
            // clip, so the component can play it either by name or as the default.
            var wobble = new AnimationClip { name = "UFO_Wobble", wrapMode = WrapMode.Loop };
            anim.clip = wobble;
            anim.AddClip(wobble, "UFO_Wobble");
            ufo.Add<UFO>();
            return ufo;
        }

        /// <summary>A flat square that grows and fades from a well placed slab's top.</summary>
        [Prefab("Games/PlatformPlanet/Prefabs/AccuracyMarker")]
        static GameObject AccuracyMarker()
        {
            var marker = GameObject.CreatePrimitive(PrimitiveType.Cube);
            marker.name = "AccuracyMarker";
            // DestroyImmediate removes the cube's collider before the object is returned, so the
            // finished prefab has none; Destroy would only remove it later in the frame.
            Object.DestroyImmediate(marker.GetComponent<Collider>());
            // As with Slab, the global prefix picks the component type over this builder method of
            // the same name.
            marker.Add<global::AccuracyMarker>();
            return marker;
        }

        /// <summary>Sparks along the four edges of a widened slab; gone once all four have died out.</summary>
        [Prefab("Games/PlatformPlanet/Prefabs/AccuracyEdgeParticles")]
        static GameObject AccuracyEdgeParticles()
        {
            var root = Go("AccuracyEdgeParticles");
            var auto = root.Add<AutoDestroyParticlePrefab>();
            ParticleSystem Edge(string name, Vector3 at)
            {
                // This local function uses root from the enclosing method, so each emitter is
                // created as a child of it.
                var ps = Go(name, root.transform, typeof(ParticleSystem), typeof(ParticleSystemRenderer)).GetComponent<ParticleSystem>();
                ps.transform.localPosition = at;
                var main = ps.main;
                main.loop = false;
                // Each emitter plays once for half a second and its particles also live half a
                // second, so every burst stops on its own.
                main.duration = 0.5f;
                main.startLifetime = 0.5f;
                return ps;
            }
            // The emitters sit half a unit from the centre along plus and minus X and Z, at the
            // midpoints of a unit square's four sides.
            auto.posX = Edge("PosX", new Vector3(0.5f, 0, 0));
            auto.negX = Edge("NegX", new Vector3(-0.5f, 0, 0));
            auto.posZ = Edge("PosZ", new Vector3(0, 0, 0.5f));
            auto.negZ = Edge("NegZ", new Vector3(0, 0, -0.5f));
            return root;
        }
    }
}
