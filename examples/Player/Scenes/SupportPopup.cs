// The SupportPopup scene (SupportPopup.supportPopupScene), loaded additively over a screen by the menus'
// support buttons: a message and a close button.
using UnityEngine;
using static Player.Kit;

namespace Player.Scenes
{
    public static class SupportPopupScene
    {
        [Scene("SupportPopup")]
        public static void Build()
        {
            var root = Canvas("SupportPopup", null, RenderMode.ScreenSpaceOverlay, 40);
            var go = root.Add<GoToScene>();
            Image("Background", root.transform, 0, 0, 800, 500);
            Tmp("Title", root.transform, "Support", 0, 180, 600);
            Tmp("Text", root.transform, "Questions or problems? Our support team is here to help.", 0, 40, 700, 120);
            Button("CloseButton", root.transform, "Close", 0, -180, 200, 60, go, nameof(GoToScene.DisableThisObject));
        }
    }
}
