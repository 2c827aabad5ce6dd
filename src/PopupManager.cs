using UnityEngine;
using System.Collections.Generic;

public class PopupManager : MonoBehaviour
{
    public static PopupManager instance;
    [SerializeField]
    public List<Popup> popups;

    [System.Serializable]
    public class Popup
    {
        public string message;
        public string title;
        public Texture icon;
        public bool remove;
        public Rect area;
        public Rect headerArea;
        public float startTime;
    }
    /// <summary>
    /// Each popup is half the screen in both dimensions and placed at a random spot that keeps it
    /// fully on screen, e.g. 1920x1080 gives a 960x540 box with x in [0, 960].
    /// </summary>
    public void AddPopup(string msg, string title)
    {
        Popup p = new Popup();
        p.message = msg;
        p.title = title;
        p.remove = false;
        p.area.width = Screen.width * 0.5f;
        p.area.height = Screen.height * 0.5f;
        p.area.x = UnityEngine.Random.Range(0f, Screen.width - p.area.width);
        p.area.y = UnityEngine.Random.Range(0f, Screen.height - p.area.height);
        // The header strip is the top 15% of the box and is the only part that starts a drag, so
        // it must keep moving with the area.
        p.headerArea = new Rect(p.area.x, p.area.y, p.area.width, p.area.height * 0.15f);
        // Start time drives the fade-in, so popups added in the same frame fade together.
        p.startTime = Time.time;
        popups.Add(p);
    }
    /// <summary>
    /// Any popup in the list counts as visible, including one already flagged for removal this
    /// frame.
    /// </summary>
    public bool PopupsVisible
    {
        get
        {
            if(popups != null && popups.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
    float fadeduration = 0.5f;


    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        popups = new List<Popup>();
        // The asset is read straight after starting the async load, so it may still be null on the
        // first frames.
        icon = (Texture)Resources.LoadAsync("news_info").asset;
        fadeBackground = (Texture)Resources.LoadAsync("GUI/textbox_overlay").asset;
        skin = (GUISkin)Resources.LoadAsync("GUI/NewZingSkin").asset;
    }

    int movingIndex = -1;
    Vector2 clickOffset = Vector2.zero;
    // Update is called once per frame
    void Update()
    {
        int remove = -1;
        if(popups != null && popups.Count > 0)
        {
            // Moving
            if (Input.GetMouseButtonUp(0))
            {
                movingIndex = -1;
                clickOffset = Vector2.zero;
            }
            if (Input.GetMouseButtonDown(0))
            {
                Vector2 mousePos = Input.mousePosition;
                // Input.mousePosition has its origin at the bottom left while GUI rects start at
                // the top left, so y is flipped before the hit test.
                mousePos.y = Screen.height - mousePos.y;
                // The first header hit in list order wins, so where popups overlap the older one
                // is dragged.
                for(int i = 0; i < popups.Count; ++i)
                {
                    if(popups[i].headerArea.Contains(mousePos))
                    {
                        movingIndex = i;
                        // The offset keeps the grab point fixed under the cursor instead of
                        // snapping the corner to it.
                        clickOffset = new Vector2(popups[i].area.x, popups[i].area.y) - mousePos;
                        break;
                    }
                }
            }
            // Only one flagged popup is removed per frame; others wait for later frames.
            for(int i = 0; i < popups.Count; ++i)
            {
                if(popups[i].remove)
                {
                    remove = i;
                    break;
                }
            }
            if (movingIndex >= 0 && movingIndex < popups.Count)
            {
                // clickOffset is in GUI space, so it is added after the y flip.
                Vector2 mousePos = Input.mousePosition;
                mousePos.y = Screen.height - mousePos.y;
                mousePos += clickOffset;
                popups[movingIndex].area.x = mousePos.x;
                popups[movingIndex].area.y = mousePos.y;
                popups[movingIndex].headerArea.x = mousePos.x;
                popups[movingIndex].headerArea.y = mousePos.y;
            }
            if(remove >= 0)
            {
                popups.RemoveAt(remove);
                // Removal shifts the later indices, so any drag in progress is cancelled rather
                // than left on the wrong popup.
                movingIndex = -1;
            }
        }
    }

    Texture icon;
    Texture fadeBackground;
    GUISkin skin;
    void OnGUI()
    {
        GUI.skin = skin;
        if (popups.Count > 0)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeBackground);
            for(int i = 0; i < popups.Count; ++i)
            {
                DrawPopup(popups[i]);
            }
        }
    }
    void DrawPopup(Popup p)
    {
        // Alpha climbs from 0 and reaches 1 after fadeduration (0.5s); values above 1 are left as
        // they are.
        float percent = (Time.time - p.startTime) / fadeduration;
        GUI.color = new Color(1f, 1f, 1f, percent);
        GUI.Box(p.area, string.Empty, "BackPanel");
        GUI.Box(p.headerArea, p.title, "PopupHeader");
        GUI.DrawTexture(new Rect(p.area.x, p.area.y, p.area.height * 0.15f, p.area.height * 0.15f), icon, ScaleMode.StretchToFill, true, 10f);
        GUI.Label(new Rect(p.area.x, p.area.y + (p.headerArea.height * 1.25f), p.area.width, p.area.height * 0.8f - (p.headerArea.height * 1.25f)), p.message, "MainLabelCenter");
        if(GUI.Button(new Rect(p.area.x + (p.area.width * 0.25f), p.area.y + (p.area.height * 0.8f), p.area.width * 0.5f, p.area.height * 0.15f), "Dismiss", "MainButton"))
        {
            // Removal is deferred to Update so the list is not changed while OnGUI is drawing it.
            p.remove = true;
        }
        // GUI.color is global state and is reset so the next popup and other GUI code do not
        // inherit this alpha.
        GUI.color = Color.white;
    }
}
