// The app's reusable components, one scene a group: per-build restyling, screen fit, results bars,
// visibility and state, motion and looks, popups and links; and the rules under them.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Player;
using Xunit;

namespace Game.Tests
{
    public class ComponentTests : GameTest
    {
        T Get<T>(string path) where T : Component => D.Get(path).GetComponent<T>();

        [Fact]
        public void EachPartRestylesForTheBuild()
        {
            Load("BuildRestyling");
            var title = Get<TextMeshProUGUI>("Title");
            // The default build's colour, font and logo apply before any build is chosen.
            Assert.Equal(SolriVioUtility.color_primary, title.color);
            Assert.Equal(24f, title.fontSize);
            Assert.Equal("ZP3050W SDF", title.font.name);
            Assert.Equal("Logo_ZP3050W", Get<Image>("Logo").sprite.name);

            // Switching the build restyles every part in place, without reloading the scene.
            D.Press("BuildSportButton");
            Assert.Equal("Build: SPORT", Driver.Text("BuildText"));
            Assert.Equal(SolriVioUtility.SetColorFromColorType(SolriVioUtility.ColorType.Extra, 0.8f), Get<Image>("Header").color);
            Assert.Equal("Logo_SPORT", Get<Image>("Logo").sprite.name);
            Assert.Equal("InputHighlight_SPORT", Get<TMP_InputField>("UsernameInput").spriteState.highlightedSprite.name);
            Assert.Equal(0.3f, Get<TextMeshProUGUI>("Subtitle").outlineWidth, 3);
            Assert.Equal(new Color(0.1f, 0.6f, 0.2f, 0.6f), Get<Image>("Footer").color);
            Assert.Equal(new Vector3(380, -180, 0), D.Get("Badge").transform.localPosition);
            Assert.Equal("Trim_Sport", Get<SkinnedMeshRenderer>("Avatar").sharedMaterial.mainTexture.name);
            Assert.True(Get<Outline>("Hint").enabled);
            D.Frames(30);
            Assert.True(D.Get("PlayButton").transform.localScale.x > 1.05f);
            // outlineColor is a Color32, so the expected Color is cast to match it.
            Assert.Equal((Color32)SolriVioUtility.color_extra, Get<TextMeshProUGUI>("PlayButton/Text").outlineColor);
            NoErrors();
        }

        [Fact]
        public void WideScreensArePillarboxedAndNarrowOnesFilled()
        {
            Load("ScreenFit");
            D.Press("WideScreenButton");
            var cam = Camera.main;
            Assert.Equal(2340, Screen.width);
            // The wide screen is pillarboxed: a viewport width of about 0.82 is centred at x = (1
            // - 0.82) / 2 = 0.09.
            Assert.InRange(cam.rect.width, 0.81f, 0.83f);
            Assert.Equal((1 - cam.rect.width) / 2, cam.rect.x, 3);
            // A second camera fills the side bars while the screen is pillarboxed.
            Assert.NotNull(GameObject.Find("BlackBoxCamera"));
            Assert.Equal(0.5f, Get<CanvasScaler>("Canvas").matchWidthOrHeight);
            Assert.Same(cam, Get<Canvas>("Canvas").worldCamera);

            D.Press("TabletScreenButton");
            // A tablet screen gets the full viewport and no bar camera.
            Assert.Equal(new Rect(0, 0, 1, 1), Camera.main.rect);
            Assert.Null(GameObject.Find("BlackBoxCamera"));
            Assert.Equal(0f, Get<CanvasScaler>("BackgroundCanvas").matchWidthOrHeight);
            NoErrors();
        }

        [Fact]
        public void ClosedPopupsLeaveTheTweakerAndOpenOnesStay()
        {
            Load("ScreenFit");
            var tweaker = Camera.main.GetComponent<CameraAspectRatioTweaker>();
            var popups = Enumerable.Range(0, 3).Select(i => Object.Instantiate(Resources.Load<GameObject>("Prefabs/GUI Elements/PurchasePopup"))).ToList();
            // One frame lets the popups start before their scalers are read.
            D.Frames(1);
            var scalers = popups.Select(p => p.GetComponent<CanvasScaler>()).ToList();
            var background = Get<CanvasScaler>("BackgroundCanvas");
            // Dead scalers first, between and last, around one whose canvas keeps no setter of its own.
            Object.Destroy(D.Get("Canvas").GetComponent<MainCameraSetter>());
            tweaker.canvasScalarsToTweak = new[] { scalers[0], background, scalers[1], Get<CanvasScaler>("Canvas"), scalers[2] }.ToList();
            popups[0].GetComponent<PurchasePopupScript>().closePurchasePop();
            popups[1].GetComponent<PurchasePopupScript>().closePurchasePop();
            // Two frames allow the destroyed popups to go and the tweaker to drop their scalers.
            D.Frames(2);
            // Survivors keep their order, and the open popup's scaler stays in the list.
            Assert.Equal(new[] { background, Get<CanvasScaler>("Canvas"), scalers[2] }, tweaker.canvasScalarsToTweak);
            NoErrors();
        }

        [Fact]
        public void ResultsBarsGrowToTheirValues()
        {
            Load("ResultsBars");
            D.Frames(120);
            Assert.Equal("70%", Driver.Text("AccuracyBar/Text"));
            // 70% gives 280, which is 0.7 × 400.
            Assert.Equal(280f, D.Get("AccuracyBar/Foreground").GetComponent<RectTransform>().rect.height, 1);
            Assert.Equal("3/5", Driver.Text("LevelsBar/Text"));
            Assert.Equal("1250 pts", Driver.Text("Points/Text"));
            // Only the best score's text shows; every bar grows by its share of the background (plus 5 of 15).
            Assert.Equal("9", Driver.Text("WeekBar/MiddleScoreText"));
            Assert.False(Shown("WeekBar/FrontScoreText"));
            // (9 + 5) / 15 of 400 is about 373.3; the back bar's 9 / 15 of 400 is 240.
            Assert.Equal(400f * 14 / 15, D.Get("WeekBar/MiddleScoreBar").GetComponent<RectTransform>().rect.height, 1);
            Assert.Equal(400f * 9 / 15, D.Get("WeekBar/BackScoreBar").GetComponent<RectTransform>().rect.height, 1);
            Assert.Equal(120f, D.Get("WeekBar/TargetGraphic").GetComponent<RectTransform>().rect.height, 1);
            Assert.Equal(0f, D.Get("WeekBar/TargetGraphic").transform.localPosition.z);
            Assert.True(Shown("WeekBar/Star"));
            Assert.False(Shown("WeekBar/CalcScoreBar"));
            // The bars animate on after their sizes are reached; AnimDone turns true only later.
            D.Frames(60);
            Assert.True(D.Get("WeekBar").GetComponent<ComplexBar>().AnimDone);
            NoErrors();
        }

        [Fact]
        public void PartsShowByConditionToggleAndAnswerTheMouse()
        {
            Load("VisibilityState");
            // With the default user and build, the debug, dev and staging markers are all hidden.
            Assert.False(Shown("DebugTools"));
            Assert.False(Shown("DevText"));
            Assert.False(Shown("StagText"));
            Assert.True(Shown("MentorToolsButton"));
            Assert.True(Shown("Sparkle"));
            Assert.False(Shown("RainCloud"));

            D.Press("HelpButton");
            Assert.True(Shown("HelpPanel"));
            // A second press hides the panel again, so the button toggles.
            D.Press("HelpButton");
            Assert.False(Shown("HelpPanel"));

            D.MouseTo(D.ScreenPoint(D.Get("MenuButton")));
            // The cursor texture follows the element under the mouse, and leaving the button
            // removes its highlight.
            Assert.Equal("zingcursor_hand", Cursor.CurrentTexture.name);
            Assert.True(Get<BobUIElement>("MenuButton/Arrow").enabled);
            Assert.True(Get<ButtonHighlightCheck>("MenuButton").GetHighlightState());
            D.MouseTo(D.ScreenPoint(D.Get("NameInput")));
            Assert.Equal("zingcursor_input", Cursor.CurrentTexture.name);
            Assert.False(Get<BobUIElement>("MenuButton/Arrow").enabled);
            Assert.False(Get<ButtonHighlightCheck>("MenuButton").GetHighlightState());
            NoErrors();
        }

        [Fact]
        public void ConditionsFollowTheUserTheAppAndTheServer()
        {
            // These statics are read when the scene loads, so they are set before Load.
            MCP.isDebug = true;
            MCP.userInfo = new MCP.UserInfo { isMentor = false, memberProfile = new MCP.MemberProfile { tutorialStep = "2" } };
            MCP.appType = "6";
            string site = MCP.siteURL;
            MCP.siteURL = "https://stag.app.example/";
            try
            {
                Load("VisibilityState");
                Assert.True(Shown("DebugTools"));
                Assert.True(Shown("StagText"));
                Assert.False(Shown("DevText"));
                Assert.False(Shown("MentorToolsButton"));
                Assert.False(Shown("TutorialHint"));
                Assert.False(Shown("GrownUpTip"));
                Assert.True(Shown("SessionsButton"));
                NoErrors();
            }
            finally { MCP.appType = "1"; MCP.siteURL = site; }
        }

        [Fact]
        public void SideMenuSlidesTheScreenOnlyWhenItPushesIt()
        {
            Load("Games_Screen");
            var canvas = Object.FindObjectOfType<SideGizmo>().localCanvas.GetComponent<Animator>();
            D.Press("MenuButton");
            Assert.True(canvas.GetBool("SlideOn"));
            // Clearing the trigger means any later SlideOn can only come from the presses below.
            canvas.ResetTrigger("SlideOn");
            Object.FindObjectOfType<SideGizmo>().gizmoPushesScreen = false;
            D.Press("MenuButton");
            // Opening and then closing the menu must fire neither slide once the menu no longer
            // pushes the screen.
            D.Press("MenuButton");
            Assert.False(canvas.GetBool("SlideOn") || canvas.GetBool("SlideOff"));
            NoErrors();
        }

        [Fact]
        public void MotionPartsMoveFadeSlideAndSpeak()
        {
            Load("MotionLooks");
            var flame = Get<Renderer>("Flame").sharedMaterial.mainTextureOffset;
            var cloud = D.Get("Cloud").transform.localPosition.x;
            D.Frames(20);
            Assert.NotEqual(flame, Get<Renderer>("Flame").sharedMaterial.mainTextureOffset);
            // The cloud moves 60 in 20 frames, which is 3 a frame.
            Assert.Equal(cloud + 60, D.Get("Cloud").transform.localPosition.x, 1);
            Assert.Equal(new Vector2(0.75f, 0.5f), Get<Renderer>("ThirdDigit").sharedMaterial.mainTextureOffset);
            Assert.True(Get<Renderer>("Arrows").sharedMaterial.mainTextureOffset.y > 0);
            Assert.Equal(0.5f, Get<TextMeshProUGUI>("NextButton/Label").color.a, 2);

            D.Press("InfoButton");
            // The panel starts far below the screen and slides to the centre within 40 frames.
            Assert.True(D.Get("InfoPanel").transform.localPosition.y < -1000);
            D.Frames(40);
            Assert.Equal(Vector3.zero, D.Get("InfoPanel").transform.localPosition);

            D.Press("SpeakButton");
            D.Frames(3);
            Assert.True(Shown("Waveform"));
            Assert.StartsWith("waveform_", Get<Image>("Waveform").sprite.name);

            D.MouseTo(new Vector2(1500, 800));
            // The marker follows the pointer exactly in screen space.
            Assert.Equal(new Vector2(1500, 800), (Vector2)Camera.main.WorldToScreenPoint(D.Get("Marker").transform.position));
            D.Frames(120);
            Assert.False(Shown("SavedNotice"));
            // The one-shot effects remove themselves within 120 frames.
            Assert.Null(D.Find("ClickRing"));
            Assert.Null(D.Find("Sparks"));
            Assert.Null(D.Find("EdgeBurst"));
            Assert.InRange(D.Get("Balloon").transform.position.y, -3.01f, 5f);
            Assert.Equal(6, Get<PolygonCollider2D>("Hex").points.Length);
            Assert.Equal(new Vector2(-0.5f, 11), Get<EdgeCollider2D>("LeftBoundary").points[0]);
            NoErrors();
        }

        [Fact]
        public void NewsPopupsDragByTheirHeaderAndDismiss()
        {
            Load("PopupsLinks");
            D.Press("PostNewsButton");
            D.Frames(1);
            var popup = PopupManager.instance.popups.Single();
            Assert.Contains(Engine.GUITexts, t => t.Value == "News");
            Assert.Contains(Engine.GUITexts, t => t.Value == "New games this week!");
            // Grab the header 30 below its top and move 100 right and 200 down: the grab point stays under the pointer.
            var grab = new Vector2(popup.area.x + 50, Screen.height - (popup.area.y + 30));
            var start = popup.area.position;
            D.Drag(new[] { grab, grab + new Vector2(50, -100), grab + new Vector2(100, -200) });
            // Moving the pointer 200 down on screen adds 200 to the area's top-down y.
            Assert.True(Vector2.Distance(start + new Vector2(100, 200), popup.area.position) < 0.01f);
            // The header area moves together with the popup.
            Assert.Equal(popup.area.position, popup.headerArea.position);

            // The dismiss button sits at the centre, 85% of the way down the popup.
            var dismiss = popup.area.position + new Vector2(popup.area.width / 2, popup.area.height * 0.85f);
            D.Click(new Vector2(dismiss.x, Screen.height - dismiss.y));
            D.Frames(2);
            Assert.False(PopupManager.instance.PopupsVisible);
            Assert.Empty(Engine.GUITexts);
            NoErrors();
        }

        [Fact]
        public void LinksAskForTheirAddresses()
        {
            Load("PopupsLinks");
            // Describes the default build as it runs in the player.
            Assert.Equal("Build: ZP3050W, platform: MacOS, mobile: False, editor: False, Amazon: INACTIVE", Driver.Text("BuildInfo"));
            D.Press("TabletAppButton");
            D.Press("GamesAppButton");
            // Each button opens its own app link, in the order pressed.
            Assert.Equal(new[] { MCP.GetAppLinkByID("updateAppURL1"), MCP.GetAppLinkByID("updateGamesAppURL1") }, Application.OpenedUrls);

            MCP.userInfo = new MCP.UserInfo { firstName = "Sam", next_product_guid = "1", memberProfile = new MCP.MemberProfile { tutorialStep = "0" } };
            MCP.commitmentDone = 40;
            D.Press("ShareButton");
            // URL-encoded, this reads "Sam has done 40% of": %20 is a space and %25 is a percent
            // sign.
            Assert.Contains("quote=Sam%20has%20done%2040%25%20of", Application.OpenedUrls.Last());
            D.Press("UpgradeButton");
            D.Press("PurchasePopup(Clone)/Background/BuyButton");
            Assert.Equal(MCP.GetAppLinkByID("paymentGatewayExtensionURL1"), Application.OpenedUrls.Last());
            // A product of "4" sends the buy button to the maintenance link instead of the
            // extension link.
            MCP.userInfo.next_product_guid = "4";
            D.Press("PurchasePopup(Clone)/Background/BuyButton");
            Assert.Equal(MCP.GetAppLinkByID("paymentGatewayMaintenanceURL1"), Application.OpenedUrls.Last());
            // A tutorial step of "-1" sends the buy button to the main payment link.
            MCP.userInfo.memberProfile.tutorialStep = "-1";
            D.Press("PurchasePopup(Clone)/Background/BuyButton");
            Assert.Equal(MCP.GetAppLinkByID("paymentGatewayMainURL1"), Application.OpenedUrls.Last());
            D.Press("PurchasePopup(Clone)/Background/CloseButton");
            Assert.Null(D.Find("PurchasePopup(Clone)"));
            // Resets the progress so later tests start from zero.
            MCP.commitmentDone = 0;
            NoErrors();
        }
    }
}
