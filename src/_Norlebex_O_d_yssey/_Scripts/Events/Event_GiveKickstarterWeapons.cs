/*
 * Grants three weapon items, one per character, when Steam is running and the DLC checked by
 * BIsDlcInstalled is installed, and activates a chest. On that path, ending the event is left to
 * ShowKickstarterTreasure, hosted on GameInfo.current, which shows one treasure message per weapon
 * in turn. Without Steam or the DLC, nothing is granted and the event ends at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Event_GiveKickstarterWeapons : EventSO 
{
	public WeaponItemData galinaKSWeapon;
	public WeaponItemData stalosKSWeapon;
	public WeaponItemData beraniKSWeapon;

	public GameObject chest;

	/// <summary>
	/// The treasure message currently on screen; the coroutine waits for it to be destroyed before
	/// showing the next one.
	/// </summary>
	GameObject message;



	public override void Execute ()
	{
		if (SteamManager.IsSteamEnabled())
		{
			Steamworks.AppId_t appId = new Steamworks.AppId_t(0u);	// DLC app id placeholder
			if (Steamworks.SteamApps.BIsDlcInstalled(appId))
			{
				StatsGameObject.current.playerInventory.AddItem(new Item(galinaKSWeapon));
				StatsGameObject.current.playerInventory.AddItem(new Item(stalosKSWeapon));
				StatsGameObject.current.playerInventory.AddItem(new Item(beraniKSWeapon));

				GameInfo.current.StartCoroutine(ShowKickstarterTreasure(galinaKSWeapon.itemName, galinaKSWeapon.icon, stalosKSWeapon.itemName, stalosKSWeapon.icon, beraniKSWeapon.itemName, beraniKSWeapon.icon));

				// The chest set in the inspector takes priority. Otherwise the current node's
				// first child is searched for the named chest child, and a missing node or chest
				// is skipped without error.
				if (chest != null)
					chest.GetComponent<Chest>().activate = true;
				else
				{
					WorldNode node = GameInfo.current.node;
					if (node != null) 
					{
						Transform chestContainer = node.gameObject.transform.GetChild (0).Find ("EventChest_Kickstarter");

						if (chestContainer != null) 
						{
							chestContainer.gameObject.GetComponent<Chest>().activate = true;
						}
					}
				}
			} 
			else 
			{
				NodeEventController.eventController.EndOfEventExecution(true);
			}
		}
		else
		{
			NodeEventController.eventController.EndOfEventExecution(true);
		}
	}

	IEnumerator ShowKickstarterTreasure (string galinaKSWeaponName, Sprite galinaKSWeaponIcon, string stalosKSWeaponName, Sprite stalosKSWeaponIcon, string beraniKSWeaponName, Sprite beraniKSWeaponIcon)
	{
		// Unity reports a destroyed object as null, so each wait ends once the shown message has
		// been destroyed elsewhere; this first wait also lets an earlier message finish.
		while (message != null)
		{
			yield return null;
		}

		message = Instantiate(Resources.Load("TreasureMessage")) as GameObject;
		Text messageText = message.transform.Find("Text").GetComponent<Text>();
		Image icon = message.transform.Find("Icon").GetComponent<Image>();
		messageText.text = LocalizedText.LocalizeCode (galinaKSWeaponName) + "  x1";
		icon.sprite = galinaKSWeaponIcon;

		while (message != null)
		{
			yield return null;
		}

		message = Instantiate(Resources.Load("TreasureMessage")) as GameObject;
		messageText = message.transform.Find("Text").GetComponent<Text>();
		icon = message.transform.Find("Icon").GetComponent<Image>();
		messageText.text = LocalizedText.LocalizeCode (stalosKSWeaponName) + "  x1";
		icon.sprite = stalosKSWeaponIcon;

		while (message != null)
		{
			yield return null;
		}

		message = Instantiate(Resources.Load("TreasureMessage")) as GameObject;
		messageText = message.transform.Find("Text").GetComponent<Text>();
		icon = message.transform.Find("Icon").GetComponent<Image>();
		messageText.text = LocalizedText.LocalizeCode (beraniKSWeaponName) + "  x1";
		icon.sprite = beraniKSWeaponIcon;

		// The event ends right after the third message is created, without waiting for it to
		// close.
		NodeEventController.eventController.EndOfEventExecution (true);
	}

}
