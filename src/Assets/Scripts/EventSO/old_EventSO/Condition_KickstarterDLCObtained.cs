/*
 * Returns true only when Steam is enabled and Steamworks reports the DLC app as installed. In
 * every other case it returns false.
 */
using UnityEngine;
using Steamworks;

public class Condition_KickstarterDLCObtained : EventSO_Condition {

	// Steam app id of the DLC
	const uint KickstarterDlcAppId = 0u;
	
	public override bool Check(){
		if(SteamManager.IsSteamEnabled())
		{
			AppId_t App_ID = new AppId_t(KickstarterDlcAppId);
			
			if(SteamApps.BIsDlcInstalled(App_ID))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		return false;
		
	}
}
