using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Onboarding screen: the EULA page first, then the disclaimer page; each needs its tick box before
/// Continue, and acceptance is sent to the server when a user is logged in.
/// </summary>
public class EULA_Screen : MonoBehaviour
{
    public GameObject localCanvas;
    public TextMeshProUGUI titleObject;
    public Toggle agreeCheckboxEula;
    public Toggle agreeCheckboxDisclaimer;
    public Button continueButtonEula;
    public Button continueButtonDisclaimer;
    public GameObject eulaScrollview;
    public GameObject disclaimerScrollview;
    public GameObject eulaScrollContent;
    public GameObject disclaimerScrollContent;

    /// <summary>
    /// While this is false, changing a tick box in code plays no click sound.
    /// </summary>
    bool processCheckboxChangeEvent = true;

    float topMargin = 20f;
    float bottomMargin = 20f;
    /// <summary>
    /// Failed posts are retried until the retry number passes this value, and only then does the
    /// error popup appear.
    /// </summary>
    int maxRetryNumber = 5;

    TextAsset eulaText;
    TextAsset disclaimerText;
    bool eulaAgreed = false;
    bool isTransmitting = false;
    string eulaPath;
    string disclaimerPath;
    Rect screenSize;


    GUIStyle GetTextStyle()
    {
        return new GUIStyle()
        {
            alignment = TextAnchor.UpperLeft,
            font = SolriVioUtility.defaultFont,
            fontSize = 16,
            normal = { textColor = SolriVioUtility.color_greyDark }
        };
    }

    void Start()
    {
        disclaimerPath = "Text/Disclaimer_v1.2";
        eulaPath = "Text/EULA_v1.2";

        StartCoroutine(SolriVioUtility.Init());

        // Layout is worked out against a fixed 1024x576 reference size, so bottomMargin is 576 *
        // 0.08 = 46.08.
        screenSize = new Rect(0f, 0f, 1024f, 576f);

        bottomMargin = screenSize.height * 0.08f;

        // The asset is read straight after the async load starts; if it has not finished it can be
        // null and that page's text is skipped.
        eulaText = (TextAsset)Resources.LoadAsync(eulaPath).asset;
        disclaimerText = (TextAsset)Resources.LoadAsync(disclaimerPath).asset;
    
        if (MCP.userInfo != null)
        {
            if (MCP.userInfo.eulaAgreedGame)
            {
                eulaAgreed = true;
                titleObject.text = MCP.Text("onboarding_disclaimer_maintitle");

                eulaScrollview.SetActive(false);
                // The EULA was already accepted, so the disclaimer panel is shifted 1100 units
                // left with no animation, the same shift EULAagreedSuccess animates.
                disclaimerScrollview.transform.parent.localPosition = new Vector3(disclaimerScrollview.transform.parent.localPosition.x - 1100, disclaimerScrollview.transform.parent.localPosition.y, disclaimerScrollview.transform.parent.localPosition.z);
            }
            else
            {
                titleObject.text = MCP.Text("onboarding_eula_maintitle");
                eulaScrollview.SetActive(true);
            }
        }
        else
        {
            titleObject.text = MCP.Text("onboarding_eula_maintitle");
        }

        StartCoroutine(SetPositionAfterInit());
    }

    IEnumerator SetPositionAfterInit()
    {
        // A short wait before measuring so the start-up work has time to run first.
        yield return new WaitForSeconds(0.1f);

        float height = 0f;

        GUIStyle textStyle = GetTextStyle();

        if (eulaText != null)
        {
            TextMeshProUGUI particularText = eulaScrollContent.transform.Find("Text").GetComponent<TextMeshProUGUI>();

            particularText.text = eulaText.text;
            particularText.font = SolriVioUtility.defaultFontTMP;
            particularText.fontSize = textStyle.fontSize;
            particularText.color = textStyle.normal.textColor;

            // The preferred text height plus the bottom margin sets both the text and the scroll
            // content size, so the whole text can be scrolled.
            height = particularText.GetPreferredValues().y;

            height += bottomMargin;

            RectTransform content = eulaScrollContent.GetComponent<RectTransform>();

            Vector3 localPosition = content.localPosition;
            // Scrolls back to the top before resizing.
            localPosition.y = 0;
            content.localPosition = localPosition;

            eulaScrollContent.transform.Find("Text").GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, topMargin, height);
            content.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, topMargin, height);
        }


        height = 0f;

        if (disclaimerText != null)
        {
            TextMeshProUGUI particularText = disclaimerScrollContent.transform.Find("Text").GetComponent<TextMeshProUGUI>();

            particularText.text = disclaimerText.text;
            particularText.font = SolriVioUtility.defaultFontTMP;
            particularText.fontSize = textStyle.fontSize;
            particularText.color = textStyle.normal.textColor;

            height = particularText.GetPreferredValues().y;

            height += bottomMargin;

            RectTransform content = disclaimerScrollContent.GetComponent<RectTransform>();

            Vector3 localPosition = content.localPosition;
            localPosition.y = 0;
            content.localPosition = localPosition;

            disclaimerScrollContent.transform.Find("Text").GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, topMargin, height);
            content.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, topMargin, height);
        }

        // The viewports are stretched to fill their parents once the content size is set.
        eulaScrollContent.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 1f);
        eulaScrollContent.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0f);

        disclaimerScrollContent.transform.parent.GetComponent<RectTransform>().anchorMax = new Vector2(1f, 1f);
        disclaimerScrollContent.transform.parent.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0f);
    }

    /// <summary>
    /// The Continue buttons are rechecked every frame, and both stay locked while a post is in
    /// flight so it cannot be sent twice.
    /// </summary>
    void Update()
    {
        if (isTransmitting)
        {
            continueButtonEula.interactable = false;
            continueButtonDisclaimer.interactable = false;
        }
        else
        {
            if (eulaAgreed)
            {
                continueButtonDisclaimer.interactable = agreeCheckboxDisclaimer.isOn;
            }
            else
            {
                continueButtonEula.interactable = agreeCheckboxEula.isOn;
            }
        }
    }

    public void ContinueClicked()
    {
        SoundManager.Instance.PlaySFX(SoundManager.buttonClick);

        if (eulaAgreed)
        {
            if (MCP.userInfo != null)
            {
                isTransmitting = true;
                StartCoroutine(MCP.DisclaimerAgreed(DisclaimerPostSuccess, DisclaimerPostFailed));
            }
            else
            {
                // With no logged-in user nothing is sent and the flow goes straight on.
                DisclaimerPostSuccess();
            }
        }
        else
        {
            if (MCP.userInfo != null)
            {
                isTransmitting = true;
                StartCoroutine(MCP.EULAagreed(EULAagreedSuccess, EULAagreedFailed));
            }
            else
            {
                EULAagreedSuccess();
            }
        }
    }

    public void QuitDueToError()
    {
        MCP.Log("Quitting App");
        Application.Quit();
    }

    public void CheckboxClicked()
    {
        if (processCheckboxChangeEvent)
        {
            SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
        }
    }

    /// <summary>
    /// Called from the error popup; it starts counting again from zero and goes through the failure
    /// handler, which posts again.
    /// </summary>
    public void RetryPost(System.Action success)
    {
        isTransmitting = true;

        if (eulaAgreed)
        {
            DisclaimerPostFailed(0, success);
        }
        else
        {
            EULAagreedFailed(0, success);
        }
    }

    public void EULAagreedSuccess()
    {
        eulaAgreed = true;
        isTransmitting = false;

        titleObject.text = MCP.Text("onboarding_disclaimer_maintitle");

        // The boxes are cleared without sound, so the disclaimer page starts unticked.
        processCheckboxChangeEvent = false;
        agreeCheckboxEula.isOn = false;
        agreeCheckboxDisclaimer.isOn = false;
        processCheckboxChangeEvent = true;

        // Both panels move 1100 units left over the given duration, bringing the disclaimer page
        // into view.
        StartCoroutine(AnimateHelper.SmoothStepGameObjectPosition(eulaScrollview.transform.parent.gameObject, eulaScrollview.transform.parent.localPosition, new Vector3(eulaScrollview.transform.parent.localPosition.x - 1100, eulaScrollview.transform.parent.localPosition.y, eulaScrollview.transform.parent.localPosition.z), 2));
        StartCoroutine(AnimateHelper.SmoothStepGameObjectPosition(disclaimerScrollview.transform.parent.gameObject, disclaimerScrollview.transform.parent.localPosition, new Vector3(disclaimerScrollview.transform.parent.localPosition.x - 1100, disclaimerScrollview.transform.parent.localPosition.y, disclaimerScrollview.transform.parent.localPosition.z), 2));
    }

    public void EULAagreedFailed(int _retryNumber, System.Action success)
    {
        // Example: with maxRetryNumber 5, the popup appears once the retry number reaches 6.
        if (_retryNumber > maxRetryNumber)
        {
            MCP.CreateErrorPopup(RetryPost, success, localCanvas);
        }
        else
        {
            // The retry number is passed back so each further failure arrives with a higher count.
            StartCoroutine(MCP.EULAagreed(success, EULAagreedFailed, _retryNumber));
        }
    }

    public void DisclaimerPostSuccess()
    {
        SoundManager.Instance.PlaySFX(SoundManager.buttonClick);
 
        // Opens the games menu once the disclaimer is accepted or there is no user.
        StartCoroutine(SolriVioUtility.LoadMenu("Games_Screen",false,false,false,true, ""));
    }

    public void DisclaimerPostFailed(int _retryNumber, System.Action success)
    {
        if (_retryNumber > maxRetryNumber)
        {
            MCP.CreateErrorPopup(RetryPost, success, localCanvas);
        }
        else
        {
            StartCoroutine(MCP.DisclaimerAgreed(success, DisclaimerPostFailed, _retryNumber));
        }
    }
}
