using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SideGizmo : MonoBehaviour
{
    public GameObject localCanvas;
    public Button supportButton;
    public TextMeshProUGUI versionTextObj;
    public Sprite soundOnSprite;
    public Sprite soundOffSprite;
    public bool gizmoPushesScreen = true;

    bool gizmoOpen = false;

    public string versionNumber = string.Empty;

    GameObject settingsScreenPrefab;

    void Start()
    {
        // Reading asset straight after LoadAsync can give null if loading has not finished, in
        // which case a later Instantiate has nothing to create.
        settingsScreenPrefab = Resources.LoadAsync("Prefabs/SettingsCanvas").asset as GameObject;
        if(!string.IsNullOrEmpty(versionNumber)) {
            versionTextObj.text = MCP.Text("hamburger_version")+" "+versionNumber;
        }
        else {
            versionTextObj.text = MCP.Text("hamburger_version")+" 1.40.003"; //Fallback if no version number was set
        }
    }

    /// <summary>
    /// On desktop, any left click while the menu is open closes it unless it lands on a highlighted
    /// control tagged "SideGizmo".
    /// </summary>
    void Update() {
        if(BuildID.IsDesktopBuild()) {
            if(gizmoOpen) {
                if(Input.GetMouseButtonDown(0)) {
                    bool invalidClick = true;
                    foreach(ButtonHighlightCheck buttons in GameObject.FindObjectsOfType<ButtonHighlightCheck>()) {
                        if(buttons.GetEventName() == "SideGizmo" && buttons.GetHighlightState()) {
                            invalidClick = false;
                        }
                    }
                    if(invalidClick) {
                        MoveSideGizmo();
                    }
                }
            }
        }
    }

    public void MoveSideGizmo() {
        // The state flips before the canvas check, so it changes even when no animator is found.
        gizmoOpen = !gizmoOpen;
        if(localCanvas == null) {
            localCanvas = GameObject.Find("Canvas");
        }
        // The speed of 1.5 applies to every slide, opening or closing.
        if(localCanvas != null && gizmoPushesScreen) {
            localCanvas.GetComponent<Animator>().speed = 1.5f;
            if(gizmoOpen) {
                localCanvas.GetComponent<Animator>().SetTrigger("SlideOn");
            }
            else {
                localCanvas.GetComponent<Animator>().SetTrigger("SlideOff");
            }
        }
    }

    public void OnSoundButtonPress() {
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
        MoveSideGizmo();
        Object.Instantiate(settingsScreenPrefab);
    }

    public void OnContactButtonPress() {
        SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
        MoveSideGizmo();
        SceneManager.LoadSceneAsync(SupportPopup.supportPopupScene, LoadSceneMode.Additive);
    }

    public void OnLogoutButtonPress() {
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
        MoveSideGizmo();
        GameObject newLogoutPopup = Object.Instantiate(Resources.Load<GameObject>("Prefabs/GUI Elements/LogoutPopup"));
        RectTransform popupTransform = newLogoutPopup.GetComponent<RectTransform>();

        // Resets scale, rotation and offsets so the popup fills its parent rect no matter where
        // the prefab was authored.
        popupTransform.localScale = new Vector3(1, 1, 1);
        popupTransform.localPosition = new Vector3(-1, -1, -1);
        popupTransform.localRotation = Quaternion.identity;
            
        popupTransform.offsetMin = new Vector2(0,0);
        popupTransform.offsetMax = new Vector2(0,0);
    }

    public void ExitApp() {
        SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
        Debug.Log("Quitting app");
        Application.Quit();
    }

    public bool GetGizmoState() {
        return gizmoOpen;
    }
}
