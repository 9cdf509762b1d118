/*
 * Checks engine-level parts of the game: pool counters, the change from splash to main scene, the
 * Init_Game_Finish event, SDK start-up, landscape layout, objects kept across scene loads, and
 * images per language. Each test starts from GameRun.Reset or GameRun.Start, so singletons, saves
 * and the log are fresh. Each test then advances time itself with EngineHost.Frame, through either
 * the Frames helper or Commands. Results come from UI text, ResourcePool counts, SceneManager, the
 * shared log and private state reached by reflection.
 */
using Example;
using System.Reflection;
using JalneRen;
using TapjoyUnity.Internal;
using Tapjoy;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Voodoo.Sauce.Internal.GDPR.UI;
using Xunit;
using Zensano;

namespace Tests
{
    public class FrameworkTests
    {
        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineHost.Frame(Commands.FrameTime);
            }
        }

        /// <summary>
        /// Joins the four counters in this order: in use, ordinary pool, idle permanent members,
        /// and permanent count. So "3 0 7 10" means 3 in use, 0 pooled, 7 idle permanent members
        /// and 10 permanent.
        /// </summary>
        private static string Counts(TestResourcePool pool)
        {
            return pool.curNumber.text + " " + pool.poolNumber.text + " " + pool.perPoolNumber.text + " " + pool.perNumber.text;
        }

        private static void Click(GameObject button, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                EngineHost.Click(button);
            }
            // One frame runs after all the clicks, so the counter texts read by Counts have been
            // refreshed before the test checks them.
            Frames(1);
        }

        [Fact]
        public void PoolSceneShowsCountsAfterAddsRemovesAndPermanentChanges()
        {
            GameRun.Reset();
            GameObject go = new GameObject("TestResourcePool");
            go.placeholderBacked = true;
            TestResourcePool pool = go.AddComponent<TestResourcePool>();
            Frames(1);
            Assert.Equal("0 0 10 10", Counts(pool));
            Click(pool.addButton, 3);
            // The three objects come from the ten idle permanent members, which leaves 7, and all
            // three are parented under pool.parent.
            Assert.Equal("3 0 7 10", Counts(pool));
            Assert.Equal(3, pool.parent.childCount);
            Click(pool.removeButton);
            // The removed object goes back to the idle permanent members, so 7 becomes 8.
            Assert.Equal("2 0 8 10", Counts(pool));
            Click(pool.perAddButton);
            // One permanent add raises the permanent count by ten, from 10 to 20, and the idle
            // members by ten, from 8 to 18.
            Assert.Equal("2 0 18 20", Counts(pool));
            // Lowering the count destroys idle members only; the two in use stay members until returned.
            Click(pool.perRemoveButton, 2);
            Assert.Equal("2 0 0 0", Counts(pool));
            Click(pool.perRemoveButton);
            // A further lowering at zero changes nothing, so the counters never go below 0.
            Assert.Equal("2 0 0 0", Counts(pool));
            Click(pool.removeButton);
            // With the permanent count at 0, the returned object goes to the ordinary pool
            // instead.
            Assert.Equal("1 1 0 0", Counts(pool));
            Click(pool.addButton);
            // The next add takes the pooled object back, so the ordinary pool returns to 0 and the
            // in-use count to 2.
            Assert.Equal("2 0 0 0", Counts(pool));
        }

        [Fact]
        public void SplashPreloadsThePoolsThenLoadsTheMainSceneOnce()
        {
            GameRun.Reset();
            Scenes.Start(750, 1334);
            Frames(1);
            Assert.Equal(Scenes.Splash, SceneManager.GetActiveScene().name);
            int frames = 0;
            // Waits up to 120 frames for the splash scene to hand over. The limit ends the loop if
            // the scene never changes, and the assertion after it then fails.
            while (SceneManager.GetActiveScene().name == Scenes.Splash && frames < 120)
            {
                Frames(1);
                frames++;
            }
            Assert.Equal(Scenes.Main, SceneManager.GetActiveScene().name);
            // These counts show that the splash preloaded the bullet, ball, explosion and coin
            // prefabs before the main scene started.
            Assert.Equal(200, ResourcePool.GetCountFromPermanentPool("Prefabs/Bullet/Tank01@Bullet"));
            Assert.Equal(2, ResourcePool.GetPermanentCount("Prefabs/Ball/Ball_01"));
            Assert.Equal(10, ResourcePool.GetPermanentCount("Prefabs/Particle/BallExplosion"));
            Assert.Equal(20, ResourcePool.GetPermanentCount("Prefabs/UI/Coin2DObject"));
            // The splash timer is stopped: the main scene is not loaded again on later ticks.
            Frames(180);
            // Split gives two pieces only when "deviceModel: " occurs exactly once in a log that
            // Reset emptied. That single line stands for one load of the main scene.
            Assert.Equal(2, GameRun.Log.ToString().Split("deviceModel: ").Length);
            Assert.Equal(Scenes.Main, SceneManager.GetActiveScene().name);
        }

        private class Listener : MonoBehaviour
        {
            /// <summary>
            /// Counts how many times OnEvent runs, so the test can require exactly one
            /// Init_Game_Finish.
            /// </summary>
            public int count;

            public void OnEvent(object param)
            {
                count++;
            }
        }

        [Fact]
        public void InitGameFinishReachesEveryHandlerOnce()
        {
            GameRun.Reset();
            GameObject go = new GameObject("Listener");
            // The listener must outlive the load from the splash to the main scene. Otherwise it
            // would be destroyed before the event fires.
            Object.DontDestroyOnLoad(go);
            Listener listener = go.AddComponent<Listener>();
            UserEventManager.RegisterEvent("Init_Game_Finish", listener.OnEvent);
            Scenes.Start(750, 1334);
            new Commands(GameRun.Log).Run("wait 5");
            Assert.Equal(1, listener.count);
            // The UI camera's orthographic size must be half the screen's pixel height times
            // Futile.displayScaleInverse; on the 1334-high screen that is 667 times that factor.
            Assert.Equal(Futile.screen.pixelHeight / 2f * Futile.displayScaleInverse, UIRootMgr.Instance.uiCamera.orthographicSize);
            Assert.True(UIRootMgr.Instance.uiCamera.orthographicSize > 0f);
            foreach (CannonInfo info in CannonData.instance.GetAllCannon())
            {
                // Passing the prefab path as the message names the cannon whose prefab was not
                // preloaded.
                Assert.True(ResourcePool.GetPermanentCount(info.prefabPath) >= 1, info.prefabPath);
            }
            Assert.Equal(Settings.instance.isVibrationAvailable, MainUI.Instance.vibrationButton.activeSelf);
        }

        [Fact]
        public void SdkInitInstallsOnceAndLandscapeLayoutAndDontDestroyApply()
        {
            // The install flag lives for the process; clear it as a fresh start would have it.
            FieldInfo installed = typeof(TapjoyUnityInit).GetField("initialized", BindingFlags.Static | BindingFlags.NonPublic);
            // Setting the private static initialized field to false here lets the assertion below
            // show that this start-up set it again.
            installed.SetValue(null, false);
            Commands commands = GameRun.Start();
            Assert.True((bool)installed.GetValue(null));
            Assert.Equal(1, UnityDependency.sceneCount());
            Assert.NotNull(UnityDependency.GetActiveScene());
            // A second TapjoyUnityInit is added without any assertion after it; the test passes
            // only if adding it doesn't throw.
            new GameObject("SecondInit").AddComponent<TapjoyUnityInit>();

            GameObject kept = new GameObject("Kept");
            kept.AddComponent<DontDestroy>();
            GameObject plain = new GameObject("Plain");
            CanvasScaler portrait = new GameObject("Portrait").AddComponent<CanvasScaler>();
            float before = portrait.matchWidthOrHeight;
            portrait.gameObject.AddComponent<AutoLandscapeUI>();
            commands.Run("frames 1");
            // On the portrait 750 by 1334 screen, AutoLandscapeUI must leave the scaler's match
            // value as it was.
            Assert.Equal(before, portrait.matchWidthOrHeight);
            EngineHost.SetScreen(1334, 750);
            GameObject scaled = new GameObject("Scaled");
            CanvasScaler scaler = scaled.AddComponent<CanvasScaler>();
            scaled.AddComponent<AutoLandscapeUI>();
            GameObject inset = new GameObject("Inset");
            inset.AddComponent<AutoLandscapeUI>();
            commands.Run("frames 1");
            // Once the screen is landscape, 1334 by 750, a scaler gets a match of 0.82.
            Assert.Equal(0.82f, scaler.matchWidthOrHeight);
            RectTransform rect = inset.GetComponent<RectTransform>();
            // An object without a scaler is inset instead: 400 from the left and right, 200 from
            // the bottom and 120 from the top, because offsetMax is negative.
            Assert.Equal(new Vector2(400f, 200f), rect.offsetMin);
            Assert.Equal(new Vector2(-400f, -120f), rect.offsetMax);
            // The screen is set back to portrait before the scene load, so the rest of the run
            // uses the usual size.
            EngineHost.SetScreen(750, 1334);

            SceneManager.LoadScene(Scenes.Main);
            commands.Run("frames 2");
            Assert.True(kept != null);
            // The object with DontDestroy must survive the load of the main scene, while the plain
            // object must compare equal to null, as a destroyed Unity object does.
            Assert.True(plain == null);
        }

        [Fact]
        public void LanguageImagesFollowTheLoadedLanguage()
        {
            GameRun.Reset();
            GameObject go = new GameObject("Logo");
            Image image = go.AddComponent<Image>();
            ImageLanguage imageLanguage = go.AddComponent<ImageLanguage>();
            imageLanguage.imageName = "Start";
            Assert.True(TextManager.GetInstance().LoadLanguage("ChineseSimplified"));
            // Assert.Same needs the very sprite that Resources.Load returns for the loaded
            // language's folder, so LoadLanguage must have set image.sprite to it.
            Assert.Same(Resources.Load<Sprite>("LanguageImages/ChineseSimplified/Start"), image.sprite);
            Assert.True(TextManager.GetInstance().LoadLanguage("English"));
            Assert.Same(Resources.Load<Sprite>("LanguageImages/English/Start"), image.sprite);
        }
    }
}
