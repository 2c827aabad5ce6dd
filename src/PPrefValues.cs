using UnityEngine;

public static class PPrefValues 
{
	static string pprefInsightAssessmentNum = "ppInsightAssessmentNumber";
	static string pprefInsightJson = "ppInsightJson";

	/// <summary>
	/// The user's guid is appended so each account on the device has its own stored assessment.
	/// </summary>
	public static string getPPInsightAssessmentNum() {
		if (MCP.userInfo != null)
		{
			return pprefInsightAssessmentNum + MCP.userInfo.guid;
		}
		else
		{
			// With no user loaded, every caller shares the unsuffixed key.
			return pprefInsightAssessmentNum;
		}
	}

	public static string getPPInsightJson() {
		
		if (MCP.userInfo != null)
		{
			return pprefInsightJson + MCP.userInfo.guid;
		}
		else
		{
			return pprefInsightJson;
		}
	}
}
