/*
 * Keeps the party's hero objects in step with the party order. It creates or reuses them, places
 * each one at its slot anchor on a world node and reports whether any of them is moving. Slot i of
 * the party goes to the child named P plus i under the node's first child, so the leader takes P0.
 * Each frame the object follows the current leader's position, and GameInfo's isCharacterMoving
 * flag is refreshed from the heroes' CharNodeMovement components.
 */
using UnityEngine;
using UnityEngine.AI;

public class PCController : MonoBehaviour {
    public bool isGrounded;
    bool isMyTurn;
    /// <summary>
    /// True while a leader switch is in progress; during that time the object stops following the
    /// leader.
    /// </summary>
    bool changingLeader;

	public NodeDirection facingDir;
	public Animator anim;
	public WorldNode node;
	public GameObject galinaPrefab, stalosPrefab, beraniPrefab, galina, stalos, berani, currentLeader;

	void Start () {
        isMyTurn = true;
        isGrounded = true;
        changingLeader = false;
    }
	
	// Update is called once per frame
	void Update () {
		if(currentLeader != null){
            if (!changingLeader) {
                transform.position = currentLeader.transform.position;
            } else if (!CharactersMoving()){
                changingLeader = false;
            }
		}
		// Published every frame, whether or not a leader exists.
		GameInfo.current.isCharacterMoving = CharactersMoving();
	}

    /// <summary>
    /// Rotates the party order first, so SwitchCharactersInNode sends each hero to the anchor of
    /// its new slot and picks the new leader.
    /// </summary>
    public void ChangePartyLeader() {
        changingLeader = true;
        GameInfo.current.currentParty.ChangePartyLeader();
        SwitchCharactersInNode();
    }

	/// <summary>
	/// Sends each party member to its slot anchor on node after turning it to direction. Slots with
	/// no known name, or with no matching anchor, are skipped.
	/// </summary>
	public void MoveCharactersToNode(WorldNode node, NodeDirection direction){		
		if (node) {
			for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++) {
				GameObject go = null;
				if (GameInfo.current.currentParty.partyMembers[i] != string.Empty) {
					switch (GameInfo.current.currentParty.partyMembers[i]){
						case "Galina" : go = galina;
						break;

						case "Stalos" : go = stalos;
						break;

						case "Berani" : go = berani;
						break;
					}
				}
				if (go != null) {
					Transform point = node.transform.GetChild(0).transform.Find("P" + i);
					if (point) {
						go.GetComponent<CharNodeMovement>().LookAt(direction);
						go.GetComponent<CharNodeMovement>().Move(point.position, direction);
					}
				}
			}
		}
	}

	/// <summary>
	/// Same as the other overload, but uses the party's current facing from GameInfo.
	/// </summary>
	public void MoveCharactersToNode(WorldNode node){		
		if (node) {
			for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++) {
				GameObject go = null;
				if (GameInfo.current.currentParty.partyMembers[i] != string.Empty) {
					switch (GameInfo.current.currentParty.partyMembers[i]){
						case "Galina" : go = galina;
						break;

						case "Stalos" : go = stalos;
						break;

						case "Berani" : go = berani;
						break;
					}
				}
				if (go != null) {
					Transform point = node.transform.GetChild(0).transform.Find("P" + i);
					if (point) {
						go.GetComponent<CharNodeMovement>().LookAt(GameInfo.current.facing);						
						go.GetComponent<CharNodeMovement>().Move(point.position, GameInfo.current.facing);
					}
				}
			}
		}
	}	

	/// <summary>
	/// Turns only the leader, the hero in slot 0.
	/// </summary>
	public void LookAt(NodeDirection direction){
		GameObject go = null;
		switch (GameInfo.current.currentParty.partyMembers[0]){
			case "Galina" : go = galina;
			break;

			case "Stalos" : go = stalos;
			break;

			case "Berani" : go = berani;
			break;
		}
		if (go != null) {
			go.GetComponent<CharNodeMovement>().LookAt(direction);
		}
	}

	public void CharacterLookAt(string character, Vector3 direction){
		switch (character){
			case "Galina" : galina.GetComponent<CharNodeMovement>().LookAt(direction);
			break;

			case "Stalos" : stalos.GetComponent<CharNodeMovement>().LookAt(direction);
			break;

			case "Berani" : berani.GetComponent<CharNodeMovement>().LookAt(direction);
			break;
		}
	}

	/// <summary>
	/// Moves every hero to the anchor of its current slot on the stored node under switching
	/// orders, then sets currentLeader from slot 0. For example, after a rotation to [Stalos,
	/// Berani, Galina], Stalos goes to P0, Berani to P1 and Galina to P2. The camera override flag
	/// is raised and lowered within this single call.
	/// </summary>
	public void SwitchCharactersInNode(){		
		if (node) {
			GameInfo.current.isCameraOverridden = true;
			for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++) {
				GameObject go = null;
				if (GameInfo.current.currentParty.partyMembers[i] != string.Empty) {
					switch (GameInfo.current.currentParty.partyMembers[i]){
						case "Galina" : go = galina;
						break;

						case "Stalos" : go = stalos;
						break;

						case "Berani" : go = berani;
						break;
					}
				}
				if (go != null) {
					Transform point = node.transform.GetChild(0).transform.Find("P" + i);
					if (point) {
						go.GetComponent<CharNodeMovement>().hasOrders = true;
						go.GetComponent<CharNodeMovement>().switching = true;
						go.GetComponent<CharNodeMovement>().Move(point.position, GameInfo.current.facing);
					}
				}
			}	
			switch (GameInfo.current.currentParty.partyMembers[0]){
				case "Galina" : currentLeader = galina;
				break;

				case "Stalos" : currentLeader = stalos;
				break;

				case "Berani" : currentLeader = berani;
				break;
			}
			GameInfo.current.isCameraOverridden = false;
		}
	}

    /*
     * Method used to spwan the full party at the beginning of the game.
     */
	public void SpawnCharactersAtNode(WorldNode node) {
		// Creates each member from its prefab, rotated to facingDir and placed under
		// SceneContainer, then warps its NavMeshAgent onto the slot anchor; slot 0's instance
		// becomes currentLeader. A member whose anchor is missing is not created.
		if (node) {
			for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++) {
				GameObject prefab = null;
				if (GameInfo.current.currentParty.partyMembers[i] != string.Empty) {
					switch (GameInfo.current.currentParty.partyMembers[i]){
						case "Galina" : prefab = galinaPrefab;
						break;

						case "Stalos" : prefab = stalosPrefab;
						break;

						case "Berani" : prefab = beraniPrefab;
						break;
					}
				}
				if (prefab != null) {
					Transform point = node.transform.GetChild(0).transform.Find("P" + i);
					if (point){
						GameObject createdInstance = Instantiate(prefab);
						                                        
						createdInstance.transform.localRotation = NodeDirections.ToRotation(facingDir);
						// SetParent keeps the world pose, so the rotation set just before is
						// preserved.
						createdInstance.transform.SetParent(GameObject.Find("SceneContainer").transform);
						NavMeshAgent agent = createdInstance.GetComponent<NavMeshAgent>(); 

						// Warp moves the agent straight onto the anchor instead of walking it
						// there.
						agent.Warp(point.position);

						switch (GameInfo.current.currentParty.partyMembers[i]){
							case "Galina" : galina = createdInstance;
							break;

							case "Stalos" : stalos = createdInstance;
							break;

							case "Berani" : berani = createdInstance;
							break;
						}
						
						if(i == 0) {
							currentLeader = createdInstance;
						}
					}
				}
			}				
		}
	}

    /*
     * Method used to reposition or spawn the party at a given Transition
     */
	public void TeletransportCharactersAtNode(WorldNode node) {
		// For each member, it uses the stored object first, then a SceneContainer child named
		// after the hero's world clone, and only then a new instance. It reactivates that object
		// and warps it to its slot anchor. Following companions are then warped to their
		// FollowPlayer point on node, and currentLeader is reset from slot 0.
		if (node) {

			for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++) {
				GameObject go = null;
				if (GameInfo.current.currentParty.partyMembers[i] != string.Empty) {
					switch (GameInfo.current.currentParty.partyMembers[i]){
						case "Galina" : 
						if(galina == null){							
							galina = GetCharacter("Galina");
							if(galina == null) {
								GameObject prefab = Instantiate(galinaPrefab);
                    
								prefab.transform.SetParent(GameObject.Find("SceneContainer").transform);
								galina = prefab;
							}
						}						
						// Reactivated because a reused object may have been disabled.
						go = galina;
						if(!go.activeSelf) {
                            go.SetActive(true);
						}
						break;

						case "Stalos" : 
						if(stalos == null){
							stalos = GetCharacter("Stalos");
							if(stalos == null) {
								GameObject prefab = Instantiate(stalosPrefab);
                    
								prefab.transform.SetParent(GameObject.Find("SceneContainer").transform);
								stalos = prefab;
							}
						}
						go = stalos;
						if(!go.activeSelf) {
							go.SetActive(true);
						}
						break;

						case "Berani" : 
						if(berani == null){
							berani = GetCharacter("Berani");
							if(berani == null) {
								GameObject prefab = Instantiate(beraniPrefab);
                    
								prefab.transform.SetParent(GameObject.Find("SceneContainer").transform);
								berani = prefab;
							}
						}
						go = berani;
						if(!go.activeSelf) {
							go.SetActive(true);
						}
						break;
					}
				}
				if (go != null) {
					Transform point = node.transform.GetChild(0).transform.Find("P" + i);
					if (point) {						
						NavMeshAgent agent = go.GetComponent<NavMeshAgent>();
						agent.Warp(point.position);
					}
				}
			}

			// Each following companion is found in SceneContainer by its name plus (Clone);
			// PromaquinaWorld is skipped.
			if(GameInfo.current.followingStrings.Count > 0) {
				for(int i = 0; i < GameInfo.current.followingStrings.Count; i++) {
					if (GameInfo.current.followingStrings[i] != "PromaquinaWorld") {
						Transform sc = GameObject.Find("SceneContainer").transform;
						GameObject g = sc.Find(GameInfo.current.followingStrings[i] + "(Clone)").gameObject;
						FollowPlayer f = g.GetComponent<FollowPlayer>();
						Transform fpoint = f.GetPoint(node, true);
						// A companion without a point on this node stays where it is.
						if (fpoint != null) {
							g.GetComponent<NavMeshAgent>().Warp(fpoint.position);
						}
					}
				}
			}
			switch(GameInfo.current.currentParty.partyMembers[0]){
							case "Galina" : currentLeader = galina;
							break;

							case "Stalos" : currentLeader = stalos;
							break;

							case "Berani" : currentLeader = berani;
							break;
						}
		}
	}

	/// <summary>
	/// Checks CharNodeMovement.IsMoving on every hero object that exists, whether or not it is in
	/// the party.
	/// </summary>
	public bool CharactersMoving() {
		if ((galina != null && galina.GetComponent<CharNodeMovement>().IsMoving()) ||
			(stalos != null && stalos.GetComponent<CharNodeMovement>().IsMoving()) ||
			(berani != null && berani.GetComponent<CharNodeMovement>().IsMoving()))
			{
            return true;
        } else {
            return false;
        }
	}

	/// <summary>
	/// Same check as CharactersMoving, but on the charNodeMoving field.
	/// </summary>
	public bool GetCharsNodeMoving() {
		if ((galina != null && galina.GetComponent<CharNodeMovement>().charNodeMoving) ||
			(stalos != null && stalos.GetComponent<CharNodeMovement>().charNodeMoving) ||
			(berani != null && berani.GetComponent<CharNodeMovement>().charNodeMoving))
			{
            return true;
        } else {
            return false;
        }
	}

	/// <summary>
	/// Checks the nullified condition of all three heroes in StatsGameObject, whether or not they
	/// are in the party.
	/// </summary>
	public bool IsAnyoneParalized() {
        if (StatsGameObject.current.galinaConds.nullified != null || 
            StatsGameObject.current.stalosConds.nullified != null ||
            StatsGameObject.current.beraniConds.nullified != null) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same check as IsAnyoneParalized, for the freeze condition.
    /// </summary>
    public bool IsAnyoneFrozen() {
        if((StatsGameObject.current.galinaConds.freeze != null) ||
            (StatsGameObject.current.stalosConds.freeze != null) ||
            (StatsGameObject.current.beraniConds.freeze != null)){
            return true;
        }

        return false;
    }

    /// <summary>
    /// Prefers the stored reference, then a SceneContainer child named after the hero's world
    /// clone. Returns null when neither exists or the name is not one of the three.
    /// </summary>
    GameObject GetCharacter(string characterName) {
        GameObject result = null;
		Transform scParent =  GameObject.Find("SceneContainer").transform;
        switch (characterName)
        {
            case "Galina":
                if(galina != null) {
                    result = galina;
                } else if(scParent.Find("GalinaWorld(Clone)") != null){
                    result = scParent.Find("GalinaWorld(Clone)").gameObject;
                }
                break;

            case "Berani":
                if(berani != null) {
                    result = berani;
                } else if(scParent.Find("BeraniWorld(Clone)") != null) {
                    result = scParent.Find("BeraniWorld(Clone)").gameObject;
                }
                break;

            case "Stalos":
                if(stalos != null) {
                    result = stalos;
                } else if(scParent.Find("StalosWorld(Clone)") != null) {
                    result = scParent.Find("StalosWorld(Clone)").gameObject;
                }
                break;
                
        }
        if (result != null) {
            return result;
        } else {
            return null;
        }
    }
}
