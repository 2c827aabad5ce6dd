// The EULA_Screen scene: the EULA page and, 1100 units to its right, the disclaimer page, each with its text
// in a scroll view, a tick box and a Continue button.
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static class EulaScreenScene
    {
        [Scene("EULA_Screen")]
        static void Build()
        {
            Kit.MainCamera();
            Kit.EventSystem();
            var canvas = Kit.Canvas("Canvas");
            var eula = Kit.Go("EULA_Screen").Add<EULA_Screen>();
            eula.localCanvas = canvas;
            eula.titleObject = Kit.Tmp("Title", canvas.transform, "", 0, 470, 1200, 80);

            // The EULA page sits at x 0. The out arguments write the toggle and button straight
            // into the screen's fields.
            var page = Page("EulaPage", canvas.transform, 0, eula, out eula.agreeCheckboxEula, out eula.continueButtonEula);
            // These paths match the names Page gives its children. If one is renamed there, Find
            // returns null and .gameObject throws.
            eula.eulaScrollview = page.Find("ScrollView").gameObject;
            eula.eulaScrollContent = page.Find("ScrollView/Viewport/Content").gameObject;

            // Pages are 1000 wide, so at x 1100 the disclaimer page leaves a 100-unit gap to the
            // right of the EULA page.
            page = Page("DisclaimerPage", canvas.transform, 1100, eula, out eula.agreeCheckboxDisclaimer, out eula.continueButtonDisclaimer);
            eula.disclaimerScrollview = page.Find("ScrollView").gameObject;
            eula.disclaimerScrollContent = page.Find("ScrollView/Viewport/Content").gameObject;
        }

        static Transform Page(string name, Transform parent, float x, EULA_Screen eula, out Toggle agree, out Button next)
        {
            var page = Kit.Rect(name, parent, x, 0, 1000, 900);
            var view = Kit.Rect("ScrollView", page, 0, 60, 1000, 700, typeof(Image));
            var viewport = Kit.Stretch(Kit.Rect("Viewport", view));
            var content = Kit.Rect("Content", viewport, 0, 0, 960, 700);
            Kit.Tmp("Text", content, "", 0, 0, 920, 700);

            agree = Kit.Toggle("AgreeToggle", page, false, -300, -360);
            // Both pages' toggles call the same method, looked up by this string. It must match a
            // member of EULA_Screen.
            Kit.On(agree.onValueChanged, eula, "CheckboxClicked");
            Kit.Tmp("AgreeLabel", agree.transform, "I have read and agree", 260, 0, 400, 60);
            next = Kit.Button("ContinueButton", page, "Continue", 300, -360, 240, 70, eula, "ContinueClicked");
            return page;
        }
    }
}
