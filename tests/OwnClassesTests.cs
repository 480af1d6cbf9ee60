// Tests of the rules the project's own classes rest on: the dome and fulldome meshes, the
// panorama modes of the on-screen display, the queue that hands Android callbacks to the frame
// loop, and the folder wall's paging.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using LocalPosterWall;
using PlayerOSD;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using VRStandardAssets.Utils;
using Xunit;

namespace Tests
{
    public class OwnClassesTests
    {
        /// <summary>
        /// Tolerance for the winding and range checks: results within ±Eps of zero count as zero,
        /// and a uv coordinate may overshoot 0..1 by Eps.
        /// </summary>
        const double Eps = 1e-4;

        static Vector3 Sub(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        /// <summary>
        /// Euclidean length, used to check that every generated vertex lies on the sphere of the
        /// requested radius.
        /// </summary>
        static double Length(Vector3 v)
        {
            return Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
        }

        // Indices in range, and every triangle faces the centre (Unity draws the side from which
        // the corners run clockwise, the side its normal cross(b - a, c - a) points to).
        static void AssertFacesCentre(Vector3[] vertices, int[] triangles)
        {
            // The mesh needs at least one triangle and whole index triples; otherwise the triple
            // loop below could read past the end of the array.
            Assert.True(triangles.Length > 0 && triangles.Length % 3 == 0);
            // Every index must address an existing vertex, so the vertices[...] lookups in the
            // loop cannot throw.
            Assert.All(triangles, t => Assert.InRange(t, 0, vertices.Length - 1));
            int facing = 0;
            for (int t = 0; t < triangles.Length; t += 3)
            {
                Vector3 a = vertices[triangles[t]], b = vertices[triangles[t + 1]], c = vertices[triangles[t + 2]];
                Vector3 ab = Sub(b, a), ac = Sub(c, a);
                // n is cross(ab, ac), written out component by component.
                Vector3 n = new Vector3(ab.y * ac.z - ab.z * ac.y, ab.z * ac.x - ab.x * ac.z, ab.x * ac.y - ab.y * ac.x);
                // n·(a+b+c) is three times n·centroid. It is positive when the normal points away
                // from the origin, meaning the triangle is drawn on its outer side. For example,
                // a=(0,0,1), b=(1,0,1), c=(0,1,1) gives n=(0,0,1) and a sum of (1,1,3), so outward
                // = 3 and the check fails.
                double outward = n.x * (a.x + b.x + c.x) + n.y * (a.y + b.y + c.y) + n.z * (a.z + b.z + c.z);
                // Zero-area triangles (where a grid row collapses onto a pole) give outward ≈ 0
                // and pass; only clearly outward ones fail.
                Assert.True(outward <= Eps, "triangle " + t / 3 + " faces away from the centre");
                // Only strictly inward triangles are counted, so degenerate ones add nothing here.
                facing += outward < -Eps ? 1 : 0;
            }
            // More than half the triangles must be strictly inward, so a mesh of only degenerate
            // triangles cannot pass. With 6 triangles, 6/2 = 3, so at least 4 must face in.
            Assert.True(facing > triangles.Length / 3 / 2);
        }

        [Theory]
        [InlineData(32, 32, 1.0f, 1)]
        [InlineData(32, 32, 0.5f, 1)]
        [InlineData(16, 8, 0.25f, 3)]
        public void DomeIsAnEquirectangularSphereSpanSeenFromItsCentre(int columns, int rows, float coverage, int radius)
        {
            DomeProjection dome = new DomeProjection(columns, rows, coverage, radius);
            // The mesh data is converted with ToArray(Type) into typed arrays so the assertions
            // can index and query it.
            Vector3[] vertices = (Vector3[])dome.mVertices.ToArray(typeof(Vector3));
            Vector2[] uv = (Vector2[])dome.mUV.ToArray(typeof(Vector2));

            // The grid repeats the seam column and both edge rows: 16×8 cells give 17·9 = 153
            // vertices.
            Assert.Equal((columns + 1) * (rows + 1), vertices.Length);
            Assert.Equal(vertices.Length, uv.Length);
            // Six indices (two triangles) per grid cell: 16×8 gives 768 indices.
            Assert.Equal(columns * rows * 6, dome.mTriangles.Count);
            Assert.All(vertices, v => Assert.Equal(radius, Length(v), 4));
            // u and v each fill the whole 0..1 range whatever the coverage; the coverage only
            // changes how far round the sphere that range reaches.
            Assert.Equal(0, uv.Min(p => p.x), 1e-4);
            Assert.Equal(1, uv.Max(p => p.x), 1e-4);
            Assert.Equal(0, uv.Min(p => p.y), 1e-4);
            Assert.Equal(1, uv.Max(p => p.y), 1e-4);

            for (int i = 0; i < vertices.Length; i++)
            {
                Vector3 v = vertices[i];
                // v runs from the bottom (-90 degrees) to the top (+90 degrees).
                Assert.Equal(Math.Asin(Math.Clamp(v.y / radius, -1, 1)) / Math.PI + 0.5, uv[i].y, 1e-3);
                // Distance from the vertical axis. Near the poles it is about 0 and the direction
                // round the axis is undefined, so u is checked only away from them.
                double horizontal = Math.Sqrt(v.x * v.x + v.z * v.z);
                if (horizontal > 1e-3)
                {
                    // u runs left to right across coverage * 360 degrees, its middle straight ahead.
                    double lon = (uv[i].x - 0.5) * coverage * 2 * Math.PI;
                    // Worked case: coverage 0.5 and u = 1 give lon = 0.5·0.5·2π = π/2, a vertex on
                    // +x (sin 1, cos 0), a quarter turn right of +z. u = 0.5 gives lon 0, straight
                    // along +z.
                    Assert.Equal(Math.Sin(lon), v.x / horizontal, 1e-3);
                    Assert.Equal(Math.Cos(lon), v.z / horizontal, 1e-3);
                }
            }
            // Finally the triangles must face the centre, so the picture is seen from inside the
            // dome.
            AssertFacesCentre(vertices, (int[])dome.mTriangles.ToArray(typeof(int)));
        }

        [Theory]
        [InlineData(64, 64, 180)]
        [InlineData(32, 16, 220)]
        public void FullDomeIsAFisheyeCapAroundItsPole(int columns, int rows, int degrees)
        {
            // The last argument is the full opening angle, so the cap reaches half of it from the
            // pole. For example, 180 gives a 90° hemisphere and 220 gives 110°.
            FullDomeProjection fulldome = new FullDomeProjection(columns, rows, degrees);
            Vector3[] vertices = (Vector3[])fulldome.mVertices.ToArray(typeof(Vector3));
            Vector2[] uv = (Vector2[])fulldome.mUV.ToArray(typeof(Vector2));

            Assert.Equal(vertices.Length, uv.Length);
            Assert.Equal((columns + 1) * (rows + 1), vertices.Length);
            double maxTheta = degrees / 2.0 * Math.PI / 180;
            // Counts of vertices exactly at the pole and exactly on the rim; both must be
            // non-zero, so the mesh reaches both ends of its angle range.
            int pole = 0, rim = 0;
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector3 v = vertices[i];
                Assert.Equal(1, Length(v), 1e-4);
                Assert.InRange(uv[i].x, -Eps, 1 + Eps);
                Assert.InRange(uv[i].y, -Eps, 1 + Eps);
                // Angle from the +Y pole of a unit vertex; the clamp keeps Acos defined when
                // rounding puts v.y just past ±1.
                double theta = Math.Acos(Math.Clamp(v.y, -1, 1));
                Assert.InRange(theta, 0, maxTheta + Eps);
                double du = uv[i].x - 0.5, dv = uv[i].y - 0.5;
                double r = Math.Sqrt(du * du + dv * dv);
                // Equidistant fisheye: the uv distance from the centre grows linearly with the
                // angle, from 0 at the pole to 0.5 at the rim. With 220 degrees, a vertex 55° from
                // the pole must sit at r = 0.25.
                Assert.Equal(0.5 * theta / maxTheta, r, 1e-3);
                if (theta < Eps)
                {
                    pole++;
                    Assert.Equal(0.5, uv[i].x, 1e-4);
                    Assert.Equal(0.5, uv[i].y, 1e-4);
                }
                else
                {
                    // Turned forward (+90 degrees about X), local +X is right and -Z is up: the
                    // picture is not mirrored.
                    double horizontal = Math.Sqrt(v.x * v.x + v.z * v.z);
                    // The vertex's direction round the pole and its uv direction from the centre
                    // must match, both as unit 2D vectors.
                    Assert.Equal(v.x / horizontal, du / r, 1e-3);
                    Assert.Equal(-v.z / horizontal, dv / r, 1e-3);
                }
                if (Math.Abs(theta - maxTheta) < Eps)
                {
                    rim++;
                    Assert.Equal(0.5, r, 1e-4);
                }
            }
            // Pole and rim counts prove the grid's first and last rings fall exactly on theta 0
            // and maxTheta.
            Assert.True(pole > 0 && rim > 0);
            AssertFacesCentre(vertices, (int[])fulldome.mTriangles.ToArray(typeof(int)));
        }

        [Fact]
        public void InvokeFromAnotherThreadRunsOnlyAtProcessQueueOnItsThreadInOrder()
        {
            UnitySynchronizeInvoke queue = new UnitySynchronizeInvoke();
            List<string> ran = new List<string>();
            Thread worker = new Thread(() =>
            {
                for (int i = 0; i < 3; i++)
                {
                    // Each queued call records its argument and the id of the thread that actually
                    // runs it.
                    queue.Invoke(new Action<int>(n => ran.Add(n + "@" + Environment.CurrentManagedThreadId)), new object[] { i });
                }
            });
            worker.Start();
            // Join returns only after all three Invoke calls have returned on the worker, and the
            // test expects nothing to have run by then.
            worker.Join();
            Assert.Empty(ran);

            // The queued calls run here on the test's own thread, in the order the worker queued
            // them (0, 1, 2).
            queue.ProcessQueue();
            int me = Environment.CurrentManagedThreadId;
            Assert.Equal(new[] { "0@" + me, "1@" + me, "2@" + me }, ran);

            // A second pass runs nothing again: the first pass emptied the queue.
            queue.ProcessQueue();
            Assert.Equal(3, ran.Count);
        }
    }

    /// <summary>
    /// Tests in this collection are not run in parallel with other tests, because they set statics
    /// that other tests read.
    /// </summary>
    [CollectionDefinition("OwnClassesStatics", DisableParallelization = true)]
    public class OwnClassesStaticsCollection
    {
    }

    // These change shared state (the play mode, the engine's objects, the poster wall settings),
    // so they run alone.
    [Collection("OwnClassesStatics")]
    public class OwnClassesStaticsTests
    {
        [Fact]
        public void OnlyTheScreenModesAreNotPanorama()
        {
            // The static play mode is saved and restored in finally, so a failed assertion does
            // not leave another test in a changed mode.
            int saved = SceneParameter.CurPlayer;
            try
            {
                // Of modes 0 to 12, only these six must make IsOSDMoveShow return false; every
                // other mode must make it return true.
                int[] screens = { 0, 1, 2, 9, 10, 11 };
                for (int mode = 0; mode <= 12; mode++)
                {
                    SceneParameter.CurPlayer = mode;
                    Assert.Equal(!screens.Contains(mode), VDGlobals.IsOSDMoveShow());
                }
            }
            finally
            {
                SceneParameter.CurPlayer = saved;
            }
        }

        /// <summary>
        /// Builds the object tree FolderWallController works on: a panel of tiles, each with
        /// TextName, ImageTextShadow and ImageFocusEdge children, plus a swipe bar with a handle.
        /// The button, image and text arrays share the tile order.
        /// </summary>
        static FolderWallController BuildWall(int buttons)
        {
            GameObject panel = new GameObject("PanelFolderWall", typeof(RectTransform));
            // The bar is 300 high, so with two pages the test expects a 150-high handle, and 150
            // down for page 2.
            GameObject bar = new GameObject("SwipeBar", typeof(RectTransform));
            ((RectTransform)bar.transform).sizeDelta = new Vector2(10, 300);
            GameObject handle = new GameObject("SwipeBarHandle", typeof(RectTransform));
            handle.transform.SetParent(bar.transform, false);
            // The bar starts inactive; the test later expects the wall to activate it when there
            // is more than one page.
            bar.SetActive(false);
            GameObject[] tiles = new GameObject[buttons];
            for (int i = 0; i < buttons; i++)
            {
                tiles[i] = new GameObject("ButtonFolder" + i, typeof(RectTransform), typeof(Image), typeof(Button),
                                          typeof(ButtonFolderAttribute), typeof(VRGazeHandler));
                tiles[i].transform.SetParent(panel.transform, false);
                new GameObject("TextName", typeof(RectTransform), typeof(Text)).transform.SetParent(tiles[i].transform, false);
                new GameObject("ImageTextShadow", typeof(RectTransform), typeof(Image)).transform.SetParent(tiles[i].transform, false);
                new GameObject("ImageFocusEdge", typeof(RectTransform), typeof(Image)).transform.SetParent(tiles[i].transform, false);
            }
            FolderWallController wall = panel.AddComponent<FolderWallController>();
            wall.m_ButtonArray = tiles.Select(t => t.GetComponent<Button>()).ToArray();
            wall.m_ImageArray = tiles.Select(t => t.GetComponent<Image>()).ToArray();
            wall.m_TextArray = tiles.Select(t => t.transform.Find("TextName").GetComponent<Text>()).ToArray();
            wall.m_TextPage = new GameObject("TextPage", typeof(Text)).GetComponent<Text>();
            // m_swipeBar and m_swipeBarHandle are non-public, so they are set through reflection.
            // If either is renamed, GetField returns null and this line throws.
            typeof(FolderWallController).GetField("m_swipeBar", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(wall, bar);
            typeof(FolderWallController).GetField("m_swipeBarHandle", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(wall, handle);
            return wall;
        }

        /// <summary>
        /// "name|path" for each active tile in button order, so one assertion checks both the label
        /// and the folder path behind it.
        /// </summary>
        static string[] Shown(FolderWallController wall)
        {
            return wall.m_ButtonArray.Where(b => b.gameObject.activeSelf)
                .Select(b => b.transform.Find("TextName").GetComponent<Text>().text + "|" + b.GetComponent<ButtonFolderAttribute>().dir_path).ToArray();
        }

        // Editor test mode fakes the button count plus three folders: 5 buttons give 8 folders on
        // two pages, the last with 3 tiles.
        [Fact]
        public void FolderWallPagesItsFoldersAndComesBackOnTheKeptPage()
        {
            Engine.Reset();
            // Globals.m_TestInEditor is set before the wall is built; the comment above the test
            // says this mode fakes the folder list.
            Globals.m_TestInEditor = true;
            Globals.SdkType = Globals.eSdkType.Cardboard;
            try
            {
                // The scene message object exists before any wall. It carries m_FolderPage and
                // m_IsWentPlayScene from the first wall to the second.
                SceneMsg msg = new GameObject("PosterWallSceneMsg", typeof(SceneMsg)).GetComponent<SceneMsg>();
                FolderWallController wall = BuildWall(5);
                // One frame lets the new wall run its start-up before anything is checked.
                Engine.RunFrame();

                Assert.True(wall.gameObject.activeSelf);
                Assert.Equal("1/2", wall.m_TextPage.text);
                Assert.Equal(Enumerable.Range(0, 5).Select(i => "folderName" + i + "|folderPath" + i), Shown(wall));
                GameObject bar = GameObject.Find("SwipeBar");
                Assert.True(bar.activeSelf);
                // Handle height = bar height / page count = 300 / 2.
                Assert.Equal(150, ((RectTransform)bar.transform.Find("SwipeBarHandle")).sizeDelta.y, 1e-3);

                wall.NextPage();
                // Half a second of frames lets the page change finish before its results are read.
                Engine.Run(0.5);
                Assert.Equal("2/2", wall.m_TextPage.text);
                Assert.Equal(Enumerable.Range(5, 3).Select(i => "folderName" + i + "|folderPath" + i), Shown(wall));
                // On page 2 the handle sits one handle height (150) below where it started.
                Assert.Equal(-150, bar.transform.Find("SwipeBarHandle").localPosition.y, 1e-3);
                // After the change the wall is expected back at y 0 and the first tile fully
                // opaque.
                Assert.Equal(0, wall.transform.localPosition.y, 1e-3);
                Assert.Equal(1, wall.m_ButtonArray[0].GetComponent<Image>().color.a, 1e-3);
                // The kept page is zero-based: the second page is stored as 1.
                Assert.Equal(1, msg.m_FolderPage);

                // NextPage on the last page stays there rather than wrapping to page 1.
                wall.NextPage();
                Engine.Run(0.3);
                Assert.Equal("2/2", wall.m_TextPage.text);

                // Back from the player: the new scene's wall starts hidden on the kept page.
                msg.m_IsWentPlayScene = true;
                // The first wall is deactivated before the second is built, as when the scene is
                // left.
                wall.gameObject.SetActive(false);
                FolderWallController back = BuildWall(5);
                Engine.RunFrame();
                // With m_IsWentPlayScene set, the new wall starts hidden, yet already shows the
                // kept page 2 with its 3 tiles.
                Assert.False(back.gameObject.activeSelf);
                Assert.Equal("2/2", back.m_TextPage.text);
                Assert.Equal(3, Shown(back).Length);

                // PrePage goes back and writes page 0 into the message, so the next wall would
                // open on page 1.
                back.PrePage();
                Engine.Run(0.5);
                Assert.Equal("1/2", back.m_TextPage.text);
                Assert.Equal(0, msg.m_FolderPage);
            }
            finally
            {
                // The editor flag and the engine are reset even on failure, so later tests start
                // clean.
                Globals.m_TestInEditor = false;
                Engine.Reset();
            }
        }
    }
}
