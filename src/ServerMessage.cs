using UnityEngine;
using TMPro;

public class ServerMessage : MonoBehaviour
{
    private TextMeshProUGUI messageText;
    private bool init = false;
    private int maxRetryNumber = 5;

    void Start()
    {

    }

    /// <summary>
    /// Looks up the text once and caches it; later calls only fetch the message again.
    /// </summary>
    public void SetServerMessageText()
    {
        if (!init)
        {
            messageText = transform.Find("ServerMessagePanel").Find("Server Message").GetComponent<TextMeshProUGUI>();
            init = true;
        }
        StartCoroutine(MCP.GetServerMessage(GetServerMessageSuccess, GetServerMessageFailed, 0));
    }

    public void GetServerMessageSuccess(string message)
    {
        // An empty message hides the panel instead of showing an empty box.
        if(!string.IsNullOrEmpty(message))
        {
            transform.Find("ServerMessagePanel").gameObject.SetActive(true);
            messageText.text = message;
        }
        else
        {
            transform.Find("ServerMessagePanel").gameObject.SetActive(false);
            messageText.text = "";
        }
    }

    /// <summary>
    /// Given as the failure callback to every attempt, so each retry feeds back into here until
    /// maxRetryNumber is reached.
    /// </summary>
    public void GetServerMessageFailed(int _retryNumber, System.Action<string> success)
    {
        if(_retryNumber < maxRetryNumber)
        {
            // The retry number is handed back unchanged; whether it grows between attempts depends
            // on MCP.GetServerMessage.
            StartCoroutine(MCP.GetServerMessage(success, GetServerMessageFailed, _retryNumber));
        }
        else
        {
            transform.Find("ServerMessagePanel").gameObject.SetActive(false);
            messageText.text = "";
        }
    }
}
