/*
 * Builds a small scene on the reset World for each test, with a camera and the image effect or
 * controller under test. It advances that scene with EngineHost.Step, whose render step calls the
 * effects, and then reads the values pushed onto the effects' materials. Mat reaches the materials
 * the effects keep in non-public instance properties through reflection, and Uber's cubeFace field
 * is read the same way. The expected numbers follow from the host's 1280x720 frame and the
 * settings each test makes before stepping.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The image effects, each run by the camera render step of a small scene.
public class EffectsTests
{
    /// <summary>
    /// Only non-public instance members match. A public or static property gives null from
    /// GetProperty, and Mat then throws.
    /// </summary>
    const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

    // The effects keep their materials to themselves; the values set on them are what a frame shows.
    static Material Mat(Component effect, string property)
    {
        // GetType is the runtime type, so a property declared private on a base class would not be
        // found here.
        return (Material)effect.GetType().GetProperty(property, Hidden).GetValue(effect);
    }

    [Fact]
    public void BlitEffectsPushTheirSettingsInTheRenderStep()
    {
        World.Reset();
        var cam = World.Add<Camera>("Camera");
        var awesome = cam.gameObject.AddComponent<AwesomeBloomController>();
        // One shader serves all three materials, since the test reads only the values set on them.
        awesome.downSampleShader = awesome.blurShader = awesome.combineShader = Shader.Find("Bloom");
        awesome.spread = 2;
        awesome.strength = 4;
        awesome.bloomSoftness = 2;
        var cheap = cam.gameObject.AddComponent<VeryCheapBloomController>();
        cheap.downSampleShader = cheap.blendShader = Shader.Find("Bloom");
        cheap.mul = 1.5f;
        var grain = cam.gameObject.AddComponent<PostGrainController>();
        grain.grainShader = Shader.Find("Grain");
        grain.grainTexture = new Texture2D(8, 8);
        grain.tile = 3;
        // A single step covers Update and the camera's render step, after which every checked
        // value is in place.
        EngineHost.Step();

        Assert.Equal(2f, Mat(awesome, "blurMaterial").GetFloat("_Spread"));
        var combine = Mat(awesome, "combineMaterial");
        Assert.Equal(4f, combine.GetFloat("_Strength"));
        // The bloom is blurred at a quarter of the 1280x720 frame and laid over the frame itself.
        Assert.Equal(320, combine.mainTexture.width);
        Assert.Equal(1280, combine.GetTexture("_BackTex").width);
        Assert.Equal(1.5f, Mat(cheap, "material").GetFloat("_Mul"));
        // 720 / 4 = 180, so the cheap bloom also blends a quarter-size image.
        Assert.Equal(180, Mat(cheap, "blendMaterial").mainTexture.height);
        var grainMat = Mat(grain, "material");
        Assert.Equal(3f, grainMat.GetFloat("_Tile"));
        Assert.Same(grain.grainTexture, grainMat.GetTexture("_GrainTex"));
        // The grain's main texture is the whole 720-high frame, not a downsampled copy.
        Assert.Equal(720, grainMat.GetTexture("_MainTex").height);
    }

    [Fact]
    public void RaysCentreOnTheViewportPointOfGodRays()
    {
        World.Reset();
        var cam = World.Add<Camera>("Main");
        cam.tag = "MainCamera";
        // The camera is left at the origin, so this point is 10 ahead, 3 to the right and 2 up.
        World.Add<Transform>("__GODRAYS", new Vector3(3, 2, 10));
        var rays = cam.gameObject.AddComponent<RaysController>();
        rays.downSampleShader = rays.radialBlurShader = rays.blurShader = rays.combineShader = Shader.Find("Rays");
        rays.maskTexture = new Texture2D(4, 4);
        rays.strength = 0.2f;
        // tan 30 = 0.57735, so the view is 11.547 high at depth 10 and 20.528 wide at 16:9. That
        // gives x = 0.5 + 3 / 20.528 = 0.6461 and y = 0.5 + 2 / 11.547 = 0.6732.
        EngineHost.Step();

        // 60 degrees of view at 16:9, 10 ahead: x 0.5 + 3 / (2 * 10 tan 30 * 16/9), y 0.5 + 2 / (2 * 10 tan 30).
        foreach (var m in new[] { Mat(rays, "material"), Mat(rays, "radialBlurMaterial") })
        {
            // Both rays materials must carry the same centre, compared to three decimals.
            Assert.Equal(0.6461f, m.GetFloat("_CurX"), 3);
            Assert.Equal(0.6732f, m.GetFloat("_CurY"), 3);
        }
        // The combine strength comes out as three times the setting: 0.2 gives 0.6.
        Assert.Equal(0.6f, Mat(rays, "combineMaterial").GetFloat("_Strength"));
    }

    [Fact]
    public void OutlineRendersFromTheCameraOnLayer9AndPutsLayersBack()
    {
        World.Reset();
        var cam = World.Add<Camera>("Main", new Vector3(1, 2, 3));
        cam.fieldOfView = 40;
        cam.gameObject.AddComponent<OutlineEffect>();
        var target = World.Make("Target");
        var part = World.Make("Part", target.transform);
        target.layer = 4;
        part.layer = 8;
        // OutlinedObject is static, so it is cleared after the step to keep the next test's scene
        // free of it.
        OutlineEffect.OutlinedObject = target;
        EngineHost.Step();
        OutlineEffect.OutlinedObject = null;

        var effect = GameObject.Find("__OUTLINE_EFFECT__").GetComponent<Camera>();
        // 512 is 1 << 9, so the effect camera renders layer 9 alone.
        Assert.Equal(512, effect.cullingMask);
        Assert.Equal(40f, effect.fieldOfView);
        Assert.Equal(cam.transform.position, effect.transform.position);
        Assert.Equal(1280, effect.targetTexture.width);
        // Both layers are back to their own values after the frame, the child's 8 included.
        Assert.Equal(4, target.layer);
        Assert.Equal(8, part.layer);
    }

    [Fact]
    public void OutlineWritesTheFrameIntoTheCamerasTargetTexture()
    {
        World.Reset();
        var cam = World.Add<Camera>("Main");
        // A 640x360 target stands apart from the 1280x720 frame, so the check below shows the
        // target was used.
        cam.targetTexture = new RenderTexture(640, 360, 24);
        cam.gameObject.AddComponent<OutlineEffect>();
        EngineHost.Step();

        // The last effect of a camera gets its target texture as the destination; a blit to null goes to the screen.
        Assert.Same(cam.targetTexture, RenderTexture.active);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void VoronoiKeysSetTheMaterialsValues(bool fullscreen)
    {
        World.Reset();
        World.Add<Camera>("Camera");
        var go = World.Make("Background");
        Material m = null;
        if (fullscreen)
        {
            go.AddComponent<VoronoiControllerFullscreen>();
            m = Resources.Load<Material>("PureVoronoi");
        }
        else
        {
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Voronoi"));
            go.AddComponent<VoronoiController>();
        }
        EngineHost.Step();
        // For the mesh case, the stub's material getter returns the instance this renderer already
        // owns. m is then the controller's material if the controller went through material; a
        // first access here would copy the values at this point instead.
        m = m ?? go.GetComponent<Renderer>().material;

        // Key F1 + i is expected to set values[i], from F1 at 0 up to F6 at 0.55.
        var values = new[] { 0f, .15f, .25f, .35f, .45f, .55f };
        for (int i = 5; i >= 0; i--)
        {
            // Each key is held for exactly one step and released, so every value comes from a
            // single press.
            EngineHost.SetKey(KeyCode.F1 + i, true);
            EngineHost.Step();
            EngineHost.SetKey(KeyCode.F1 + i, false);
            Assert.Equal(values[i], m.GetFloat("_ShowVoronoi"));
        }
        // Ctrl+G is held across two steps. The test expects _ShowVoronoi at 0.6, _V4Scale within
        // ±10 and _Animate unchanged between the steps.
        EngineHost.SetKey(KeyCode.LeftControl, true);
        EngineHost.SetKey(KeyCode.G, true);
        EngineHost.Step();
        var animate = m.GetFloat("_Animate");
        EngineHost.Step();
        Assert.Equal(0.6f, m.GetFloat("_ShowVoronoi"));
        Assert.InRange(m.GetFloat("_V4Scale"), -10f, 10f);
        Assert.Equal(animate, m.GetFloat("_Animate"));
        Assert.Equal("b1_base", m.GetTexture("_DisplMap").name);
        // _Width carries the 1280-pixel frame width.
        Assert.Equal(1280f, m.GetFloat("_Width"));
    }

    [Fact]
    public void VoronoiDrawsTheBackgroundInTheCamerasRenderPassOnly()
    {
        World.Reset();
        var cam = World.Add<Camera>("Camera");
        var go = World.Make("Background");
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Voronoi"));
        go.AddComponent<VoronoiController>();
        // Two steps give two frames, and MeshesDrawnNow lists the camera current at each immediate
        // draw. A draw made outside a render pass would show up as null.
        EngineHost.Step();
        EngineHost.Step();

        // One draw a frame, each while the camera renders; none from Update.
        Assert.Equal(new[] { cam, cam }, EngineHost.MeshesDrawnNow);
    }

    [Fact]
    public void UberRendersOneCubemapFacePerFrameIntoSpecEnv()
    {
        World.Reset();
        World.Add<Camera>("Main", new Vector3(0, 5, 0)).tag = "MainCamera";
        var uber = World.Add<Uber>("Uber");
        var faces = new List<int>();
        // Each step advances cubeFace by one, starting from 1 after the first frame and wrapping
        // to 0 after 5, so seven steps give 1..5, 0, 1.
        for (int i = 0; i < 7; i++)
        {
            EngineHost.Step();
            faces.Add((int)typeof(Uber).GetField("cubeFace", Hidden).GetValue(uber));
        }

        Assert.Equal(new[] { 1, 2, 3, 4, 5, 0, 1 }, faces);
        // The faces go into the Uber material's _SpecEnv, a 256-wide cubemap render texture.
        var env = (RenderTexture)Resources.Load<Material>("Uber").GetTexture("_SpecEnv");
        Assert.True(env.isCubemap);
        Assert.Equal(256, env.width);
    }

    [Fact]
    public void MaterialsTimeSetterPutsTheAnimatorsTimeIntoCustomTime()
    {
        World.Reset();
        var setter = World.Add<MaterialsTimeSetter>("Clouds");
        setter.gameObject.AddComponent<Animator>().Play("Drift");
        setter.Offset = 1;
        setter.Materials = new[] { new Material(Shader.Find("Sky")), new Material(Shader.Find("Sky")) };
        // Offset 1 plus the state's 0.5 s at the second Update gives time 1.5: (1.5 / 20, 1.5, 3,
        // 4.5).
        EngineHost.Step(0.5f);
        EngineHost.Step(0.5f);

        // The second Update reads the state 0.5 s in: time 1.5 gives (time / 20, time, 2 time, 3 time).
        foreach (var m in setter.Materials)
            Assert.Equal(new Vector4(0.075f, 1.5f, 3f, 4.5f), m.GetVector("_CustomTime"));
    }
}
