// The debug overlay scene: the DebugCanvas (DebugInfoOverlay, kept across loads) over a screen whose buttons
// load another scene through GoToScene, log a network line and run a global coroutine through
// CoroutineManager. The overlay shows them only while MCP.isDebug (APP_DEBUG=1).
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Player.Kit;

namespace Player.Scenes
{
    /// <summary>Stands for the app's server calls (which log a line to the overlay) and for a caller of
    /// CoroutineManager.RunGlobalCoroutine (a task that declares itself finished when done).</summary>
    public class DebugActions : MonoBehaviour
    {
        public TMP_InputField lineInput;
        int runs;

        public void AddNetworkLine() => DebugInfoOverlay.AddNetworkText(lineInput.text);

        public void RunGlobalCoroutine()
        {
            string id = "task" + (++runs);
            CoroutineManager.GetInstance().RunGlobalCoroutine("Task " + runs, id, Task(id), true);
        }

        static IEnumerator Task(string id)
        {
            yield return new WaitForSeconds(2f);
            CoroutineManager.GetInstance().DeclareGlobalCoroutineFinished(id);
        }
    }

    public static class DebugOverlay
    {
        [Scene("DebugOverlay")]
        static void Build()
        {
            MainCamera();
            EventSystem();
            var canvas = Canvas("Canvas").transform;
            var actions = canvas.gameObject.AddComponent<DebugActions>();
            actions.lineInput = Input("LineInput", canvas, "Network line", 0, 100);
            actions.lineInput.text = "GET /version 200";
            Button("NetworkButton", canvas, "Log network line", -200, 0, target: actions, method: "AddNetworkLine");
            Button("CoroutineButton", canvas, "Run global coroutine", 200, 0, target: actions, method: "RunGlobalCoroutine");
            var goTo = canvas.gameObject.AddComponent<GoToScene>();
            Button("LoadSceneButton", canvas, "Load sound test", 0, -100, target: goTo, method: "GoToSceneButton", args: "SoundTest");

            var debug = Canvas("DebugCanvas", null, RenderMode.ScreenSpaceOverlay, 100);
            debug.AddComponent<DontDestroyOnLoad>();
            var overlay = debug.AddComponent<DebugInfoOverlay>();
            overlay.autoStartDebugOverlay = true;
            var info = Panel("Info", debug.transform);
            overlay.sceneLoadingTextObj = Tmp("SceneLoadingText", info, "", 0, 450, 900);
            overlay.testTitleTextObj = Tmp("TestTitleText", info, "###TestTitleInfo###", 0, 500, 900);
            overlay.logoutText = Tmp("LogoutText", info, "", 700, 500);
            overlay.networkScrollRectGameObject = Rect("NetworkScroll", info, -600, 0, 600, 600, typeof(ScrollRect)).GetComponent<ScrollRect>();
            overlay.networkDataInfo = Tmp("NetworkText", overlay.networkScrollRectGameObject.transform, "", 0, 0, 600, 600);
            overlay.coroutineScrollRectGameObject = Rect("CoroutineScroll", info, 600, 0, 600, 600, typeof(ScrollRect)).GetComponent<ScrollRect>();
            overlay.runningCoroutineInfo = Tmp("CoroutineText", overlay.coroutineScrollRectGameObject.transform, "", 0, 0, 600, 600);
        }
    }
}
