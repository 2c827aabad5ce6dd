using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static MCP;
using UnityEngine.SceneManagement;
/// <summary>
/// Settings popup. Shows the quality slider on mobile and the window-size slider on desktop, and
/// persists toggles and volumes to PlayerPrefs.
/// </summary>
public class Settings_Screen : MonoBehaviour
{
    public GameObject mainPanel;
    public SimpleSwitch soundEnabledObj;
    public SimpleSwitch musicEnabledObj;
    public Slider volumeSlider;
    public Slider musicSlider;
    public Slider screenSizeSlider;
    public Slider qualitySlider;


	
	bool isInInit = true;
	bool soundEnabled = true;
	bool musicEnabled = true;
    const int maxRetryNumber = 5;

    bool doEventHandlers = true;

    public enum ToggleState {FULLSCREEN, LARGE, MEDIUM, SMALL}
    ToggleState desktopScreenSizeToggleState = ToggleState.LARGE;


    void Start() {
		SetupSettingsPopup();
	}

	public void SetupSettingsPopup()
	{
		soundEnabledObj.SetOnToggleAction(ToggleSoundEnabled);
		musicEnabledObj.SetOnToggleAction(OnMusicToggle);

        if(BuildID.IsMobileBuild()) {
            qualitySlider.transform.parent.gameObject.SetActive(true);
            screenSizeSlider.transform.parent.gameObject.SetActive(false);
        }
        else if(BuildID.IsDesktopBuild()) {
            qualitySlider.transform.parent.gameObject.SetActive(false);
            screenSizeSlider.transform.parent.gameObject.SetActive(true);
        }
		
		Debug.Log ("Settings screen start");
		if (!SolriVioUtility.isInit)
		{
	       StartCoroutine ( SolriVioUtility.Init());
		}

		// Writing slider values and switches below fires their change events. Handlers check this
		// flag, so setup does not save or reapply the values it is only displaying.
		doEventHandlers = false; //Temporarily disable event handling

        if(BuildID.IsMobileBuild()) {
            int resolutionLevel = PlayerPrefs.GetInt(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.RESOLUTION_LEVEL));
            // The slider runs opposite to the stored level, so the saved value is maxValue minus
            // the level. With maxValue 3, a stored level of 0 puts the handle at 3.
            qualitySlider.value = qualitySlider.maxValue - resolutionLevel;

            MCP.SetResolutionLevel(resolutionLevel, true);
        }
        else if(BuildID.IsDesktopBuild()) {
            int screenSizeSetting = PlayerPrefs.GetInt(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.DESKTOP_WINDOW_SIZE));
            screenSizeSlider.value = screenSizeSlider.maxValue - screenSizeSetting;

            // The stored window size is cast straight to ToggleState, so its integer order must
            // stay FULLSCREEN, LARGE, MEDIUM, SMALL, matching 0 to 3.
            desktopScreenSizeToggleState = (ToggleState)screenSizeSetting;

            MCP.ChangeDesktopWindow(desktopScreenSizeToggleState);
        }
		
		volumeSlider.normalizedValue = SoundManager.Instance.GetSoundVolume();
		Debug.Log("Settings got volume level "+volumeSlider.normalizedValue+" from soundmanger ");
		musicSlider.normalizedValue = SoundManager.Instance.GetMusicVolume();
		volumeSlider.interactable = SoundManager.Instance.GetSoundEnabled();
		musicSlider.interactable = SoundManager.Instance.GetMusicEnabled();
		soundEnabled = SoundManager.Instance.GetSoundEnabled();
		musicEnabled = SoundManager.Instance.GetMusicEnabled();
		soundEnabledObj.SetSwitch (soundEnabled);
		musicEnabledObj.SetSwitch (musicEnabled);
        MCP.userInfo.memberProfile.themeIndex = MCP.appTypeVanity;

		doEventHandlers = true;
		
        isInInit = false;

	}
	
	
	/// <summary>
	/// The argument is ignored; the level is read from the slider and inverted the same way setup
	/// stores it.
	/// </summary>
	public void SetResolutionQuality(int i) {
		if(doEventHandlers) {
			MCP.SetResolutionLevel((int)qualitySlider.maxValue - (int)qualitySlider.value, true);
		}
	}

    public void OnScreenSizeSelected(int i) {
        if(doEventHandlers) {
            SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
            // Slider value 3 maps to fullscreen down to 0 for small, which is the inverse of the
            // enum order. Any value outside 0 to 3 falls back to medium.
            switch((int)screenSizeSlider.value) {
                case 3 : {
                    ToggleFull();
                    break;
                }
                case 2 : {
                    ToggleLarge();
                    break;
                }
                case 1 : {
                    ToggleMedium();
                    break;
                }
                case 0 : {
                    ToggleSmall();
                    break;
                }
                default : {
                    ToggleMedium();
                    break;
                }
            }
            MCP.ChangeDesktopWindow(desktopScreenSizeToggleState);
            // Setup runs again after the window change, so the sliders and switches are re-read
            // from saved values with events suppressed.
            SetupSettingsPopup();
        }
    }

    public void ToggleFull() {
        if(desktopScreenSizeToggleState != ToggleState.FULLSCREEN) {desktopScreenSizeToggleState = ToggleState.FULLSCREEN;}
    }
    public void ToggleLarge() {
        if(desktopScreenSizeToggleState != ToggleState.LARGE) {desktopScreenSizeToggleState = ToggleState.LARGE;}
    }
    public void ToggleMedium() {
        if(desktopScreenSizeToggleState != ToggleState.MEDIUM) {desktopScreenSizeToggleState = ToggleState.MEDIUM;}
    }
    public void ToggleSmall() {
        if(desktopScreenSizeToggleState != ToggleState.SMALL) {desktopScreenSizeToggleState = ToggleState.SMALL;}
    }

	public void ToggleSoundEnabled() {
        if(doEventHandlers) {
            SoundManager.Instance.SetSoundEnabled(soundEnabledObj.IsOn());
            volumeSlider.interactable = soundEnabledObj.IsOn();  
            PlayerPrefs.SetInt(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.SOUND_ENABLED), (soundEnabledObj.IsOn()?1:0));
            PlayerPrefs.Save();
            SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
        }
	}


	public  void OnMusicToggle ()
	{
        if(doEventHandlers) {
            SoundManager.Instance.SetMusicEnabled(musicEnabledObj.IsOn());
            musicSlider.interactable = musicEnabledObj.IsOn();  
            PlayerPrefs.SetInt(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.MUSIC_ENABLED), (musicEnabledObj.IsOn()?1:0));
            PlayerPrefs.Save();
            SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
        }
	}

	public void Cancel() {
		SoundManager.Instance.PlaySFX(SoundManager.buttonClick, 1f, 1f, 0f, false, false);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Volume is saved only while the matching switch is on, so moving a slider while muted changes
	/// nothing that persists.
	/// </summary>
	public void SliderChangeClick(string type)
	{
        // Both flags are checked because slider events can fire before the first setup has
        // finished.
        if(!isInInit && doEventHandlers) {
            if (type == "Music")
            {
                if (musicEnabledObj.IsOn())
                {
                    PlayerPrefs.SetFloat(MCP.PlayerPrefsManager.GetPlayerPrefsIdentifier(MCP.PlayerPrefsManager.PlayerPrefsIdenifier.MUSIC_VOLUME), musicSlider.normalizedValue);
                    SoundManager.Instance.SetMusicVolume(musicSlider.normalizedValue);
                }
            }
            if (type == "Sound")
            {
                if (soundEnabledObj.IsOn())
                {
                    PlayerPrefs.SetFloat(PlayerPrefsManager.GetPlayerPrefsIdentifier(PlayerPrefsManager.PlayerPrefsIdenifier.SOUND_VOLUME), volumeSlider.normalizedValue);
                    SoundManager.Instance.SetSFXVolume(volumeSlider.normalizedValue);
                }
            }
        }
	}
	
	
}
