/*
 * Checks small tools and helpers used by the game, most of them after GameRun.Reset or
 * GameRun.Start and some through Commands that feed touches and frames. The tests cover a
 * counter-driven loading overlay, a test bullet that tracks the touch, polygon splitting and a
 * mesh viewer, and an object pool. They also cover colour darkening, array shuffling, dictionary
 * serialization and particles from ball hits. Field reaches private fields by reflection so the
 * particle test can watch the game's live particle list and ball pool. Near compares vectors with
 * a small tolerance because positions pass through float screen conversions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Example;
using JalneRen;
using UnityEngine;
using Xunit;
using Zensano;

namespace Tests
{
    public class ToolTests
    {
        /// <summary>
        /// DeclaredOnly with NonPublic only finds a private field on the type that declares it, so
        /// the loop climbs base types until one has it. It throws MissingFieldException if none
        /// does, and the cast throws if the field holds another type.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
            throw new MissingFieldException(name);
        }

        private static void Near(Vector2 expected, Vector2 actual)
        {
            // The difference must be shorter than 0.01, and the message shows both vectors when it
            // is not.
            Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
        }

        [Fact]
        public void J39LoadingOverlayShowsWhileLoadsArePending()
        {
            Commands c = GameRun.Start();
            LoadingUI loading = LoadingUI.Instance;
            GameObject overlay = loading.transform.Find("Object").gameObject;
            Assert.False(overlay.activeSelf);
            // Two adds and one remove leave the count at 1, so the overlay must still show.
            loading.AddLoad();
            loading.AddLoad();
            loading.RemoveLoad();
            Assert.True(overlay.activeSelf);
            loading.RemoveLoad();
            Assert.False(overlay.activeSelf);
            // This remove would take the count below zero; it must stay at 0, keep the overlay
            // hidden and log an error.
            loading.RemoveLoad();
            Assert.Equal(0, loading.loadingNumber);
            Assert.False(overlay.activeSelf);
            Assert.Contains("LoadingUI.RemoveLoad loadingNumber < 0", GameRun.Log.ToString());
        }

        [Fact]
        public void J44TestBulletFollowsTheTouch()
        {
            Commands c = GameRun.Start();
            GameObject go = new GameObject("TestBallAndBullet");
            go.placeholderBacked = true;
            TestBallAndBullet test = go.AddComponent<TestBallAndBullet>();
            Bullet bullet = new Bullet();
            // The bullet is attached before any touch, so the first frame already moves it.
            test.bulletObject.Init(bullet, "Prefabs/Bullet/Tank01@Bullet");
            c.Run("touch 200 300");
            c.Run("frames 1");
            Near(Core.touchPos, new Vector2(bullet.x, bullet.y));
            Vector2 first = Core.touchPos;
            c.Run("move 500 900");
            c.Run("frames 1");
            // Without a changed touch position, the second Near would pass without the bullet
            // moving.
            Assert.NotEqual(first, Core.touchPos);
            Near(Core.touchPos, new Vector2(bullet.x, bullet.y));
        }

        [Fact]
        public void J46PolygonSplitsIntoTrianglesSharingTheirCornersAndShowMeshMirrorsAMesh()
        {
            GameRun.Reset();
            // The size is 12 by 12 with corners 6 from the origin, so corner 0 is at (6, 0) and
            // corner 3 at (0, -6).
            Near(new Vector2(12f, 12f), SplitMeshPolygon.GetSize());
            Vector2[] corners = SplitMeshPolygon.getpoints();
            Near(new Vector2(6f, 0f), corners[0]);
            Near(new Vector2(0f, -6f), corners[3]);
            SplitMeshPolygon polygon = new SplitMeshPolygon(Vector2.zero);
            // Four triangles share one centre, so four corners plus the centre give 5 vertices.
            Assert.Equal(4, polygon.sideTriangles.Count);
            Assert.Equal(5, polygon.GetAllVertexCount());
            // The neighbour on side 0 shares that side's two corners.
            SplitMeshPolygon neighbour = new SplitMeshPolygon(polygon, 0);
            HashSet<BiasVector2> both = polygon.GetAllVerts();
            both.UnionWith(neighbour.GetAllVerts());
            // Each polygon has 5 vertices, and the two shared corners count once, so 5 + 5 - 2 =
            // 8.
            Assert.Equal(8, both.Count);
            // On flat ground only the bias makes the triangles split, as deep as asked: each edge
            // in four, 41 distinct points over the fan.
            Terrain flat = new GameObject("Terrain").AddComponent<Terrain>();
            polygon.SplitByTerrain(flat, 2, 1, 1f);
            Assert.All(polygon.sideTriangles, t => Assert.Equal(2, t.Strength));
            Assert.Equal(4, polygon.sideTriangles[0].GetSplits().Count);
            Assert.Equal(41, polygon.GetAllVertexCount());
            // A split with a strength below 1 and the default arguments leaves the plain fan of 5
            // vertices.
            polygon.SplitByTerrain(flat, 0.5f);
            Assert.Equal(5, polygon.GetAllVertexCount());

            GameObject go = new GameObject("Mesh");
            Mesh mesh = go.AddComponent<MeshFilter>().mesh;
            mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up };
            mesh.triangles = new[] { 0, 2, 1 };
            ShowMesh show = go.AddComponent<ShowMesh>();
            // One frame lets ShowMesh copy the mesh's vertex and triangle arrays.
            EngineHost.Frame(Commands.FrameTime);
            Assert.Equal(mesh.vertices, show.meshVertArray);
            Assert.Equal(new[] { 0, 2, 1 }, show.meshTriaArray);
        }

        private class Table : MonoBehaviour
        {
            public SerializableDictionary<string, int> table = new SerializableDictionary<string, int>();
        }

        [Fact]
        public void J47PoolColorShuffleAndSerializedDictionaryKeepTheirRules()
        {
            GameRun.Reset();
            int made = 0;
            // The factory counts every object it creates; the capacity of 2 does not stop a third
            // GetObject from creating a third object.
            ObjectPool<object> pool = new ObjectPool<object>(() => { made++; return new object(); }, 2);
            object a = pool.GetObject();
            pool.GetObject();
            pool.GetObject();
            Assert.Equal(3, made);
            // An object put back is the next one handed out.
            pool.PutObject(a);
            Assert.Same(a, pool.GetObject());
            // Reset returns all three objects in use to the pool without creating any new ones.
            pool.Reset();
            Assert.Empty(pool.objects);
            Assert.Equal(3, pool.objectPool.Count);
            Assert.Equal(3, made);

            // Darken adds to the HSL lightness, capped at 1.
            Assert.Equal(Color.white, ColorExtensions.Darken(new Color(0.7f, 0.7f, 0.7f), 0.5f));
            // Red has lightness 0.5, and -0.25 lowers it to 0.25, which gives r = 0.5 and g = 0.
            Color dark = ColorExtensions.Darken(Color.red, -0.25f);
            Assert.Equal(0.5f, dark.r, 3);
            Assert.Equal(0f, dark.g, 3);

            string[] items = Enumerable.Range(0, 20).Select(i => "i" + i).ToArray();
            string[] shuffled = (string[])items.Clone();
            ArrayExtensions.Shuffle(shuffled);
            // Sorting both arrays compares their contents only, so the shuffle must keep every
            // item and lose none.
            Assert.Equal(items.OrderBy(s => s), shuffled.OrderBy(s => s));

            // The dictionary is rebuilt from its serialized lists, pair by pair up to the shorter.
            GameObject go = new GameObject("Table");
            Table source = go.AddComponent<Table>();
            // There are three keys but two values, so key "c" has no pair and is dropped.
            // Instantiate copies the object through serialization, which rebuilds the dictionary.
            typeof(SerializableDictionary<string, int>).GetField("_keys", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(source.table, new List<string> { "a", "b", "c" });
            typeof(SerializableDictionary<string, int>).GetField("_values", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(source.table, new List<int> { 1, 2 });
            SerializableDictionary<string, int> copy = UnityEngine.Object.Instantiate(go).GetComponent<Table>().table;
            Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "b", 2 } }, copy);
        }

        [Fact]
        public void BallHitsEmitParticlesThatAgeAndDie()
        {
            Commands c = GameRun.Start();
            BallBlastGame game = BallBlastGame.instance;
            // The child list is the layer's own list, so later checks see particles as they are
            // added and removed.
            List<FNode> particles = Field<List<FNode>>(Field<FContainer>(game, "_particleLayer"), "_childNodes");
            List<Ball> balls = Field<ObjectPool<Ball>>(game, "_balls").objects;
            c.Run("touch 375 300");
            // The loop runs for up to 1200 frames and stops at the first particle. It keeps the
            // touch under the first ball's screen x, clamped to 20..730, so the shots hit it.
            for (int i = 0; i < 1200 && particles.Count == 0; i++)
            {
                if (balls.Count > 0)
                {
                    c.Run("move " + Mathf.Clamp(balls[0].container.LocalToScreen(new Vector2(balls[0].x, 0f)).x, 20, 730) + " 300");
                }
                c.Run("frames 1");
            }
            Assert.NotEmpty(particles);
            FSprite spark = (FSprite)particles[0];
            Vector2 start = new Vector2(spark.x, spark.y);
            float size = spark.scale;
            // After three frames the same sprite must still be in the layer, moved and smaller.
            c.Run("frames 3");
            Assert.Same(spark, particles.Find(p => p == spark));
            Assert.NotEqual(start, new Vector2(spark.x, spark.y));
            Assert.True(spark.scale < size, spark.scale + " >= " + size);
            c.Run("release");
            // The spark leaves the layer at the end of its life; a later particle may reuse its sprite.
            for (int i = 0; i < 180 && particles.Contains(spark); i++)
            {
                c.Run("frames 1");
            }
            Assert.DoesNotContain(spark, particles);
        }
    }
}
