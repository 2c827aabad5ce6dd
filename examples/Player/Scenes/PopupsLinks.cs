// The popups and links scene: the news popups of PopupManager (immediate-mode GUI: drag one by its header,
// dismiss it with its button), the purchase popup (prefab "Prefabs/GUI Elements/PurchasePopup"), the
// share-commitment button and the companion-app buttons of OpenAppUtility. The addresses they ask for
// are recorded. The links that need a signed-in user do nothing until Login_Screen has signed one in.
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using static Player.Kit;

namespace Player.Scenes
{
    /// <summary>Stands for the app's news notices: posts one to PopupManager as a notice arrives.</summary>
    public class NewsPoster : MonoBehaviour
    {
        public TMP_InputField titleInput, messageInput;

        public void PostNews() => PopupManager.instance.AddPopup(messageInput.text, titleInput.text);
    }

    /// <summary>Stands for the screens that offer a popup: instantiates the popup prefab.</summary>
    public class PopupOpener : MonoBehaviour
    {
        public void Open(string prefab) => Instantiate(Resources.Load<GameObject>(prefab));
    }

    /// <summary>Shows what the build queries answer (BuildID, the platform checks, AmazonStatus).</summary>
    public class BuildInfoText : MonoBehaviour
    {
        void Start() => GetComponent<TextMeshProUGUI>().text = "Build: " + BuildID.Get() + ", platform: " + BuildID.GetDevicePlatformString()
            + ", mobile: " + BuildID.IsMobileBuild() + ", editor: " + BuildID.IsUnityEditor() + ", Amazon: " + AmazonStatus.Get();
    }

    public static class PopupsLinks
    {
        [Assets]
        static void Art()
        {
            Engine.RegisterArt(typeof(Texture), "news_info", "GUI/textbox_overlay");
            Engine.RegisterArt(typeof(GUISkin), "GUI/NewZingSkin");
        }

        [Scene("PopupsLinks")]
        static void Build()
        {
            MainCamera();
            EventSystem();
            var c = Canvas("Canvas").transform;
            Go("PopupManager").Add<PopupManager>();

            Tmp("BuildInfo", c, "", 0, 480, 1600).gameObject.Add<BuildInfoText>();

            var poster = c.gameObject.AddComponent<NewsPoster>();
            poster.titleInput = Input("NewsTitleInput", c, "Title", -250, 300);
            poster.titleInput.text = "News";
            poster.messageInput = Input("NewsMessageInput", c, "Message", 250, 300);
            poster.messageInput.text = "New games this week!";
            Button("PostNewsButton", c, "Post news", 0, 220, 240, 60, poster, "PostNews");

            var opener = c.gameObject.AddComponent<PopupOpener>();
            Button("UpgradeButton", c, "Upgrade", -300, 80, 240, 60, opener, "Open", "Prefabs/GUI Elements/PurchasePopup");
            var share = Button("ShareButton", c, "Share my week", 0, 80, 240, 60);
            On(share.onClick, share.gameObject.Add<ShareCommitment>(), "ShareWeeklyCommitment");
            var tablet = Button("TabletAppButton", c, "Open the app", 300, 80, 240, 60);
            On(tablet.onClick, tablet.gameObject.Add<OpenAppUtility>(), "OpenZPTabletApp");
            var games = Button("GamesAppButton", c, "Open the games", 300, 0, 240, 60);
            On(games.onClick, games.gameObject.Add<OpenAppUtility>(), "OpenGamesApp");
        }

        [Prefab("Prefabs/GUI Elements/PurchasePopup")]
        static GameObject PurchasePopup()
        {
            var canvas = Canvas("PurchasePopup", null, RenderMode.ScreenSpaceCamera, 10);
            canvas.Add<MainCameraSetter>();
            var popup = canvas.Add<PurchasePopupScript>();
            var bg = Image("Background", canvas.transform, 0, 0, 800, 500).transform;
            Tmp("Title", bg, "Upgrade your plan", 0, 180, 700);
            Tmp("Message", bg, "Keep playing every game with a full plan.", 0, 60, 700);
            Button("BuyButton", bg, "Buy", -150, -160, 240, 70, popup, "openPurchasePage");
            Button("CloseButton", bg, "Close", 150, -160, 240, 70, popup, "closePurchasePop");
            return canvas;
        }
    }
}
