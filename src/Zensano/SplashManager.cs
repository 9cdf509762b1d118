/*
 * Preloads a fixed set of pooled prefabs at startup and loads MainScene once all of them have
 * finished. Loading raises a pending counter before each load request, and each completion
 * callback lowers it. A scheduler checks the counter on its ticks and, at zero or below, stops
 * itself and switches scenes.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Zensano
{
    public class SplashManager : MonoBehaviour
    {
        /// <summary>
        /// Number of load requests still pending; it is 11 when Loading returns unless some
        /// callbacks have already run.
        /// </summary>
        private int loadNumber;
        void Start()
        {
            loadNumber = 0;
            // Loading runs before the scheduler is created, so the counter is already raised when
            // the first check happens.
            Loading();

            Scheduler.CreateScheduler("SplashManager.WaitSplash", 0f, 0, 1f, delegate
            {
                if (loadNumber <= 0)
                {
                    // Stopping the scheduler keeps later ticks from requesting the scene load
                    // again.
                    Scheduler.Stop("SplashManager.WaitSplash");

                    LoadMainScene();
                }
            });
        }

        private void Loading()
        {
            // Incrementing before each request keeps the count balanced even if a callback runs
            // before the call returns.
            loadNumber++;
            // Each callback decrements once; a load whose callback never runs keeps the counter
            // above zero, and the scene switch waits.
            ResourceManager.LoadPermanentPoolResource<GameObject>("Prefabs/Ball/Ball_01", false, 2, false, delegate
            {
                loadNumber--;
            });

            loadNumber++;
            ResourceManager.LoadPermanentPoolResource<GameObject>("Prefabs/Ball/Ball_02", false, 2, false, delegate
            {
                loadNumber--;
            });

            loadNumber++;
            ResourceManager.LoadPermanentPoolResource<GameObject>("Prefabs/Ball/Ball_03", false, 10, false, delegate
            {
                loadNumber--;
            });

            loadNumber++;
            ResourceManager.LoadPermanentPoolResource<GameObject>("Prefabs/Ball/Ball_04", false, 10, false, delegate
            {
                loadNumber--;
            });

            loadNumber++;
            ResourceManager.LoadPermanentPoolResource<GameObject>("Prefabs/Ball/Ball_05", false, 10, false, delegate
            {
                loadNumber--;
            });

            loadNumber++;
            ResourceManager.LoadPermanentPoolResource<GameObject>("Prefabs/Ball/Ball_06", false, 10, false, delegate
            {
                loadNumber--;
            });

            loadNumber++;
            ResourceManager.LoadPermanentPoolResource<GameObject>("Prefabs/Particle/BallDust", false, 10, false, delegate
            {
                loadNumber--;
            });

            loadNumber++;
            ResourceManager.LoadPermanentPoolResource<GameObject>("Prefabs/Particle/BallExplosion", false, 10, false, delegate
            {
                loadNumber--;
            });

            loadNumber++;
            ResourceManager.LoadPermanentPoolResource<GameObject>("Prefabs/UI/BallLabel", false, 20, false, delegate
            {
                loadNumber--;
            });

            loadNumber++;
            ResourceManager.LoadPermanentPoolResource<GameObject>("Prefabs/UI/Coin2DObject", false, 20, false, delegate
            {
                loadNumber--;
            });

            loadNumber++;
            ResourceManager.LoadPermanentPoolResource<GameObject>("Prefabs/Bullet/Tank01@Bullet", false, 200, false, delegate
            {
                loadNumber--;
            });

        }

        private void LoadMainScene()
        {

            // Loads the scene by name, replacing the splash scene.
            UnityEngine.SceneManagement.SceneManager.LoadScene("MainScene");
        }
    }
}
