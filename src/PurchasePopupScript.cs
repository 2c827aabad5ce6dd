/*
 * Handles the buttons of a purchase popup. One button destroys the popup. The other opens a
 * payment link picked from the loaded user info, and it does nothing when no user info is present.
 */
using UnityEngine;

public class PurchasePopupScript : MonoBehaviour 
{

	public void closePurchasePop()
	{	
		Destroy(gameObject);
	}
		
	public void openPurchasePage()
	{
		if (MCP.userInfo != null)
		{
			string parentURL = MCP.GetAppLinkByID("paymentGatewayExtensionURL" + SolriVioUtility.GetAppTypeLinkPostfix());
			if (MCP.userInfo.next_product_guid == "4")
			{
				parentURL = MCP.GetAppLinkByID("paymentGatewayMaintenanceURL" + SolriVioUtility.GetAppTypeLinkPostfix());
			}
			// Checked last, so a negative tutorial step overrides the product check and selects
			// the main link.
			if (int.Parse(MCP.userInfo.memberProfile.tutorialStep) < 0)
			{
				parentURL = MCP.GetAppLinkByID("paymentGatewayMainURL" + SolriVioUtility.GetAppTypeLinkPostfix());
			}
			
			Application.OpenURL(parentURL);
		}	
	}

}
