using UnityEngine;
using UnityEngine.SceneManagement;
using JalneRen;
using TapjoyUnity.Internal;
using Zensano;

namespace Example
{
    /// <summary>
    /// The scene builders: Unity's part of loading the splash scene and "MainScene".
    /// </summary>
    public static class Scenes
    {
        public const string Splash = "Splash";
        public const string Main = "MainScene";

        /// <summary>
        /// showOldObjects is GameRoomMgr.showOldObject, the scene's value that shows the Futile UI.
        /// </summary>
        public static void Start(int width, int height, bool showOldObjects = false)
        {
            EngineHost.SetScreen(width, height);
            EngineHost.RegisterScene(Splash, () => Root<SplashManager>("SplashManager"));
            EngineHost.RegisterScene(Main, () => BuildMain(showOldObjects));
            SceneManager.LoadScene(Splash);
        }

        private static void BuildMain(bool showOldObjects)
        {
            Root<TapjoyUnityInit>("TapjoyUnityInit");
            Root<Futile>("Futile");
            Root<BallBlastMain>("BallBlastMain");
            Root<GameRoomMgr>("GameRoomMgr").GetComponent<GameRoomMgr>().showOldObject = showOldObjects;
            Root<UIRootMgr>("UIRootMgr");
            Screen<MainUI>("MainUI", true);
            Screen<ShopUI>("ShopUI", true);
            Screen<LanguageUI>("LanguageUI", false);
            Screen<OffLineUI>("OffLineUI", false);
            Screen<SecondChanceUI>("SecondChanceUI", false);
            Screen<ScoreBoardUI>("ScoreBoardUI", false);
            Screen<AchieveUI>("AchieveUI", false);
            Screen<MessageBoxUI>("MessageBoxUI", false);
            Screen<LoadingUI>("LoadingUI", false);
        }

        private static GameObject Root<T>(string name) where T : Component
        {
            GameObject go = new GameObject(name);
            go.placeholderBacked = true;
            go.AddComponent<T>();
            return go;
        }

        /// <summary>
        /// A uGUI screen: its widgets sit under the "Object" node that opening and closing toggle.
        /// The main screen's and the shop's are active from the start (the shop only slides).
        /// </summary>
        private static void Screen<T>(string name, bool open) where T : Component
        {
            GameObject go = new GameObject(name);
            go.placeholderBacked = true;
            go.SetActive(false);
            go.AddComponent<T>();
            Transform objectNode = go.transform.Find("Object");
            for (int i = go.transform.childCount - 1; i >= 0; i--)
            {
                Transform child = go.transform.GetChild(i);
                if (child != objectNode)
                {
                    child.SetParent(objectNode, false);
                }
            }
            // The scene's tweeners are missing: each tween list gets blank position tweens for
            // the indexes the screens play.
            foreach (TweenList list in go.GetComponentsInChildren<TweenList>(true))
            {
                for (int i = 0; i < 3; i++)
                {
                    GameObject tween = new GameObject("tween" + i);
                    tween.transform.SetParent(list.transform, false);
                    list.tweenList.Add(tween.AddComponent<BCTweenPosition>());
                }
            }
            objectNode.gameObject.SetActive(open);
            go.SetActive(true);
        }
    }
}
