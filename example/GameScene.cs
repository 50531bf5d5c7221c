/*
 * Creates in code the object tree that the game's scripts match by tag, name and path. It holds a
 * System object with Program and the views, a player rig whose head is the camera, a Flight
 * driver, bullets, the UI, and a track of triggers and targets. BuildPlayer returns the rig
 * transform, which Build hands to both Flight and the bullets. BuildUI wires button clicks to the
 * view components that Build made. A name changed here must also change where it is matched, such
 * as View's CameraUI/Aim binding or the Player tag that the triggers test.
 */
using System;
using System.Collections.Generic;
using App.Controllers.LogicEvents;
using App.Data;
using App.Views;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace Example
{
    /// <summary>
    /// Builds the game scene as the editor would have saved it: the objects the scripts look up by
    /// tag, name and Bind path, with the inspector values a scene sets and the buttons wired.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Position is the slot: the empty strings keep slots 3, 6 and 7 unnamed so that Targets
        /// sits at index 8.
        /// </summary>
        public static readonly string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Targets" };

        public static void Build(bool offline)
        {
            // At Flight.Speed 50 from the origin, the rig reaches FinalTrigger at z 1200 after 24
            // seconds, within the 60 given here.
            EngineHost.SetStateLength("Init", 1f);
            EngineHost.SetStateLength("Flight", 60f);

            var system = Make("System", null);
            system.tag = "System";
            var program = system.AddComponent<Program>();
            program.Offline = offline;
            system.AddComponent<View>();
            var startMenu = system.AddComponent<StartMenuView>();
            var stars = system.AddComponent<StarsView>();
            system.AddComponent<ShotsView>();
            var promo = system.AddComponent<PromoView>();
            promo.FromDialog = "Promo1";
            promo.ToDialog = "Promo2";
            system.AddComponent<LoadingBarView>();

            var rig = BuildPlayer();
            var flight = Make("Flight", null);
            // Starts inactive, so Flight neither plays the animation nor moves the rig until
            // enabled; the switcher below lists it for the three travelling states.
            flight.SetActive(false);
            flight.AddComponent<Flight>().Rig = rig;
            var switcher = system.AddComponent<StateObjectsSwitcher>();
            // Three entries, one per state, each holding only the same Flight object.
            foreach (var state in new[] { ScenarioState.MovingToGameplay, ScenarioState.Gameplay, ScenarioState.MovingToExit })
                switcher.Objects.Add(new StateObjectsSwitcher.DependingObject
                {
                    State = state,
                    Items = new List<StateObjectsSwitcher.SwitchItem> { new StateObjectsSwitcher.SwitchItem { Object = flight } }
                });

            var bullets = Make("Bullets", null).AddComponent<BulletsView>();
            bullets.SpawnPoint = rig;
            bullets.Charge = Make("Charge", null);

            BuildUI(startMenu, stars, promo);
            BuildTrack();

            var logicEvent = Make("GameplayEvent", null).AddComponent<LogicEvent>();
            logicEvent.StateCondition.Active = true;
            logicEvent.StateCondition.StateRequired = ScenarioState.Gameplay;
            logicEvent.StartDialog = "Gameplay1";
            logicEvent.EndDialog = "Gameplay2";
        }

        /// <summary>
        /// Player is the ActivatorTag that every trigger tests, and MainCamera makes the head what
        /// Camera.main returns, which is the transform Start turns for look and nod.
        /// </summary>
        static Transform BuildPlayer()
        {
            var rig = Make("__Player__", null);
            rig.tag = "Player";
            rig.AddComponent<Animator>();
            // The rig's only collider, the one that enters the trigger boxes.
            rig.AddComponent<SphereCollider>().radius = 1f;

            var head = Make("Head", rig.transform);
            head.tag = "MainCamera";
            head.AddComponent<Camera>().farClipPlane = 1000f;
            head.AddComponent<CameraController>();
            // One bit, that of the layer named Targets: with Targets at index 8 of Layers, 1 << 8
            // is 256.
            head.AddComponent<AimWatcher>().Mask = 1 << LayerMask.NameToLayer("Targets");
            // Passing RectTransform gives the object a RectTransform instead of a plain Transform,
            // which the casts below rely on.
            var cameraRect = Make("CameraRect", head.transform, typeof(RectTransform));
            cameraRect.transform.localPosition = new Vector3(0, 0, 100);
            var activeRect = Make("ActiveRect", cameraRect.transform, typeof(RectTransform));
            ((RectTransform)activeRect.transform).sizeDelta = new Vector2(30, 30);
            var rectWatcher = head.AddComponent<CameraRectWatcher>();
            rectWatcher.CameraRect = (RectTransform)cameraRect.transform;
            rectWatcher.ActiveRect = (RectTransform)activeRect.transform;
            head.AddComponent<HeadGesturesDetector>().Heads.Add(head.transform);
            head.AddComponent<MouseLook>();
            head.AddComponent<Cardboard>();

            var vrSwitch = Make("VRModeSwitch", head.transform).AddComponent<MobileVRModeSwitcher>();
            vrSwitch.Image = Make("Fill", vrSwitch.transform, typeof(Image)).GetComponent<Image>();
            vrSwitch.Text = Make("Label", vrSwitch.transform, typeof(Text)).GetComponent<Text>();
            return rig.transform;
        }

        /// <summary>
        /// The paths built here are what the views bind, as View binds CameraUI/Aim; click handlers
        /// go to the view components on System.
        /// </summary>
        static void BuildUI(StartMenuView startMenu, StarsView stars, PromoView promo)
        {
            var cameraUI = Make("CameraUI", null);
            Make("Aim", cameraUI.transform, typeof(Image));
            Make("RadialProgress", cameraUI.transform, typeof(Image));

            Make("StartMenu", null, typeof(Animator));
            Make("StartMenuBackground", null, typeof(Animator));
            var menuUI = Make("StartMenuUI", null);
            // Made with Make rather than the Button helper because it also needs an Animator.
            var play = Make("PlayButton", Make("PlayButtonFolder", menuUI.transform).transform, typeof(Animator), typeof(Button));
            play.GetComponent<Button>().onClick.AddListener(startMenu.OnPlayButtonPress);
            Button("SurveyButtonFolder", "SurveyButton", menuUI.transform).onClick.AddListener(startMenu.OnFeedbackButtonPress);
            Button("DonateButtonFolder", "DonateButton", menuUI.transform).onClick.AddListener(startMenu.OnDonateButtonPress);
            Make("ThankYouText", menuUI.transform, typeof(Text));

            var shots = Make("ShotCounter", Make("HelmetUI", null).transform);
            Make("NewShotBar", shots.transform, typeof(Image));
            Make("NewShotCounter", shots.transform, typeof(Text));

            var starsRoot = Make("Stars", null, typeof(Animator));
            Make("NoStarsImage", starsRoot.transform, typeof(Image));
            for (int i = 1; i <= 5; i++)
                Make("StarsImage" + i, starsRoot.transform, typeof(Image));
            Make("GoodJobText", starsRoot.transform, typeof(Text));
            Make("CounterText", starsRoot.transform, typeof(Text));
            Make("Particles", starsRoot.transform, typeof(ParticleSystem));
            // Same names as the start menu's survey button but under Stars, so the path differs
            // and the click goes to the stars view.
            Button("SurveyButtonFolder", "SurveyButton", starsRoot.transform).onClick.AddListener(stars.OnFeedbackButtonPress);

            var donate = Make("DonateScreen", null);
            Make("Anchor", donate.transform);
            // Tiers 0 to 3 sit in Donate1 to Donate4ButtonFolder, each holding a DonateButton; for
            // example, DonateScreen/Donate3ButtonFolder/DonateButton calls
            // PaymentButtonPressed(2).
            for (int tier = 0; tier < 4; tier++)
            {
                // A per-pass copy: capturing tier itself would give every button the loop's final
                // value, 4.
                var t = tier;
                Button("Donate" + (tier + 1) + "ButtonFolder", "DonateButton", donate.transform).onClick.AddListener(() => promo.PaymentButtonPressed(t));
            }
            Button("PlayAgainButtonFolder", "PlayAgainButton", donate.transform).onClick.AddListener(promo.OnPlayAgainButtonPresed);
        }

        /// <summary>
        /// Init, a segment and Final along +z, five targets beside the track, the third charging
        /// the last two.
        /// </summary>
        static void BuildTrack()
        {
            // Starting from the origin at Speed 50, the rig crosses these four triggers at 2, 3,
            // 22 and 24 seconds.
            Trigger("InitTrigger", GameplayTrigger.TriggerType.Init, 100);
            Trigger("SegmentStart", GameplayTrigger.TriggerType.Start, 150);
            Trigger("SegmentEnd", GameplayTrigger.TriggerType.End, 1100);
            Trigger("FinalTrigger", GameplayTrigger.TriggerType.Final, 1200);

            var target1 = Target("Target1", new Vector3(150, 0, 500), true);
            var target2 = Target("Target2", new Vector3(-150, 50, 600), true);
            var target3 = Target("Target3", new Vector3(150, 100, 750), true);
            var target4 = Target("Target4", new Vector3(-150, 0, 900), false);
            var target5 = Target("Target5", new Vector3(0, 150, 1000), false);
            target3.TargetsToEnable = new[] { target4, target5 };
        }

        static void Trigger(string name, GameplayTrigger.TriggerType type, float z)
        {
            var trigger = Make(name, null);
            trigger.transform.position = new Vector3(0, 0, z);
            // The box is 100 by 100 across and 10 deep along z, centred on x 0, y 0 where the rig
            // travels; the targets 150 off to the side lie outside it.
            trigger.AddComponent<BoxCollider>().size = new Vector3(100, 100, 10);
            var gameplayTrigger = trigger.AddComponent<GameplayTrigger>();
            gameplayTrigger.Type = type;
            gameplayTrigger.ActivatorTag = "Player";
        }

        static Target Target(string name, Vector3 position, bool enabled)
        {
            var target = Make(name, null).AddComponent<Target>();
            target.transform.position = position;
            target.IsEnabled = enabled;
            return target;
        }

        static Button Button(string folder, string name, Transform parent)
        {
            return Make(name, Make(folder, parent).transform, typeof(Button)).GetComponent<Button>();
        }

        static GameObject Make(string name, Transform parent, params Type[] components)
        {
            // Components are added at creation; the object starts at the world origin, and without
            // a parent it stays at the scene root.
            var go = new GameObject(name, components);
            if (parent != null)
                go.transform.parent = parent;
            return go;
        }
    }

    /// <summary>
    /// Stands in for the player's flight animation clip: while active it plays the rig's "Flight"
    /// state and moves the rig along the track.
    /// </summary>
    public class Flight : MonoBehaviour
    {
        public Transform Rig;
        public float Speed = 50f;

        bool _started;

        void OnEnable()
        {
            // Only the first enable plays the Flight state, so a later re-enable keeps the rig
            // moving without restarting the animation.
            if (!_started)
                Rig.GetComponent<Animator>().Play("Flight");
            _started = true;
        }

        void Update()
        {
            // One 1/60 s step at Speed 50 moves the rig about 0.83 units along +z.
            Rig.position += Vector3.forward * Speed * Time.deltaTime;
        }
    }
}
