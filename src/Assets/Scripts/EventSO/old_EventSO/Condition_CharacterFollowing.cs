/*
 * Finds the character's spawned instance under SceneContainer and compares its FollowPlayer.follow
 * flag with the requested state. A missing scene or a missing instance counts as not following.
 */
using UnityEngine;

public class Condition_CharacterFollowing : EventSO_Condition {
	public enum Following{Following, NOTFollowing}
	public string characterName;//character's gameObject name(prefab)
	public Following isFollowing;

	
	public override bool Check(){
		bool result = false;
		GameObject sceneObject = GameObject.Find("SceneContainer");
		Transform scene = sceneObject != null ? sceneObject.transform : null;
		if(scene != null){
			// The instance name is characterName plus "World(Clone)", so "Galina" looks for
			// "GalinaWorld(Clone)".
			Transform character = scene.Find(characterName+"World(Clone)");
			if(character != null){
				FollowPlayer followScript = character.GetComponent<FollowPlayer>();
				// If the instance exists but has no FollowPlayer, result stays false in both
				// modes.
				if(followScript != null){
					if(followScript.follow == true){
						if(isFollowing == Following.Following){
							result = true;
						}else{
							result = false;
						}
					}else{
						if(isFollowing == Following.Following){
							result = false;
						}else{
							result = true;
						}
					}
				}
			}else{
				if(isFollowing == Following.Following){
					result = false;
				}else{
					result = true;
				}
			}
		}else{
			if(isFollowing == Following.Following){
				result = false;
			}else{
				result = true;
			}
		}
		return result;
	}
}
