using UnityEngine;

public class ShareCommitment : MonoBehaviour
{   
    public void ShareWeeklyCommitment()
    {
        string url = MCP.GetAppLinkByID("facebookShareCommitmentURL" + SolriVioUtility.GetAppTypeLinkPostfix());

        // The placeholder value marks a link that has not been configured; nothing is opened in
        // that case.
        if(url != "NOT_SET_YET")
        {
            Application.OpenURL(GetShareCommitmentLinkForUser(url));
        }
        
    }

    private string GetShareCommitmentLinkForUser(string urlBase)
    {
        // "%25" is the URL-encoded percent sign, so 40 done becomes "40%25" in the link.
        return urlBase.Replace("ZING_NAME", MCP.userInfo.firstName).Replace("ZING_PERCENT", MCP.commitmentDone.ToString() + "%25");
    }
}
