/*
 * Animates a UI image found by the name "Waveform" while the speech audio source is playing. Start
 * loads 30 sprite frames and fetches the source. Update looks the object up again whenever the
 * active scene changes and steps through the frames about sixty times a second. It hides the
 * object while the source is silent, and a frame that fails to load disables the component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DrawWaveform : MonoBehaviour {

	private int width = 96;
	private int height = 96;
	private GameObject waveform;
	private Color backgroundColor = new Color(1,1,1,0);
	private Color[] blank;
	private float currentFrameTimer;
	private float currentFrameInterval = 1f/60f;//1 frame per 60fps
	private Sprite[] waveformSprites;
	private int currentFrame;
	private float updateTimer;
	private float updateTime = 0.05f;


	// Use this for initialization
	void Start (){
		blank = new Color[width*height];
		for(int i = 0;i < blank.Length;i++){
			blank[i] = backgroundColor;
		}
		waveformSprites = new Sprite[30];
		for(int i = 0; i < 30; i++){
			// Frame names are zero-padded to two digits, from waveform_00 up to waveform_29.
			Texture2D texture = (Texture2D)Resources.Load("GUI/Waveform/waveform_"+i.ToString("00"));
			// A texture that fails to load leaves texture null, so texture.width throws and the
			// catch disables the component.
			try{
				waveformSprites[i] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}catch{
				Debug.LogError("Waveform failed to load!");
				this.enabled = false;
				return;
			}
		}

		source = SoundManager.Instance.GetSpeechAudioSource();

		if (source == null)
		{
			Debug.Log("draw waveform audio source is null");
		}

		if (BuildID.IsMobileBuild())
		{
			updateTime = 0.1f;
		}


	}

	void GetWaveform()
	{
		if (waveform == null)
		{
			waveform = GameObject.Find("Waveform");
		}
	}

	bool CheckSceneChange()
	{
		// The first call compares the scene name against an empty string and returns true, which
		// triggers the first lookup of the object.
		prevScene = currentScene;
		currentScene = SceneManager.GetActiveScene().name;

		if (prevScene == currentScene) return false;

		return true;
    }

	private string currentScene = string.Empty;
	private string prevScene = string.Empty;
	AudioSource source;

	// Update is called once per frame
	public void Update(){

        // The lookup runs only on a scene change, and GetWaveform searches only while the stored
        // reference compares equal to null.
        if (CheckSceneChange()) GetWaveform();

        if (source != null && waveform != null)
        {
            updateTimer += Time.deltaTime;
            if (updateTimer > updateTime)
            {
                updateTimer = 0;
            }
        }

        if (waveform != null)
        {
            if (source != null && source.isPlaying)
            {
                if (!waveform.activeSelf)
                {
                    waveform.SetActive(true);
                }

                currentFrameTimer += Time.deltaTime;
                // The timer resets to 0 instead of subtracting the interval, so a frame advances
                // at most once per Update.
                if (currentFrameTimer > currentFrameInterval)
                {
                    currentFrameTimer = 0;
                    currentFrame ++;

                    // Wraps frame 30 back to 0, so the 30 sprites loop.
                    if (currentFrame >= 30) { currentFrame -= 30;  }

                    waveform.GetComponent<Image>().sprite = waveformSprites[currentFrame];
                }
            }
            else
            {
                if (waveform.activeSelf)
                {
                    waveform.SetActive(false);
                }
            }
        }
    }
}
