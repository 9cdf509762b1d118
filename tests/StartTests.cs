using Example;
using JalneRen;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashLoadsTheMainSceneAndTheGameReachesTheIdleMenu()
        {
            Commands commands = GameRun.Start();
            Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
            Assert.Equal(GameStates.Idle, BallBlastGame.instance.state);
            Assert.Contains("ballsNeededInCurrentLevel: 20", GameRun.Log.ToString());
            Assert.Equal(MenuStates.Open, Menu.instance.menuState);
            Assert.Contains("MainUI/Object/tutorialText: Swipe to shoot", GameRun.Screen(commands));
        }

        [Fact]
        public void QuitSavesWhatTheNextStartReads()
        {
            Commands commands = GameRun.Start();
            Assert.False(commands.Run("quit"));
            GameRun.Reset(keepSave: true);
            Assert.NotNull(SavedData.Load("Stats"));
        }
    }
}
