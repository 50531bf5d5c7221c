/*
 * Draws spline debug geometry with Unity's immediate-mode GL calls, and queues meshes for a
 * dedicated orthographic camera. Each public method builds the static material or camera it needs
 * on first use and reuses it afterwards, so no setup call is required. The line methods bind the
 * line material with SetPass before GL.Begin, because GL vertices are drawn with whichever pass is
 * active. Shape drawing goes through Graphics.DrawMesh on layer 31, which only the created camera
 * renders.
 */
namespace Utils.Splines
{
    using System.Collections.Generic;
    using UnityEngine;

    public class RenderUtility
    {
        /// <summary>
        /// Read only when the shape material is first created, so assigning it later does not
        /// change an existing material.
        /// </summary>
        public static Texture2D _testTexture;

        private static Material _lineMaterial;

        private static Material _shapeMaterial;

        private static Camera _guiCamera;

        public static void RenderLine(Vector3 start, Vector3 end, Color color)
        {
            CreateLineMaterial();

            _lineMaterial.SetPass(0);

            GL.Begin(GL.LINES);
            GL.Color(color);

            GL.Vertex(start);
            GL.Vertex(end);

            GL.End();
        }

        public static void RenderSpline(ISpline spline, Color color)
        {
            if (spline == null)
            {
                return;
            }

            // The spline's cached samples are reduced to positions and drawn as a polyline.
            RenderCurve(SplinePointData.ToListOfVector3(spline.Cache), color);
        }

        public static void RenderCurve(List<Vector3> curve, Color color)
        {
            if (curve == null)
            {
                return;
            }

            CreateLineMaterial();

            _lineMaterial.SetPass(0);

            GL.Begin(GL.LINES);
            GL.Color(color);
            // GL.LINES consumes vertices in pairs, so each inner point is emitted twice: n points
            // give n-1 segments, and fewer than two points draw nothing.
            for (int i = 0; i < curve.Count - 1; ++i)
            {
                GL.Vertex(curve[i]);
                GL.Vertex(curve[i + 1]);
            }

            GL.End();
        }

        public static void RenderSplineRoad(SplineRoad road, Color color)
        {
            if (road == null)
            {
                return;
            }

            CreateLineMaterial();

            _lineMaterial.SetPass(0);

            // A triangle strip makes a triangle from every three consecutive cache vertices, so
            // the fill follows the order in which the road stores them.
            GL.Begin(GL.TRIANGLE_STRIP);
            GL.Color(color);
            for (int i = 0; i < road.Cache.Count; ++i)
            {
                GL.Vertex(road.Cache[i]);
            }

            GL.End();

            GL.Begin(GL.LINES);
            GL.Color(Color.red);
            // Lines pair vertices 0–1, 2–3 and so on, stopping four vertices short of the end of
            // the cache.
            for (int i = 0; i < road.Cache.Count - 4; ++i)
            {
                GL.Vertex(road.Cache[i]);
            }

            GL.End();
        }

        public static void RenderQuadraticBezier(QuadraticBezier bezier, Color color)
        {
            if (bezier == null)
            {
                return;
            }

            CreateLineMaterial();

            _lineMaterial.SetPass(0);

            GL.Begin(GL.LINES);
            GL.Color(color);
            // With Division 4 the step is 0.25, so segments start at f = 0, 0.25, 0.5 and 0.75 and
            // each ends one step later.
            var lineStep = 1.0f / bezier.Division;
            for (var f = 0f; f < 1f; f += lineStep)
            {
                GL.Vertex(bezier.GetPointAtTime(f));
                GL.Vertex(bezier.GetPointAtTime(f + lineStep));
            }

            GL.End();
        }

        public static void RenderShapeInGUISpace(Transform parent, Quaternion rotation, Mesh mesh, Color color)
        {
            if (mesh == null || parent == null)
            {
                return;
            }

            CreateGUICamera();
            CreateShapeMaterial();

            _shapeMaterial.color = color;
            // The shape material is shared, so every call overwrites its color and emission.
            _shapeMaterial.SetColor("_Emission", Color.white);

            // Layer 31 (0x1f) matches the GUI camera's culling mask, and passing that camera
            // limits the draw to it.
            Graphics.DrawMesh(mesh, parent.position, rotation, _shapeMaterial, 0x1f, _guiCamera);
        }

        private static void CreateLineMaterial()
        {
            if (!_lineMaterial)
            {
                // The inline shader blends by source alpha, writes no depth, passes every depth
                // test and does not cull, so lines draw over existing geometry from either side in
                // the color set by GL.Color.
                _lineMaterial = new Material(
                    "Shader \"Lines/Colored Blended\" {" +
                    "SubShader { Pass { " +
                    "   Blend SrcAlpha OneMinusSrcAlpha " +
                    "   ZWrite Off ZTest Always Cull Off Fog { Mode Off } " +
                    "   BindChannels {" +
                    "     Bind \"vertex\", vertex Bind \"color\", color }" +
                    "} } }");
                _lineMaterial.hideFlags = HideFlags.HideAndDontSave;
                _lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
            }
        }

        private static void CreateShapeMaterial()
        {
            if (!_shapeMaterial)
            {
                _shapeMaterial = new Material(Shader.Find("VertexLit"));
                _shapeMaterial.mainTexture = _testTexture;
                _shapeMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
            }
        }

        private static void CreateGUICamera()
        {
            if (!_guiCamera)
            {
                var camObj = new GameObject("GUICamera", typeof(Camera), typeof(GUILayer));
                _guiCamera = camObj.GetComponent<Camera>();
                // int.MinValue has only bit 31 set, so this camera sees only layer 31.
                _guiCamera.cullingMask = int.MinValue;
                _guiCamera.orthographic = true;
                _guiCamera.nearClipPlane = -1f;
                _guiCamera.farClipPlane = 1f;
                _guiCamera.orthographicSize = 0.5f;
                _guiCamera.aspect = 1f;
                _guiCamera.clearFlags = CameraClearFlags.Depth;
                // An orthographic size of 0.5 with aspect 1 spans one unit on each axis, so
                // centring at (0.5, 0.5) makes the view cover 0 to 1 in x and y. Clearing only
                // depth draws over whatever the color buffer already holds.
                camObj.transform.position = new Vector3(_guiCamera.orthographicSize, _guiCamera.orthographicSize, 0f);
            }
        }
    }
}
