/*
 * Checks scene behaviour after a theme switch and the developer keys. The switch test loads a
 * theme, then checks the scene child under the room, the skybox, the fog and the loading counter.
 * It also checks the mushroom's speed and its reaction to a ball split, and how the backdrop and
 * mushroom move during 30 seconds of play. The key test holds keys for a few frames and checks the
 * time scale and the number of screenshot calls.
 */
using Example;
using JalneRen;
using UnityEngine;
using Xunit;
using Zensano;

namespace Tests
{
    public class SceneTests
    {
        private static void Near(Vector3 expected, Vector3 actual)
        {
            // Positions count as equal within a distance of 0.01, and the message shows both
            // vectors.
            Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
        }

        // Find would make a blank child on these placeholder-backed objects; only loaded scenes count here.
        private static Transform Child(Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                if (parent.GetChild(i).name == name)
                {
                    return parent.GetChild(i);
                }
            }
            return null;
        }

        [Fact]
        public void ThemeSwitchLoadsTheSceneSkyboxAndTheMushroomRuns()
        {
            var commands = GameRun.Start();
            GameRoomMgr room = GameRoomMgr.Instance;
            ThemeManager.instance.SwitchToTheme("Candy_Trees", true);
            // One frame lets the switch finish. A loading counter of 0 afterwards means no load is
            // still pending.
            commands.Run("frames 1");
            Assert.Equal("Candy_Trees", Settings.instance.activeTheme);
            Assert.Null(Child(room.sceneParent, "Scene01"));
            Transform scene = Child(room.sceneParent, "Scene03");
            Assert.NotNull(scene);
            Assert.Equal("Skybox_Candy_Trees", RenderSettings.skybox.name);
            Assert.True(RenderSettings.fog);
            Assert.Equal(0, LoadingUI.Instance.loadingNumber);

            Scene03 scene03 = scene.GetComponent<Scene03>();
            // The first waypoint, index 0, sends the mushroom the negative way.
            Assert.Equal(-1f, scene03.mushroomAutoRunning.speed);
            Assert.DoesNotContain("Animator.SetTrigger: happy", GameRun.Log.ToString());
            // A Ball_Split event must set the happy trigger on the mushroom's animator, which the
            // log records.
            UserEventManager.TriggerEvent("Ball_Split");
            Assert.Contains("Animator.SetTrigger: happy", GameRun.Log.ToString());

            // The backdrop starts aligned; in play it moves with the play field, and the mushroom
            // keeps lapping on its ground line.
            Near(Vector3.zero, scene.position);
            Transform mushroom = scene03.mushroomAutoRunning.transform;
            Vector3 start = mushroom.localPosition;
            commands.Run("tap 375 300");
            commands.Run("wait 30");
            Assert.NotEqual(Vector3.zero, scene.position);
            // During play, the mushroom keeps its x and y to three decimals. Its z moves but stays
            // within 10 units of where it started.
            Assert.Equal(start.x, mushroom.localPosition.x, 3);
            Assert.Equal(start.y, mushroom.localPosition.y, 3);
            Assert.InRange(mushroom.localPosition.z, start.z - 10f, start.z + 10f);
        }

        [Fact]
        public void DeveloperKeysSlowTimeAndTakeOneScreenshot()
        {
            var commands = GameRun.Start();
            EngineHost.SetKey(KeyCode.UpArrow, true);
            EngineHost.SetKey(KeyCode.Space, true);
            // With Up Arrow and Space held for three frames, the time scale drops to 0.1.
            // Releasing the keys restores it to 1.
            commands.Run("frames 3");
            Assert.Equal(0.1f, Time.timeScale);
            EngineHost.SetKey(KeyCode.UpArrow, false);
            EngineHost.SetKey(KeyCode.Space, false);
            commands.Run("frames 1");
            Assert.Equal(1f, Time.timeScale);
            // Splitting the log on the screenshot marker gives two pieces, so exactly one capture
            // happened across the frames Space was held.
            Assert.Equal(2, GameRun.Log.ToString().Split("ScreenCapture.CaptureScreenshot:").Length);
        }
    }
}
