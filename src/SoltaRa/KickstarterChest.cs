/*
 * Keeps this object active only when Steam is enabled and the DLC with the given app id is
 * installed; otherwise it is deactivated on start.
 */
using UnityEngine;
using Steamworks;

public class KickstarterChest : MonoBehaviour {

	void Start () {

		if(SteamManager.IsSteamEnabled()){
            // placeholder for the Steam DLC app id
            AppId_t unity3DKickstarter = new AppId_t(0u);
            if (SteamApps.BIsDlcInstalled(unity3DKickstarter)) { 
                gameObject.SetActive(true);
            } else {
                gameObject.SetActive(false);
            }
        }else{
            gameObject.SetActive(false); 
		}
	}
}
