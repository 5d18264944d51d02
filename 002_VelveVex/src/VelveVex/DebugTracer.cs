/*
 * Collects positions for each shooter and draws each trail as cyan GL line segments. The position
 * dictionary is created only in the static constructor, and only when Environment.IsDevelopMode is
 * set. Otherwise Add, both Clear overloads and Draw return without effect. TsBulletPathCtrl feeds
 * it from PathAction_, clears its own trail in OnDisable and calls Draw from OnDrawGizmos.
 */
using System;
using System.Collections.Generic;
using VelveVex.Bullet;
using VelveVex.Item;
using UnityEngine;

namespace VelveVex
{
    /// <summary>
    /// 디버그용 이동 경로 라인 그리기
    /// </summary>
    internal static class DebugTracer
    {
        /// <summary>
        /// Each list holds one shooter's positions in the order they were added.
        /// </summary>
        private static Dictionary<IShooter, List<Vector3>> mDebugTrace;
        private static Material mLineMaterial;

        static DebugTracer()
        {
            // The static constructor runs once, so a later change to develop mode does not create
            // or drop the dictionary.
            if (isTracing)
            {
                mDebugTrace = new Dictionary<IShooter, List<Vector3>>();
            }
        }

        private static bool isTracing
        {
            get { return Environment.IsDevelopMode; }
        }

        public static void Draw()
        {
            DrawGL_();
        }

        private static Material CreateLineMaterial_()
        {
            // Unity has a built-in shader that is useful for drawing
            // simple colored things.
            Material mat = new Material("Shader \"Lines/Colored Blended\" {\n" +
                                        "SubShader { Pass {\n" +
                                        "  ZWrite Off Cull Off \n" +
                                        "  Fog { Mode Off }\n" +
                                        "  BindChannels {\n" +
                                        "    Bind \"vertex\", vertex\n" +
                                        "    Bind \"color\", color }\n" +
                                        "}}}"
                                        );

            // HideAndDontSave keeps the material and its shader out of the hierarchy and out of
            // saved scenes.
            mat.hideFlags = HideFlags.HideAndDontSave;
            mat.shader.hideFlags = HideFlags.HideAndDontSave;
            return mat;
        }

        private static void DrawGL_()
        {
            if (mDebugTrace != null && mDebugTrace.Count > 0)
            {
                try
                {
                    // The material is built on first use and reused on every later draw.
                    if (mLineMaterial == null)
                    {
                        mLineMaterial = CreateLineMaterial_();
                    }

                    // Activates the material's first pass, so the GL calls below draw with it.
                    mLineMaterial.SetPass(0);

                    foreach (var it in mDebugTrace)
                    {
                        var pos = it.Value;
                        GL.Begin(GL.LINES);

                        GL.Color(Color.cyan);
                        if (pos.Count > 0)
                        {
                            Vector3 prePos = pos[0];
                            // On the first iteration prePos equals currPos, so points A, B, C
                            // produce segments AA, AB and BC.
                            foreach (var currPos in pos)
                            {
                                GL.Vertex3(prePos.x, prePos.y, prePos.z);
                                GL.Vertex3(currPos.x, currPos.y, currPos.z);
                                prePos = currPos;
                            }
                        }

                        GL.End();
                    }
                }
                catch (Exception e)
                {
                    // A drawing failure is logged here instead of escaping Draw.
                    Debug.LogError(e);
                }
            }
        }

        private static void DrawDeubgLine_()
        {
            foreach (var it in mDebugTrace)
            {
                var pos = it.Value;
                if (pos.Count > 0)
                {
                    Vector3 prePos = pos[0];
                    foreach (var currPos in pos)
                    {
                        Debug.DrawLine(prePos, currPos, Color.yellow);
                        prePos = currPos;
                    }
                }
            }
        }

        public static void Clear()
        {
            if (mDebugTrace == null) return;

            foreach (var it in mDebugTrace)
            {
                // Each list is emptied before the dictionary drops all its keys.
                it.Value.Clear();
            }

            mDebugTrace.Clear();
        }

        public static void Clear(IShooter shooter)
        {
            if (mDebugTrace == null) return;

            List<Vector3> tracer;
            if (mDebugTrace.TryGetValue(shooter, out tracer))
            {
                // Only this shooter's list is emptied; its key stays, so Add reuses the same list.
                tracer.Clear();
            }
        }

        public static void Add(IShooter shooter, Vector3 pos)
        {
            if (mDebugTrace == null) return;

            List<Vector3> tracer;
            // A list is created on each shooter's first point.
            if (!mDebugTrace.TryGetValue(shooter, out tracer))
            {
                tracer = new List<Vector3>();
                mDebugTrace.Add(shooter, tracer);
            }

            tracer.Add(pos);
        }
    }
}
