/*
 * Drives the gaze and head-gesture scripts through World helpers and EngineHost time, checking
 * that a nod ends a gesture wait, that held gaze activates targets and clicks buttons, and that
 * shots and charges play out. Every test begins with World.Reset. The Camera helper then builds
 * the System-tagged object and a MainCamera head whose AimWatcher only sees the Targets layer.
 * Nodding runs as a coroutine on the detector, so the head moves one frame at a time. Meanwhile
 * EngineHost.RunUntil advances time until a wait finishes or its seconds run out, and returns
 * which happened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The nod, and gaze turned into target activations, clicks, shots and charges.
public class GameplayTests
{
    /// <summary>
    /// Returns the head transform, so a test can turn the gaze by setting its rotation.
    /// </summary>
    static Transform Camera(Vector3 lookAt)
    {
        var system = World.Make("System");
        system.tag = "System";
        var head = World.Make("Head", null, typeof(Camera), typeof(CameraController), typeof(AimWatcher));
        head.tag = "MainCamera";
        head.GetComponent<AimWatcher>().Mask = 1 << LayerMask.NameToLayer("Targets");
        head.transform.rotation = Quaternion.LookRotation(lookAt);
        return head.transform;
    }

    static IEnumerator<object> Nodding(Transform head, float yaw)
    {
        // 60 frames of 1/60 s: the pitch rises along a half sine to 30 degrees at t = 0.5 and
        // falls back to 0, while the yaw stays fixed.
        for (float t = 0; t < 1; t += 1f / 60)
        {
            head.rotation = Quaternion.Euler(30 * Mathf.Sin(Mathf.PI * t), yaw, 0);
            yield return null;
        }
    }

    [Fact]
    public void NodIsFoundInTheHeadsPitchAndEndsTheWait()
    {
        World.Reset();
        var detector = World.Add<HeadGesturesDetector>("Head");
        EngineHost.Step();
        detector.StartDetection();
        // The wait accepts either a nod or a hit and gives up after 5 s; the nod itself takes 1 s.
        var waited = World.Runs(detector, detector.WaitForGesture(HeadGesturesDetector.HeadGesture.Nod | HeadGesturesDetector.HeadGesture.Hit, 5));
        detector.StartCoroutine(Nodding(detector.transform, 0));

        // The wait must end within 1.5 s, well before its 5 s limit.
        Assert.True(EngineHost.RunUntil(waited, 1.5f));
        // Stopped and started again, the detector waits for a new nod.
        detector.StopDetection();
        detector.StartDetection();
        // A limit of 0 does not end this wait within the 0.5 s that follows.
        waited = World.Runs(detector, detector.WaitForGesture(HeadGesturesDetector.HeadGesture.Nod, 0));
        Assert.False(EngineHost.RunUntil(waited, 0.5f));
    }

    [Fact]
    public void NodWithTheHeadTurnedAsideIsNotTakenAndTheWaitTimesOut()
    {
        World.Reset();
        var detector = World.Add<HeadGesturesDetector>("Head");
        EngineHost.Step();
        detector.StartDetection();
        var waited = World.Runs(detector, detector.WaitForGesture(HeadGesturesDetector.HeadGesture.Nod, 2));
        // The same nod made at a 45 degree yaw must not count.
        detector.StartCoroutine(Nodding(detector.transform, 45));

        // 1.9 s is short of the 2 s limit, and 0.2 s more passes it, so the wait ends by timing
        // out.
        Assert.False(EngineHost.RunUntil(waited, 1.9f));
        Assert.True(EngineHost.RunUntil(waited, 0.2f));
    }

    [Fact]
    public void HeldGazeActivatesATargetAndLookingAwayStartsTheHoldOver()
    {
        World.Reset();
        var head = Camera(Vector3.forward);
        var target = World.Add<Target>("Target", new Vector3(0, 0, 200));
        target.ActivationDelay = 0.3f;
        var activated = 0;
        target.OnActivated += t => activated++;

        // 0.6 s of gaze is past the 0.3 s delay but short of activation.
        EngineHost.Run(0.6f);
        Assert.Equal(Target.TargetState.InActivation, target.State);
        // Looking away drops the target back to Active and discards the gaze time so far.
        head.rotation = Quaternion.LookRotation(Vector3.back);
        EngineHost.Run(0.1f);
        Assert.Equal(Target.TargetState.Active, target.State);
        head.rotation = Quaternion.LookRotation(Vector3.forward);
        // The target's delay and duration hold: 1.3 s.
        EngineHost.Run(1.1f);
        // After 1.1 s of renewed gaze, short of 1.3, nothing has fired; had the earlier 0.6 s
        // counted, 1.7 s would have passed.
        Assert.Equal(0, activated);
        // 1.5 s in all is past 1.3, so the target fires exactly once.
        EngineHost.Run(0.4f);

        Assert.Equal(1, activated);
        Assert.Equal(Target.TargetState.Activated, target.State);
    }

    [Fact]
    public void TargetInsideTheCameraRectActivatesWithoutTheAimRay()
    {
        World.Reset();
        var head = Camera(Vector3.forward);
        // With the aim ray switched off, only the rect watcher can activate anything.
        head.GetComponent<AimWatcher>().enabled = false;
        var canvas = World.Make("CameraRect", head, typeof(RectTransform));
        var active = World.Make("ActiveRect", canvas.transform, typeof(RectTransform));
        ((RectTransform)active.transform).sizeDelta = new Vector2(40, 40);
        var watcher = head.gameObject.AddComponent<CameraRectWatcher>();
        watcher.CameraRect = (RectTransform)canvas.transform;
        watcher.ActiveRect = (RectTransform)active.transform;
        // The head looks along +x, so both targets are 300 ahead, one 10 and the other 100 above
        // the view axis; only the first lies within the 40 by 40 active rect.
        head.rotation = Quaternion.LookRotation(Vector3.right);
        var inside = World.Add<Target>("Inside", new Vector3(300, 10, 0));
        var outside = World.Add<Target>("Outside", new Vector3(300, 100, 0));
        var activated = new List<Target>();
        inside.OnActivated += activated.Add;
        outside.OnActivated += activated.Add;

        EngineHost.Run(1.2f);

        Assert.Equal(new[] { inside }, activated);
    }

    [Fact]
    public void HeldGazeClicksAnInteractableButtonOnly()
    {
        World.Reset();
        Camera(Vector3.forward);
        var button = World.Add<Button>("Button", new Vector3(0, 0, 200));
        button.gameObject.layer = LayerMask.NameToLayer("Targets");
        // The collider on the Targets layer is what the head's aim ray can hit.
        button.gameObject.AddComponent<BoxCollider>().size = new Vector3(20, 20, 1);
        button.gameObject.AddComponent<TargetedUI>();
        var clicks = 0;
        button.onClick.AddListener(() => clicks++);

        // A button that isn't interactable gets no click however long it is gazed at.
        button.interactable = false;
        EngineHost.Run(1.5f);
        Assert.Equal(0, clicks);
        button.interactable = true;
        // Once interactable, the same 1.5 s of gaze yields exactly one click, not a stream.
        EngineHost.Run(1.5f);

        Assert.Equal(1, clicks);
    }

    [Fact]
    public void ShotsReachTheirTargetAndChargesVanishAfterTheirLifetime()
    {
        World.Reset();
        World.Make("System").tag = "System";
        var bullets = World.Add<BulletsView>("Bullets");
        bullets.Charge = World.Make("Charge");
        // Both points sit 100 ahead; the charge travels 100 straight up from the first to the
        // second.
        var from = World.Add<Transform>("From", new Vector3(0, 0, 100));
        var to = World.Add<Transform>("To", new Vector3(0, 100, 100));
        EngineHost.Step();
        var shots = new List<Transform>();
        var charges = new List<Transform>();

        // Each callback is called once, with the object it made.
        bullets.DrawShot(from, shots.Add);
        bullets.DrawCharge(from, to, charges.Add);
        EngineHost.Run(1.5f);

        Assert.Single(shots);
        Assert.Single(charges);
        Assert.True(Vector3.Distance(to.position, charges[0].position) < 40);
        // After the charge's own lifetime it is destroyed, while the __BulletsBase__ holder keeps
        // MinBulletsPerShot children.
        EngineHost.Run(bullets.ChargeLifetime);
        Assert.True(charges[0] == null);
        Assert.Equal(bullets.MinBulletsPerShot, GameObject.Find("__BulletsBase__").transform.childCount);
    }
}
