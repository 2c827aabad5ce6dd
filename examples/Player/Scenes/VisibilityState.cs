// The visibility and state scene: a screen whose parts show or hide themselves (DisableOnCondition with the
// conditions the screens use, DebugOnly, ChanceToDisable), a help panel that its button toggles
// (ToggleEnabled), and a menu button and an input field that change the cursor under the mouse and bob an
// arrow (HoverPointer) and report their highlight (ButtonHighlightCheck, "SideGizmo" as the menu's is).
using UnityEngine;
using UnityEngine.StandIn;
using static Player.Kit;

namespace Player.Scenes
{
    public static class VisibilityState
    {
        [Assets]
        static void Art() => Engine.RegisterArt(typeof(Texture2D), "Cursor/zingcursor_hand", "Cursor/zingcursor_input");

        static void OnlyWhen(GameObject go, bool reverse, params DisableOnCondition.Condition[] conditions)
        {
            var d = go.Add<DisableOnCondition>();
            d.condition = conditions;
            d.reverseCondition = reverse;
        }

        [Scene("VisibilityState")]
        static void Build()
        {
            MainCamera();
            EventSystem();
            var c = Canvas("Canvas").transform;
            Tmp("Title", c, "Today", 0, 450);

            Tmp("DebugTools", c, "Debug tools", -700, 400).gameObject.Add<DebugOnly>();
            OnlyWhen(Tmp("DevText", c, "DEV SERVER", -700, 340).gameObject, true, DisableOnCondition.Condition.Dev);
            OnlyWhen(Tmp("StagText", c, "STAGING SERVER", -700, 280).gameObject, true, DisableOnCondition.Condition.Staging);
            OnlyWhen(Button("MentorToolsButton", c, "Mentor tools", 700, 400, 240, 60).gameObject, false, DisableOnCondition.Condition.Admin);
            OnlyWhen(Tmp("TutorialHint", c, "Start with the tutorial", 0, 360).gameObject, false, DisableOnCondition.Condition.Tutorial);
            OnlyWhen(Tmp("GrownUpTip", c, "Tip: play before work", 0, 300).gameObject, false,
                DisableOnCondition.Condition.Junior, DisableOnCondition.Condition.Youth);
            OnlyWhen(Tmp("DesktopHint", c, "Use your mouse to play", 0, 240).gameObject, false, DisableOnCondition.Condition.Mobile);
            OnlyWhen(Button("SessionsButton", c, "Sessions", 700, 320, 240, 60).gameObject, false,
                DisableOnCondition.Condition.Sessions, DisableOnCondition.Condition.Insight);

            Image("Sparkle", c, -400, 100, 60, 60).gameObject.Add<ChanceToDisable>().percentToEnable = 100;
            Image("RainCloud", c, 400, 100, 60, 60).gameObject.Add<ChanceToDisable>().percentToEnable = 0;

            var help = Panel("HelpPanel", c);
            Tmp("HelpText", help, "Tap the tiles in order", 0, -200);
            var toggle = help.gameObject.Add<ToggleEnabled>();
            help.gameObject.SetActive(false);
            Button("HelpButton", c, "Help", -700, -400, 160, 60, toggle, "Toggle");

            var menu = Button("MenuButton", c, "Menu", 800, -400, 160, 60);
            menu.gameObject.Add<ButtonHighlightCheck>().eventTriggerName = "SideGizmo";
            menu.gameObject.Add<HoverPointer>();
            var arrow = Image("Arrow", menu.transform, -110, 0, 40, 40).gameObject.Add<BobUIElement>();
            arrow.amplitudeX = 10;
            arrow.enabled = false;

            Input("NameInput", c, "Your name", 0, -400).gameObject.Add<HoverPointer>();
        }
    }
}
