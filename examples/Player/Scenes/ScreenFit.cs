// The screen fit scene: the main camera with CameraAspectRatioTweaker (pillarboxed above 16:9, with the
// prefab "Prefabs/BlackBoxCamera" behind it) and canvases with MainCameraSetter, which point them at the
// main camera and hand their scalers to the tweaker. The screen buttons stand for the device the app
// starts on: each sets the screen size and reopens the screen.
using UnityEngine;
using UnityEngine.SceneManagement;
using static Player.Kit;

namespace Player.Scenes
{
    /// <summary>Stands for the device: its screen size, as the app starts on it.</summary>
    public class ScreenPicker : MonoBehaviour
    {
        public void SetScreen(string size)
        {
            var wh = size.Split('x');
            Screen.SetResolution(int.Parse(wh[0]), int.Parse(wh[1]), true);
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public static class ScreenFit
    {
        [Scene("ScreenFit")]
        static void Build()
        {
            var cam = MainCamera();
            var tweaker = cam.gameObject.Add<CameraAspectRatioTweaker>();
            EventSystem();

            var background = Canvas("BackgroundCanvas", null, RenderMode.ScreenSpaceCamera, -1);
            background.Add<MainCameraSetter>();
            Stretch(Image("Background", background.transform).rectTransform);

            var canvas = Canvas("Canvas", null, RenderMode.ScreenSpaceCamera);
            canvas.Add<MainCameraSetter>();
            tweaker.canvasScalarsToTweak = new System.Collections.Generic.List<UnityEngine.UI.CanvasScaler>
                { background.GetComponent<UnityEngine.UI.CanvasScaler>(), canvas.GetComponent<UnityEngine.UI.CanvasScaler>() };

            var c = canvas.transform;
            Tmp("Title", c, "Screen fit", 0, 450);
            var picker = canvas.Add<ScreenPicker>();
            Button("StandardScreenButton", c, "16:9", -300, 200, 200, 60, picker, "SetScreen", "1920x1080");
            Button("WideScreenButton", c, "19.5:9", 0, 200, 200, 60, picker, "SetScreen", "2340x1080");
            Button("TabletScreenButton", c, "4:3", 300, 200, 200, 60, picker, "SetScreen", "2048x1536");
            Button("UpgradeButton", c, "Upgrade", 0, 0, 240, 60, canvas.Add<PopupOpener>(), "Open", "Prefabs/GUI Elements/PurchasePopup");
        }

        [Prefab("Prefabs/BlackBoxCamera")]
        static GameObject BlackBoxCamera()
        {
            var go = Go("BlackBoxCamera", null, typeof(Camera));
            var cam = go.GetComponent<Camera>();
            cam.depth = -2;
            cam.clearFlags = CameraClearFlags.SolidColor;
            cam.backgroundColor = Color.black;
            return go;
        }
    }
}
