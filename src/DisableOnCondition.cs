using UnityEngine;
using UnityEngine.SceneManagement;

public class DisableOnCondition : MonoBehaviour
{
	public enum Condition
	{
        Admin,
		NonDebug,
		Mobile,
		Tutorial,
		PinkDemo,
		AnimTest,
        Junior,
        Youth,
        Dev,
        Staging,
        TestBase,
        Sessions,
        Insight,
        iOS,
        Non_iOS,
    }

	public bool reverseCondition = false;

	public Condition[] condition;

	// Use this for initialization
	void Start()
	{
        // Every listed condition must pass; one match is enough to disable the object.
        bool canBeActive = true;
		for(int i = 0; i < condition.Length; ++i)
		{
			switch(condition[i])
			{
                case Condition.iOS:
                    if (BuildID.IsIOSBuild())
                    {
                        canBeActive = false;
                    }
                    break;
                case Condition.Non_iOS:
                    if (!BuildID.IsIOSBuild())
                    {
                        canBeActive = false;
                    }
                    break;
                case Condition.Admin:
				{
					// Admin hides only for known non-mentor users; with no user info the object
					// stays active.
					if (MCP.userInfo != null && MCP.userInfo.isMentor == false)
					{
						canBeActive = false;
					}
					break;
				}
				case Condition.NonDebug:
				{
					if (MCP.isDebug == false)
					{
						canBeActive = false;
					}
					break;
				}
				case Condition.Mobile:
				{
					if (BuildID.IsMobileBuild())
					{
						canBeActive = false;
					}
					break;
				}
				case Condition.Tutorial:
				{
					// int.Parse throws if tutorialStep is not a number.
					if (MCP.userInfo != null && MCP.userInfo.memberProfile != null && MCP.userInfo.memberProfile.tutorialStep != null && int.Parse(MCP.userInfo.memberProfile.tutorialStep) > 0)
					{
						canBeActive = false;
					}
					break;
				}
				case Condition.Junior:
				{
					if(SolriVioUtility.GetAppType(MCP.appType) == SolriVioUtility.AppType.ZING_JUNIOR)
					{
						canBeActive = false;
					}
					break;
				}
				case Condition.Youth:
				{
					if (SolriVioUtility.GetAppType(MCP.appType) == SolriVioUtility.AppType.ZING_YOUTH)
					{
						canBeActive = false;
					}
					break;
				}
				case Condition.Dev:
				{
					if(MCP.siteURL.ToLower().Contains("app.devhost.example/"))
					{
						canBeActive = false;
					}
					break;
				}
				case Condition.Staging:
				{
					if (MCP.siteURL.ToLower().Contains("stag.app.example/"))
					{
						canBeActive = false;
					}
					break;
				}
                case Condition.Sessions:
                    {
                        if(SceneManager.GetActiveScene().name == "ZingSessions_Screen")
                        {
                            canBeActive = false;
                        }
                        break;
                    }
                case Condition.Insight:
                    {
                        Scene testScene = SceneManager.GetSceneByName("InsightIntro_Screen");
                        // The scene handle is checked by its name being non-null.
                        if(testScene.name != null)
                        {
                            canBeActive = false;
                        }
                        break;
                    }
            }
		}

		// Reversing turns the list into show only when a condition matches.
		if(reverseCondition)
		{
			canBeActive = !canBeActive;
		}

		// Deactivating from inside OnEnable stops this script too, so it runs again only when
		// reactivated.
		this.gameObject.SetActive(canBeActive);
    }

	public void Refresh()
	{
		Start();
	}

    private void OnEnable()
    {
		// Start also runs on first enable after OnEnable, so the check runs twice at startup.
		Start();
	}
}
