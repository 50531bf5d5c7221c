/*
 * Checks head and camera scripts by building small scenes with World, then moving heads, touches
 * and parents while EngineHost advances time. Transforms, UI fill and text, and lists filled by
 * callbacks are read back, with Near comparing vectors to within 0.01. OVRSwitcher keeps a static
 * mode, so its test switches back to Auto in finally. Every other test starts from World.Reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The head and camera scripts in small scenes.
public class HeadTests
{
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) <= 0.01f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void OVRSwitcherModeDecidesIsOVR()
    {
        try
        {
            OVRSwitcher.Switch(OVRSwitcher.OVRMode.NoOVR);
            Assert.False(OVRSwitcher.IsOVR());
            OVRSwitcher.Switch(OVRSwitcher.OVRMode.OVR);
            Assert.True(OVRSwitcher.IsOVR());
            // Auto reports OVR in this environment.
            OVRSwitcher.Switch(OVRSwitcher.OVRMode.Auto);
            Assert.True(OVRSwitcher.IsOVR());
        }
        finally
        {
            OVRSwitcher.Switch(OVRSwitcher.OVRMode.Auto);
        }
    }

    [Fact]
    public void AHeldTouchTogglesVRModeOnceUntilReleased()
    {
        World.Reset();
        var cardboard = World.Add<Cardboard>("Cardboard");
        var switcher = World.Add<MobileVRModeSwitcher>("Switcher");
        switcher.Image = World.Add<Image>("Fill");
        switcher.Text = World.Add<Text>("Label");
        // One finger stays down for the whole run.
        EngineHost.TouchCount = 1;
        EngineHost.Run(0.7f);
        // 0.2 s of nothing, then the fill over 1 s shows what the hold will switch to.
        Assert.Equal(0.5f, switcher.Image.fillAmount, 2);
        // Half a second into the fill gives half a fill; the label names the mode the hold will
        // switch to, VR off, since VR is on at this point.
        Assert.Equal("VR\n<color=red>OFF</color>", switcher.Text.text);

        // The fill completes at 0.2 + 1 = 1.2 s, and VR mode flips off then.
        Assert.True(EngineHost.RunUntil(() => !cardboard.VRModeEnabled, 1));
        Assert.InRange(Time.time, 1.2f, 1.22f);
        // Holding on for 2 s more doesn't flip it back, and the fill is hidden.
        EngineHost.Run(2);
        Assert.False(cardboard.VRModeEnabled);
        Assert.False(switcher.Image.enabled);

        // Lifting the finger for one step re-arms the switch, and a new hold turns VR back on
        // within 1.5 s.
        EngineHost.TouchCount = 0;
        EngineHost.Step();
        EngineHost.TouchCount = 1;
        Assert.True(EngineHost.RunUntil(() => cardboard.VRModeEnabled, 1.5f));
    }

    [Fact]
    public void APointIsVisibleUpToTheFarClipLessTheOffset()
    {
        World.Reset();
        var controller = World.Add<CameraController>("Camera", new Vector3(0, 10, 0));
        controller.GetComponent<Camera>().farClipPlane = 500;
        EngineHost.Step();

        // With a far clip of 500, a point 449 ahead is seen and one 451 ahead is not, so the limit
        // lies between them, about 50 short of the far plane.
        Assert.True(controller.IsPointVisible(new Vector3(0, 10, 449)));
        Assert.False(controller.IsPointVisible(new Vector3(0, 10, 451)));
    }

    [Fact]
    public void DelayedRotationTurnsOnlyOutsideTheDeadZone()
    {
        World.Reset();
        var head = World.Add<Transform>("Head");
        var panel = World.Add<DelayedRotation>("Panel", new Vector3(0, 0, 100));
        panel.transform.rotation = Quaternion.Euler(0, 180, 0);
        panel.RotationInitiator = head;
        // Markers 10 aside at 100 ahead: a dead zone of 5.71 degrees each way.
        panel.LLMarker = World.Add<Transform>("LL", new Vector3(-10, -10, 100));
        panel.RTMarker = World.Add<Transform>("RT", new Vector3(10, 10, 100));
        panel.VerticalRotation = DelayedRotation.RotationType.Elastic;
        EngineHost.Step();
        // A 5 degree turn stays inside the 5.71 degree dead zone, so the panel keeps its 180
        // degree yaw.
        head.rotation = Quaternion.Euler(0, 5, 0);
        EngineHost.Step();
        Assert.Equal(180f, panel.transform.eulerAngles.y, 2);

        // Keyhole: at once to the edge of the zone, 180 + 20 - 5.71.
        head.rotation = Quaternion.Euler(0, 20, 0);
        EngineHost.Step();
        Assert.Equal(194.29f, panel.transform.eulerAngles.y, 2);

        // Elastic: looking 20 up eases the pitch towards 20 - 5.71.
        head.rotation = Quaternion.Euler(-20, 20, 0);
        EngineHost.Step();
        // One step moves the pitch only part way; after a further second it settles at 14.29, and
        // the yaw is left alone.
        Assert.InRange(panel.transform.eulerAngles.x, 1f, 14f);
        EngineHost.Run(1);
        Assert.Equal(14.29f, panel.transform.eulerAngles.x, 2);
        Assert.Equal(194.29f, panel.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void HardLinkedChildKeepsItsWorldPoseWhileItsParentMoves()
    {
        World.Reset();
        var parent = World.Make("Rig");
        parent.transform.position = new Vector3(1, 0, 1);
        parent.transform.rotation = Quaternion.Euler(0, 10, 0);
        var link = World.Make("Horizon", parent.transform).AddComponent<TransformHardLink>();
        // The link sits at the rig's origin, (1,0,1), with the rig set as its Parent.
        link.transform.position = parent.transform.position;
        link.Parent = parent.transform;
        EngineHost.Step();
        parent.transform.position = new Vector3(5, 0, 2);
        parent.transform.rotation = Quaternion.Euler(0, 30, 0);
        // The rig moves by (4,0,1) and turns 20 degrees further, yet the link stays at (1,0,1)
        // with no rotation.
        EngineHost.Step();

        Near(new Vector3(1, 0, 1), link.transform.position);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, link.transform.rotation), 2);
    }

    [Fact]
    public void TargetMoverOrbitsTwoUnitsOutsideTheCentresSphere()
    {
        World.Reset();
        var center = World.Add<SphereCollider>("Planet", new Vector3(10, 0, 0));
        center.radius = 35;
        var mover = World.Add<TargetMover>("Ship");
        mover.Center = center.transform;
        EngineHost.Step();
        var first = mover.transform.position;
        EngineHost.Step();

        // 37 is the 35 radius plus 2, taken back along the mover's forward from the planet's
        // centre, so the mover faces the centre.
        Near(center.transform.position - 37 * mover.transform.forward, mover.transform.position);
        // A second step has moved it along its orbit.
        Assert.NotEqual(first, mover.transform.position);
    }

    [Fact]
    public void DistanceActivatorReportsNearTargetsEveryFixedStep()
    {
        World.Reset();
        var activator = World.Add<DistanceTargetActivator>("Player");
        var near = World.Add<Target>("Near", new Vector3(0, 0, 60));
        var far = World.Add<Target>("Far", new Vector3(0, 0, 140));
        var met = new List<Target>();
        activator.OnActivated += met.Add;
        activator.SetTargets(new List<Target> { near, far });
        // The near target at 60 is reported and the far one at 140 never is.
        EngineHost.Step(0.1f);

        // Five fixed steps of 0.02 s in the frame, the near target reported in each.
        Assert.Equal(5, met.Count);
        Assert.All(met, t => Assert.Same(near, t));
    }
}
