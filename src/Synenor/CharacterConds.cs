/*
 * Runs each character's status effects, harmful and beneficial, as one Unity coroutine per effect,
 * started on the character's CharacterStats component. addAlteredState starts an effect only when
 * that effect's Coroutine handle is null and no matching catalyst immunity is on. The coroutine
 * then changes a stat or deals damage or healing over time, spawns particles, tints materials and
 * shows a board message, and on exit it undoes its change, lowers its stop flag and nulls its
 * handle. stopEffect and the StopAll methods only raise stop flags, which the loops read on their
 * next frame. Update keeps actorController, the immunity countdowns and myVFX current, and outside
 * battle several effects follow GameInfo turns on the world model picked by tag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// Needs a CharacterStats on the same GameObject: Start caches it as actor, and every effect
/// coroutine is started on that component rather than on this one, so the handles stored here
/// belong to actor's coroutines.
/// </summary>
public class CharacterConds : MonoBehaviour {

	/// <summary>
	/// Values passed to addAlteredState, stopEffect and HasAlteredState; they are matched by switch
	/// in every method shown. deadlyPoisoned shares the poison handle and stop flag, and none has
	/// no case anywhere.
	/// </summary>
	public enum enumsStatus {poisoned, slowed, stunned, nullified, burned, frozen, sickness, weakness, blind, 
		exhaustion, recovery, focus, vigour, shield, swiftness, lethal, accurate, talent, inmune, discharge, still,
		deadlyPoisoned, levitation, none};

	/// <summary>
	/// Last FSM state that a loop drew for. Loops compare it with FSM.currentState.current to
	/// notice a switch between battle and world, and every running coroutine of this component
	/// shares it.
	/// </summary>
	private FSM.State currentState;
	/// <summary>
	/// Prefab and colour set that every effect reads. It is filled lazily in Update, so Update must
	/// have run once after ArtisticVariablesController.current exists before any effect reads a
	/// field from it.
	/// </summary>
	private AlteredStates_Variables myVFX;

	// Variables dedicadas a los efectos de estado alterado
	public bool[] alteredStatus;
	public float[] AlteredCDT;
	/// <summary>
	/// True while a stun or levitation loop runs. StateParalized checks it in its loop condition,
	/// so a stun ends a running nullify at its next check.
	/// </summary>
	public bool isStunned;
	/// <summary>
	/// Each Coroutine field below serves as the handle returned by StartCoroutine on actor and also
	/// as the running marker: null means the effect is off, and each coroutine sets its own field
	/// back to null as its final step. poison is shared by poisoned and deadlyPoisoned.
	/// </summary>
	public Coroutine poison;
	public Coroutine slow;
	public Coroutine stun;
	public Coroutine nullified;
	public Coroutine burn;
	public Coroutine freeze;
	public Coroutine sick;
	public Coroutine weak;
	public Coroutine blind;
	/// <summary>
	/// discharge's loop does not read the inmune handle; it ends on time, on its stop flag, when
	/// the board or controller is gone, or on moving.death.
	/// </summary>
	public Coroutine discharge;
	/// <summary>
	/// still is not blocked by any catalyst immunity in addAlteredState, and its loop starts
	/// without waiting for a non-zero timeScale.
	/// </summary>
	public Coroutine still;
	/// <summary>
	/// levitation uses the same stun animation and isStunned flag as stun, and no immunity flag
	/// blocks it.
	/// </summary>
	public Coroutine levitation;

	// Variables dedicadas a los efectos de estado beneficioso
	public Coroutine exhaustion;
	/// <summary>
	/// The loops for recovery through talent and inmune do not read the inmune handle, so immunity
	/// cuts short only the harmful loops.
	/// </summary>
	public Coroutine recovery;
	public Coroutine focus;
	public Coroutine vigour;
	public Coroutine shield;
	public Coroutine swiftness;
	public Coroutine lethal;
	public Coroutine accurate;
	public Coroutine talent;

	// Variables dedicadas al efecto inmunidad
	public Coroutine inmune;

	// Variable dedicada a controlar las inmunidades al estado gestionadas por los catalizadores
	private Coroutine inmunityController;
	/// <summary>
	/// Once SetStatusInmunity sets this, Update stops counting the four immunity timers down.
	/// Nothing in this class sets it back to false, so the four flags then stay true.
	/// </summary>
	private bool allInmunitiesSet = false;
	/// <summary>
	/// Set for 3 s by SetStunInmunity when a stun ends; Update lowers stunInmunityCD by
	/// Time.deltaTime each frame and clears the flag once the counter is at or below zero.
	/// </summary>
	public bool stunInmunity;
	public float stunInmunityCD;
	/// <summary>
	/// Blocks poisoned, nullified, blind and slowed in addAlteredState; the same four are what
	/// CanUseCatalyst checks for Clarity.
	/// </summary>
	public bool clarityInmunity;
	public float clarityInmunityCD;
	/// <summary>
	/// Blocks burned, frozen and discharge in addAlteredState, matching the Isolation group in
	/// CanUseCatalyst.
	/// </summary>
	public bool isolationInmunity;
	public float isolationInmunityCD;
	/// <summary>
	/// Blocks sickness, weakness and exhaustion in addAlteredState, matching the Restitution group
	/// in CanUseCatalyst.
	/// </summary>
	public bool restitutionInmunity;
	public float restitutionInmunityCD;

	/// <summary>
	/// Running total of seconds granted by re-applying swiftness while it is active, capped at 30
	/// in addAlteredState. It is never lowered in this class, so the cap covers every
	/// re-application over the component's life.
	/// </summary>
	private float swiftnessTimeAdded;
	/// <summary>
	/// Seconds waiting to be added to the running swiftness loop's end; that loop adds them and
	/// zeroes this field on its next frame.
	/// </summary>
	private float swiftnessTimeToAdd;

	//Variables privadas para centralizar la assigancion de los VFX
	private CharacterStats actor;
	/// <summary>
	/// Battle-side controller of this character. Update fills it in battle and clears it elsewhere,
	/// so every loop whose condition needs it non-null ends soon after a battle ends. Update never
	/// fills it for the tags Galina, Berani and Stalos.
	/// </summary>
	public CharacterController actorController;
	/// <summary>
	/// One particle instance shared by all battle-side effects. Each effect spawns its own particle
	/// only while this is null, and whichever effect ends first destroys it; the next frame of
	/// another running effect then spawns that effect's particle.
	/// </summary>
	private GameObject effectInstance;
	/// <summary>
	/// Empty child object of the character that marks the frozen material as applied; cleanup finds
	/// the renderers through its parent.
	/// </summary>
	private GameObject frozenEffectInstance;
	/// <summary>
	/// Particle attached to the world model taken from PCController; poison, burn, nullify, blind,
	/// recovery and focus share it the same way they share effectInstance.
	/// </summary>
	private GameObject worldEffectInstance;

	// Variables dedicadas a parar las corrutinas cuando un pnj cae muerto
	private bool stopPoison, stopWeakness, stopSlow, stopSickness, stopBurn, stopStun, stopNull, stopFreeze, stopBlind, stopDischarge, stopStill, stopLevitation,
	stopExhaustion, stopRecovery, stopFocus, stopVigour, stopShield, stopSwiftness, stopLethal, stopAccurate, stopTalent, stopInmune;

	//Variables dedicadas al efecto estela
	private float moveDownAmount = 1f;

	// Use this for initialization
	void Start () {
		// actor must be set before any addAlteredState call, since every case starts its coroutine
		// on it.
		actor = this.GetComponent<CharacterStats> ();
		// Seeds the state memory so the first loop frame only resets its prefab if the state has
		// changed since Start.
		currentState = FSM.currentState.current;
		// Starts InmunityControl once for the component's life; that coroutine has no exit of its
		// own.
		inmunityController = StartCoroutine (InmunityControl ());
	}

	// Update is called once per frame
	void Update () {

		// Looks the controller up only while it is missing, so GetComponent runs once per battle
		// rather than every frame.
		if (FSM.currentState.current == FSM.State.Battle) {
			if (actorController == null && actor != null && actor.tag != "Galina" && actor.tag != "Berani" && actor.tag != "Stalos") {
				actorController = actor.gameObject.GetComponent<CharacterController> ();
			}
		} else if (actorController != null){
			// Clearing the controller outside battle is what ends the battle-only loops, because
			// their conditions require actorController.
			actorController = null;
		}

		// Each timer counts down only while its flag is on. Example: SetClarityInmunity(2) at 60
		// fps clears clarityInmunity after about 120 frames, on the first Update that finds the
		// counter at or below zero.
		if (!allInmunitiesSet) {
			if (clarityInmunity) {
				if (clarityInmunityCD > 0f) {
					clarityInmunityCD -= Time.deltaTime;
				} else {
					clarityInmunity = false;
				}
			}
			if (stunInmunity) {
				if (stunInmunityCD > 0f) {
					stunInmunityCD -= Time.deltaTime;
				} else {
					stunInmunity = false;
				}
			}
			if (isolationInmunity) {
				if (isolationInmunityCD > 0f) {
					isolationInmunityCD -= Time.deltaTime;
				} else {
					isolationInmunity = false;
				}
			}
			if (restitutionInmunity) {
				if (restitutionInmunityCD > 0f) {
					restitutionInmunityCD -= Time.deltaTime;
				} else {
					restitutionInmunity = false;
				}
			}
		}

		// Fetched here rather than in Start, so it is found even if the artistic controller
		// appears later than this component.
		if (myVFX == null) {
			myVFX = ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ();
		}
	}

	/// <summary>
	/// Starts at most one coroutine per status: a non-null handle means the effect is already
	/// running, and a repeat call is ignored, except for swiftness. The meaning of effect depends
	/// on the case: it is cast to int as a stat amount for stat effects and blind, it is the damage
	/// or heal per tick for poison, burn, recovery and deadlyPoisoned, and it is passed as
	/// tickDuration for nullified. Poisoned and deadlyPoisoned ignore time.
	/// </summary>
	public void addAlteredState(enumsStatus status, float effect, float tick, float time, bool isEstela = false) {
		switch (status) {
		case enumsStatus.poisoned:
				if (poison == null && !clarityInmunity) {
					// Poison passes 0 as the duration. Its loop has no end time and stops only on
					// stopPoison, the inmune handle, or hp reaching 1.
					poison = actor.StartCoroutine (StateLoseHealth (actor, effect, tick, 0f, true));
				}
			break;
		case enumsStatus.burned:
				if (burn == null && !isolationInmunity) {
					// Burn gets its own coroutine with a real end time, and isolation immunity
					// blocks it.
					burn = actor.StartCoroutine (StateBurned (actor, effect, tick, time));
				}
				break;
		case enumsStatus.stunned:
				// No immunity flag is checked for stun here, including stunInmunity.
				if (stun == null) {
					stun = actor.StartCoroutine (StateStunned (actor, time));
				}
			break;
		case enumsStatus.nullified:
				if (nullified == null && !clarityInmunity) {
					// Argument order is tick first, then effect, matching StateParalized's
					// tickInSeconds and tickDuration parameters.
					nullified = actor.StartCoroutine(StateParalized(actor, tick, effect, time));
				}
			break;
		case enumsStatus.blind:
			if (blind == null && !clarityInmunity) {
				// Blind truncates effect to an int before it is subtracted from aim.
				blind = actor.StartCoroutine (StateBlind (actor, (int)effect, time));
			}
			break;
		case enumsStatus.frozen:
			if (freeze == null && !isolationInmunity) {
					freeze = actor.StartCoroutine (StateFrozen (actor, time));
				}
				break;
		case enumsStatus.sickness:
			if (sick == null && !restitutionInmunity) {
				sick = actor.StartCoroutine (StateSickness (actor,(int)effect, time));
			}
			break;
		case enumsStatus.weakness:
			if (weak == null && !restitutionInmunity) {
				weak = actor.StartCoroutine (StateWeakness (actor,(int)effect, time));
			}
			break;
		case enumsStatus.slowed:
			if (slow == null && !clarityInmunity) {
				slow = actor.StartCoroutine (StateSlowed (actor,(int)effect, time));
			}
			break;
		case enumsStatus.exhaustion:
				if (exhaustion == null && !restitutionInmunity) {
					exhaustion = actor.StartCoroutine (StateExhaustion (actor,(int)effect, time));
				}
			break;
		case enumsStatus.recovery:
				if (recovery == null) {
					recovery = actor.StartCoroutine (StateRecovery (actor, effect, tick, time));
				}
			break;
		case enumsStatus.focus:
				if (focus == null) {
					focus = actor.StartCoroutine (StateFocus (actor, effect, time));
				}
			break;
		case enumsStatus.vigour:
				if (vigour == null) {
					vigour = actor.StartCoroutine (StateVigour (actor, (int)effect, time));
				}
			break;
		case enumsStatus.shield:
				if (shield == null) {
					shield = actor.StartCoroutine (StateShield (actor, (int)effect,time));
				}
			break;
		case enumsStatus.swiftness:
			if (swiftness == null) {
				swiftness = actor.StartCoroutine (StateSwiftness (actor, (int)effect, time));
			} else {
				// Re-applying swiftness while it runs extends the running loop instead of stacking
				// the bonus. Example: with 25 s already added, a new 10 s grant becomes min(10, 30
				// - 25) = 5, so swiftnessTimeToAdd grows by 5 and the total reaches the 30 s cap;
				// later grants add nothing.
				if (swiftnessTimeAdded < 30f) {
					time =  System.Math.Min(time, 30f - swiftnessTimeAdded);
					swiftnessTimeToAdd += time;
					swiftnessTimeAdded += time;
				}
			}
			break;
		case enumsStatus.lethal:
				if (lethal == null) {
					lethal = actor.StartCoroutine (StateLethal (actor,(int)effect, time));
				}
			break;
		case enumsStatus.accurate:
				if (accurate == null) {
					accurate = actor.StartCoroutine (StateAccurate (actor,(int)effect, time));
				}
			break;
		case enumsStatus.talent:
			if (talent == null) {
				talent = actor.StartCoroutine (StateTalent (actor, (int)effect, time));
			}
			break;
		case enumsStatus.inmune:
			if (inmune == null) {
				// Once this handle is set, every harmful loop except discharge's ends at its next
				// condition check, because those loops run only while inmune is null.
				inmune = actor.StartCoroutine (StateInmune (actor, time));
			}
			break;
		case enumsStatus.discharge:
			if (discharge == null && !isolationInmunity) {
				discharge = actor.StartCoroutine (StateDischarge (actor, time));
			}
			break;
		case enumsStatus.still:
			if (still == null) {
				// isEstela is passed through so still can also sink the model while it holds the
				// character in place.
				still = actor.StartCoroutine (StateStill (actor, time, isEstela));
			}
			break;
		case enumsStatus.deadlyPoisoned:
				// Uses the poison handle, so a running poison blocks deadly poison and the
				// reverse. Clarity immunity does not block this case.
				if (poison == null) {
					poison = actor.StartCoroutine (StateDeadlyPoison (actor, effect, tick));
				}
			break;
		case enumsStatus.levitation:
				if (levitation == null) {
					// Levitation runs for time seconds and takes no effect amount.
					levitation = actor.StartCoroutine (StateLevitation (actor, time));
				}
			break;
		}
	}

	//Estados alterados

	IEnumerator StateLoseHealth(CharacterStats user, float damagePerTick, float tickFrequency, float burnDuration, bool isPoison){
		// Drives poison: the loop runs only while isPoison is true and stopPoison is false. In
		// battle it subtracts rounded damagePerTick every tickFrequency seconds of unpaused time,
		// never below 1 hp; in the world it subtracts once per GameInfo turn advance. The burn
		// branches inside read numberOfTurns and end.
		float currentTime = Time.time;
		float nextTick = currentTime + tickFrequency;
		Color[] battleInitialColors = null;
		Color[] worldInitialColors = null;
		// Turn counter snapshot; a world hit happens whenever GameInfo.current.currentTurn moves
		// past it, and it is then refreshed, so several turns passing between two frames count as
		// one hit.
		int startingTurn = GameInfo.current.currentTurn;
		// With the 0 s duration that poison gets, numberOfTurns starts at 0 and end equals the
		// start time; only the burn branches read them.
		int numberOfTurns = Mathf.CeilToInt (burnDuration / 10f);
		float end = currentTime + burnDuration;
		bool battleTitleShown = false;

		// Waits out frames with Time.timeScale at 0 before applying anything; the start time and
		// first tick were read before this wait.
		while (Time.timeScale == 0f) {
			yield return null;
		}

		//Mientras no paren este estado alterado se ejecutará
		while (inmune == null && ((isPoison && !stopPoison))) {
			GameObject particleEffect;
			// Si estamos en combate, el personaje aparece con este aspecto
			if (FSM.currentState.current == FSM.State.Battle) {
				// Entering battle resets the local prefab choice; the actual prefab is picked
				// below from isPoison.
				if (currentState != FSM.State.Battle) {
					currentState = FSM.State.Battle;
					particleEffect = null;

				}
				// With no controller nothing is applied this frame; the loop just yields until
				// Update finds one.
				if (actorController != null) {
					Color effectColor;
					if (isPoison) {
						particleEffect = myVFX.poisonBattleVFX;
						effectColor = myVFX.poisonedColor;
					} else {
						particleEffect = myVFX.burnBattleVFX;
						effectColor = myVFX.burnColor;
					}
					// Original colours are captured before tinting so cleanup can restore them
					// mesh by mesh.
					if (effectInstance == null && actorController != null && particleEffect != null) {
						battleInitialColors = GetInitialColors (actorController.gameObject);
						ChangeMaterialColor(effectColor, actorController.gameObject);
						effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
						effectInstance.transform.SetParent (actorController.transform);
						//Efecto extra, el chorreo si estmemos envenenados
						if (isPoison) {
							// The poison prefab must contain a child path Smoke/Gotas with a
							// ParticleSystem; its first collision plane is set to the character's
							// CharacterSMR.collisionPlane.
							var poisonCollision = effectInstance.transform.Find ("Smoke").Find ("Gotas").GetComponent<ParticleSystem> ();
							poisonCollision.collision.SetPlane (0, actorController.gameObject.GetComponent<CharacterSMR> ().collisionPlane);
						}
					} 
					// Shows the board's effect message once per run: an instance of
					// battleEffectMessage with the text key set, gradient 0, placed at the
					// character's x, a fixed height of 102.07 and one unit lower z, turned like
					// the board and destroyed after 3 s.
					if (!battleTitleShown) {
						if (isPoison) {
							if (actorController.board.battleEffectMessage != null) {
								GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
								message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_POI";
								message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
								message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
								message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
								message1.transform.rotation = actorController.board.transform.rotation;
								message1.transform.SetParent (actorController.board.transform);
								Destroy (message1, 3f);
							}
						} else {
							if (actorController.board.battleEffectMessage != null) {
								GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
								message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_BUR";
								message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
								message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
								message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
								message1.transform.rotation = actorController.board.transform.rotation;
								message1.transform.SetParent (actorController.board.transform);
								Destroy (message1, 3f);
							}
						}

						battleTitleShown = true;
					}
					// Damage advances only while the board is in syncMode.Off and neither victory
					// mode nor pause is on; otherwise the else branch below shifts end and
					// nextTick forward by the frame time.
					if (actorController != null && actorController.board != null && actorController.board.boardMode == BoardController.syncMode.Off
						&& actorController.board.GCP != null && !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
						if (user.hp > 1f) {
							//si se agota el tiempo, se le hace daño y reinicia el contador
							if (currentTime >= nextTick) {
								nextTick = currentTime + tickFrequency;
								// Rounded damage with a floor of 1 hp. Example: hp 10 and
								// damagePerTick 4.4 give RoundToInt 4, so hp goes 10, 6, 2, then
								// Max(-2, 1) = 1 and the check below breaks. RoundToInt rounds
								// halves to even, so 2.5 deals 2.
								user.hp = System.Math.Max (user.hp - Mathf.RoundToInt (damagePerTick), 1f);
								TMPro.TMP_ColorGradient gradientCase = null;
								if (isPoison) {
									gradientCase = actorController.board.gradients [0];
								}
								// Shows damagePerTick as it was passed in, not the rounded amount
								// subtracted above; poison gets gradient 0, burn gets none.
								actorController.board.showNumbersSprite (damagePerTick, actorController.transform.position, false,false, gradientCase);
							}
							if (user.hp <= 1f) {
								break;
							}
							//Bucle, el estado se ejecuta hasta que se acabe el tiempo o te mueras
							currentTime = Time.time;
							yield return null;
						} else {
							break;
						}
					} else {
						// Adding the frame time to both deadlines keeps the time left until the
						// next tick unchanged while the board is frozen.
						end = end + Time.deltaTime;
						nextTick = nextTick + Time.deltaTime;
						currentTime = Time.time;
						yield return null;
					}
				} else {
					yield return null;
				}
			} else { //Si estamos en el mapa mundo la animación de envenenado o quemadura irá en los personajes 3D

				// World branch: the particle and tint go on the 3D world model rather than the
				// battle controller.
				if (currentState != FSM.State.NodeWorld) {
					currentState = FSM.State.NodeWorld;
					particleEffect = null;
				}
				if (worldEffectInstance == null) {
					Color effectColor;
					if (isPoison) {
						particleEffect = myVFX.poisonWorldVFX;
						effectColor = myVFX.poisonedColor;
					} else {
						particleEffect = myVFX.burnWorldVFX;
						effectColor = myVFX.burnColor;
					}
					if (particleEffect != null) {
						// The model comes from PCController by actor.tag. An object tagged Player
						// must exist and the tag must be one of the three handled cases, or
						// caseGalina stays null before Instantiate reads its transform.
						PCController pcControllerCase = GameObject.FindGameObjectWithTag ("Player").GetComponent<PCController> ();
						GameObject caseGalina = null;
						switch (actor.tag) {
						case "Galina":
							caseGalina = pcControllerCase.galina;
							break;
						case "Stalos":
							caseGalina = pcControllerCase.stalos;
							break;
						case "Berani":
							caseGalina = pcControllerCase.berani;
							break;
						}
						worldEffectInstance = Instantiate (particleEffect, caseGalina.transform.position, Quaternion.identity);
						worldInitialColors = GetInitialColors (caseGalina);
						ChangeMaterialColor(effectColor, caseGalina);
						worldEffectInstance.transform.SetParent (caseGalina.transform);
						//Efecto extra, el chorreo si estmemos envenenados
						if (isPoison) {
							var poisonCollisionCase = worldEffectInstance.transform.Find ("Smoke").Find ("Gotas").GetComponent<ParticleSystem> ();
							poisonCollisionCase.collision.SetPlane (0, caseGalina.GetComponent<CharacterSMR> ().collisionPlane);
						}
					} 
				}
				// One world hit per turn advance; world time does not advance the effect between
				// turns.
				if (GameInfo.current.currentTurn > startingTurn) {
					if (isPoison) {
						if (user.hp > 1f) {
							//si se pasa el tiempo, se le hace daño y reinicia el contador
							user.hp = System.Math.Max (user.hp - Mathf.RoundToInt (damagePerTick), 1f);
						} else {
							break;
						}
					} else {
						// World burn floors at 0 rather than 1; a character already at 0 is put
						// back to 1 hp and the effect ends.
						if (user.hp > 0f) {
							//si se pasa el tiempo, se le hace daño y reinicia el contador
							user.hp = System.Math.Max (user.hp - Mathf.RoundToInt (damagePerTick), 0f);
						} else {
							user.hp = 1f; //Como el estado alterado quemadura te puede matar en combate si por efectos de veneno la vida llega a cero te deja vivo con 1hp
							break;
						}
						// Recomputes the turns left from the remaining timer, and a count that
						// reaches 0 ends the burn.
						if (numberOfTurns > 0) {
							numberOfTurns = Mathf.CeilToInt ((end - currentTime) / 10f);
						}
						if (numberOfTurns <= 0) {
							break;
						}
					}
					startingTurn = GameInfo.current.currentTurn;
					// The timer moves 10 s per turn, so a burn lasts about its duration divided by
					// ten turns.
					currentTime += 10;
				}
				yield return null;
			}
		}
		// Cleanup runs on every exit, by break or by condition. It destroys both shared particle
		// slots whichever effect created them, restores colours on the model for the current FSM
		// state, then clears the stop flag and handle so the effect can be applied again.
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		if (worldEffectInstance != null) {
			Destroy (worldEffectInstance);
		}
		if (FSM.currentState.current == FSM.State.Battle) {
			// Captured colours take priority; without them the neutral noCondsColor is painted on
			// every mesh.
			if (battleInitialColors != null && actorController != null) {
				ResetMaterialColor (battleInitialColors, actorController.gameObject);
			} else if (actorController != null) {
				ResetMaterialColor (ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ().noCondsColor, actorController.gameObject);
			}
		} else {
			PCController pcControllerCase = GameObject.FindGameObjectWithTag ("Player").GetComponent<PCController> ();
			GameObject caseGalina = null;
			switch (actor.tag) {
			case "Galina":
				caseGalina = pcControllerCase.galina;
				break;
			case "Stalos":
				caseGalina = pcControllerCase.stalos;
				break;
			case "Berani":
				caseGalina = pcControllerCase.berani;
				break;
			}
			if (caseGalina != null && worldInitialColors != null) {
				ResetMaterialColor (worldInitialColors, caseGalina);
			} else if (caseGalina != null) {
				ResetMaterialColor (ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ().noCondsColor, caseGalina);
			}
		}
		// The handle is nulled last, so HasAlteredState and addAlteredState see the effect as
		// running until cleanup is done.
		if (isPoison) {
			stopPoison = false;
			poison = null;
		} else {
			stopBurn = false;
			burn = null;
		}
	}
	IEnumerator StateBurned(CharacterStats user, float damagePerTick, float tickFrequency, float burnDuration){
		// Burn follows the poison pattern with a real end time. In battle it ticks every
		// tickFrequency seconds until end, with a floor of 1 hp; in the world it deals one hit per
		// turn and moves its timer 10 s per turn.
		float currentTime = Time.time;
		float nextTick = currentTime + tickFrequency;
		Color[] battleInitialColors = null;
		Color[] worldInitialColors = null;
		int startingTurn = GameInfo.current.currentTurn;
		// Example: a 25 s burn gives ceil(2.5) = 3 turns and end = t0 + 25. In the world the timer
		// reaches t0 + 10, t0 + 20 and t0 + 30 after three turns, so three hits land before
		// currentTime < end fails.
		int numberOfTurns = Mathf.CeilToInt (burnDuration / 10f);
		float end = currentTime + burnDuration;

		while (Time.timeScale == 0f) {
			yield return null;
		}
		bool battleTitleShown = false;
		//Mientras no paren este estado alterado se ejecutará
		while (inmune == null && (!stopBurn && currentTime < end)) {
			GameObject particleEffect;
			// Si estamos en combate, el personaje aparece con este aspecto
			if (FSM.currentState.current == FSM.State.Battle) {
				if (currentState != FSM.State.Battle) {
					currentState = FSM.State.Battle;
					particleEffect = null;
				}
				if (actorController != null) {
					particleEffect = myVFX.burnBattleVFX;
					Color effectColor = myVFX.burnColor;
					if (effectInstance == null && actorController != null && particleEffect != null) {
						battleInitialColors = GetInitialColors (actorController.gameObject);
						ChangeMaterialColor(effectColor, actorController.gameObject);
						effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
						effectInstance.transform.SetParent (actorController.transform);
					}
					if (!battleTitleShown) {
						if (actorController.board.battleEffectMessage != null) {
							GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
							message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_BUR";
							message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
							message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
							message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
							message1.transform.rotation = actorController.board.transform.rotation;
							message1.transform.SetParent (actorController.board.transform);
							Destroy (message1, 3f);
						}

						battleTitleShown = true;
					}
					if (actorController != null && actorController.board != null && actorController.board.boardMode == BoardController.syncMode.Off
						&& actorController.board.GCP != null && !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
						// This branch tests hp > 0 while the subtraction floors at 1, so a
						// character at 1 hp keeps the burn running until end or a stop.
						if (user.hp > 0f) {
							//si se agota el tiempo, se le hace daño y reinicia el contador
							if (currentTime >= nextTick) {
								nextTick = currentTime + tickFrequency;
								user.hp = System.Math.Max (user.hp - Mathf.RoundToInt (damagePerTick), 1f);
								TMPro.TMP_ColorGradient gradientCase = null;
								actorController.board.showNumbersSprite (damagePerTick, actorController.transform.position, false,false, gradientCase);
							}
							if (user.hp <= 0f) {
								break;
							}
							//Bucle, el estado se ejecuta hasta que se acabe el tiempo o te mueras
							currentTime = Time.time;
							yield return null;
						} else {
							break;
						}
					} else {
						// Paused, synced or victory frames push end and nextTick forward by the
						// frame time, so the burn's remaining length is kept.
						end = end + Time.deltaTime;
						nextTick = nextTick + Time.deltaTime;
						currentTime = Time.time;
						yield return null;
					}
				} else {
					yield return null;
				}
			} else { //Si estamos en el mapa mundo la animación de envenenado o quemadura irá en los personajes 3D
				if (currentState != FSM.State.NodeWorld) {
					currentState = FSM.State.NodeWorld;
					particleEffect = null;
				}
				if (worldEffectInstance == null) {
					particleEffect = myVFX.burnWorldVFX;
					Color effectColor = myVFX.burnColor;
					if (particleEffect != null) {
						PCController pcControllerCase = GameObject.FindGameObjectWithTag ("Player").GetComponent<PCController> ();
						GameObject caseGalina = null;
						switch (actor.tag) {
						case "Galina":
							caseGalina = pcControllerCase.galina;
							break;
						case "Stalos":
							caseGalina = pcControllerCase.stalos;
							break;
						case "Berani":
							caseGalina = pcControllerCase.berani;
							break;
						}
						worldEffectInstance = Instantiate (particleEffect, caseGalina.transform.position, Quaternion.identity);
						worldInitialColors = GetInitialColors (caseGalina);
						ChangeMaterialColor(effectColor, caseGalina);
						worldEffectInstance.transform.SetParent (caseGalina.transform);
					}
				}
				if (GameInfo.current.currentTurn > startingTurn) {
					// In the world a character already at 0 hp is set to 1 and the burn ends.
					if (user.hp > 0f) {
						//si se pasa el tiempo, se le hace daño y reinicia el contador
						user.hp = System.Math.Max (user.hp - Mathf.RoundToInt (damagePerTick), 0f);
					} else {
						user.hp = 1f; //Como el estado alterado quemadura te puede matar en combate en overworld estará dormido
						break;
					}
					if (numberOfTurns > 0) {
						// Same turns-left recount as the poison path; a result of 0 or less ends
						// the burn.
						numberOfTurns = (int)Mathf.Ceil ((end - currentTime) / 10f);
					}
					if (numberOfTurns <= 0) {
						break;
					}
					startingTurn = GameInfo.current.currentTurn;
					currentTime += 10;
				}
				yield return null;
			}
		}
		// Same cleanup as the poison path: both particle slots, colours for the current state,
		// then the flag and handle.
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		if (worldEffectInstance != null) {
			Destroy (worldEffectInstance);
		}
		if (FSM.currentState.current == FSM.State.Battle) {
			if (battleInitialColors != null && actorController != null) {
				ResetMaterialColor (battleInitialColors, actorController.gameObject);
			} else if (actorController != null) {
				ResetMaterialColor (ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ().noCondsColor, actorController.gameObject);
			}
		} else {
			PCController pcControllerCase = GameObject.FindGameObjectWithTag ("Player").GetComponent<PCController> ();
			GameObject caseGalina = null;
			switch (actor.tag) {
			case "Galina":
				caseGalina = pcControllerCase.galina;
				break;
			case "Stalos":
				caseGalina = pcControllerCase.stalos;
				break;
			case "Berani":
				caseGalina = pcControllerCase.berani;
				break;
			}
			if (caseGalina != null && worldInitialColors != null) {
				ResetMaterialColor (worldInitialColors, caseGalina);
			} else if (caseGalina != null) {
				ResetMaterialColor (ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ().noCondsColor, caseGalina);
			}
		}
		stopBurn = false;
		burn = null;
	}
	IEnumerator StateSlowed(CharacterStats user, int power, float timeInSeconds) {
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		bool battleTitleShown = false;
		// The amount removed is speed minus power, at least 1, rather than power itself. Example:
		// speed 8 and power 3 remove 5; power 10 gives -2, raised to 1. The same amount is added
		// back on exit, so the stat returns exactly to where it was.
		int speedChanged = System.Math.Max (1, user.speed - power);

		while (Time.timeScale == 0f) {
			yield return null;
		}
		user.tempStats.speed -= speedChanged;
		// If the prefab is null on a frame, the loop re-reads it from myVFX and tries again on the
		// next frame.
		GameObject particleEffect = myVFX.slowVFX;
		// Battle-only: the loop needs actorController, board and GCP, so it ends once Update
		// clears the controller outside battle.
		while (inmune == null && (currentTime < end && (!stopSlow && (actorController != null && actorController.board != null && actorController.board.GCP != null)))) {
			if (effectInstance == null && actorController != null) {
				if (particleEffect != null) {
					effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.transform);
				} else {
					particleEffect = myVFX.slowVFX;
				}
			}
			// Slow's message uses gradient 1 instead of 0.
			if (!battleTitleShown) {
				if (actorController.board.battleEffectMessage != null) {
					GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_SLO";
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [1];
					message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
					message1.transform.rotation = actorController.board.transform.rotation;
					message1.transform.SetParent (actorController.board.transform);
					Destroy (message1, 3f);
				}
				battleTitleShown = true;
			}
			// While synced, in victory mode or paused, end moves so the remaining time stays the
			// same. Example: end 20 and last frame at 15 leave 5 s; a paused frame at 15.02 sets
			// end to 20.02, still 5 s left.
			if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off
				&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
				currentTime = Time.time;
				yield return null;
			} else {
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}
		}

		// Added back after the loop however it exits, including when actorController turns null.
		user.tempStats.speed += speedChanged;
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		stopSlow = false;
		slow = null;
	}
	IEnumerator StateStunned(CharacterStats user, float timeInSeconds) {
		// Stun locks control and plays the stun animation, ends early when the controller's
		// lastTimeDamaged changes, and grants 3 s of stunInmunity when it ends.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		Color[] battleInitialColors = null;
		bool battleTitleShown = false;
		isStunned = true;
		// Read before the timeScale wait, so actorController must be non-null when stun is
		// applied; a hit during that wait also counts as a change.
		float lastTimeDamaged = actorController.lastTimeDamaged;
		while (Time.timeScale == 0f) {
			yield return null;
		}
		// Animator setup: Stun bool on, StartStun trigger, Skill set to -1, and Token set to -1
		// only when typeCharacter is "P".
		actorController.moving.controllableCharacter = false;
		actorController.animador.SetBool ("Stun", true);
		actorController.animador.SetTrigger ("StartStun");
		GameObject particleEffect = myVFX.stunVFX;
		actorController.animador.SetInteger("Skill", -1);
		if (actorController.typeCharacter == "P") {
			actorController.animador.SetInteger ("Token", -1);
		}
		while (inmune == null && (!stopStun && (currentTime < end && (actorController != null && actorController.board != null && actorController.board.GCP != null)))) {
			// Setting the flag here ends the loop at its next condition check, one frame later,
			// and sends it through the normal cleanup.
			if (lastTimeDamaged != actorController.lastTimeDamaged) {
				stopStun = true;
			}
			// Boss characters are not tinted; the others have their colours captured once and are
			// repainted every frame with LerpColorLoop.
			if (!actorController.boss) {
				if (battleInitialColors == null) battleInitialColors = GetInitialColors (actorController.gameObject);
				ChangeMaterialColor(LerpColorLoop (myVFX.stunColor1, myVFX.stunColor1, 2f), actorController.gameObject);
			}
			if (effectInstance == null && actorController != null) {
				if (particleEffect != null) {
					// Stun particles are placed on and parented to CharacterSMR.characterHead
					// rather than the root.
					effectInstance = Instantiate (particleEffect, actorController.GetComponent<CharacterSMR> ().characterHead.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.GetComponent<CharacterSMR> ().characterHead);
				} else {
					particleEffect = myVFX.stunVFX;
				}
			}
			if (!battleTitleShown) {
				if (actorController.board.battleEffectMessage != null) {
					GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_STU";
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
					message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
					message1.transform.rotation = actorController.board.transform.rotation;
					message1.transform.SetParent (actorController.board.transform);
					Destroy (message1, 3f);
				}
				battleTitleShown = true;
			}
			if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
				&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
				currentTime = Time.time;
				yield return null;
			} else {
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}
		}

		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		// Restores the captured colours, or paints noCondsColor on every mesh when none were
		// captured, as for bosses.
		if (battleInitialColors != null && actorController != null) {
			ResetMaterialColor (battleInitialColors, actorController.gameObject);
		} else if (actorController != null) {
			ResetMaterialColor (ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ().noCondsColor, actorController.gameObject);
		}
		// isStunned and control come back however the stun ends; the animator's Stun bool is
		// cleared, but the Skill and Token values set at start are not changed here.
		isStunned = false;
		if (actorController != null) {
			actorController.animador.SetBool("Stun", false);
			actorController.moving.controllableCharacter = true;
		}
		// Starts the 3 s stun immunity that Update counts down.
		SetStunInmunity (3f);
		stopStun = false;
		stun = null;
	}
	IEnumerator StateParalized(CharacterStats user, float tickInSeconds, float tickDuration, float timeInSeconds){
		// Nullify tints and marks the character without changing stats. It ends when time runs
		// out, when isStunned turns true, on stopNull or on immunity, and its loop needs
		// actorController non-null even in the world branch.
		float currentTime = Time.time;
		float nextParalization = currentTime + tickInSeconds;
		float end = currentTime + timeInSeconds;
		bool battleTitleShown = false;
		Color[] battleInitialColors = null;
		Color[] worldInitialColors = null;
		int startingTurn = GameInfo.current.currentTurn;
		// In the world the timer moves 5 s per turn. Example: 12 s gives ceil(12/5) = 3; after
		// each turn the timer reads t0 + 5, t0 + 10, t0 + 15, and the third turn computes
		// ceil(-3/5) = 0 and breaks.
		int numberOfTurns = Mathf.CeilToInt (timeInSeconds / 5f);

		while (Time.timeScale == 0f) {
			yield return null;
		}
		// This prefab is used until a state switch nulls it; the null then lets the next frame
		// load the prefab for the new state.
		GameObject particleEffect = myVFX.paralizeBattleVFX;
		while (inmune == null && (currentTime < end && (!isStunned && !stopNull) && actorController != null)) {
			if (FSM.currentState.current == FSM.State.Battle) {
				if (currentState != FSM.State.Battle) {
					currentState = FSM.State.Battle;
					particleEffect = null;
				}
				if (effectInstance == null && actorController != null) {
					if (particleEffect != null) {
						battleInitialColors = GetInitialColors (actorController.gameObject);
						ChangeMaterialColor(myVFX.paralizeColor, actorController.gameObject);
						effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
						effectInstance.transform.SetParent (actorController.transform);
					} else {
						particleEffect = myVFX.paralizeBattleVFX;
					}
				}
				if (!battleTitleShown) {
					if (actorController.board.battleEffectMessage != null) {
						GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_NUL";
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
						message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
						message1.transform.rotation = actorController.board.transform.rotation;
						message1.transform.SetParent (actorController.board.transform);
						Destroy (message1, 3f);
					}
					battleTitleShown = true;
				}
				if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
					&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
					currentTime = Time.time;
					yield return null;
				} else {
					end = Time.time + (end - currentTime);
					currentTime = Time.time;
					yield return null;
				}
			} else {
				// Switching to the world nulls the prefab so the next frame loads paralizeWorldVFX
				// through the else branch below.
				if (currentState != FSM.State.NodeWorld) {
					currentState = FSM.State.NodeWorld;
					particleEffect = null;
				}
				if (worldEffectInstance == null) {
					if (particleEffect != null) {
						PCController pcControllerCase = GameObject.FindGameObjectWithTag ("Player").GetComponent<PCController> ();
						GameObject caseGalina = null;
						switch (actor.tag) {
						case "Galina":
							caseGalina = pcControllerCase.galina;
							break;
						case "Stalos":
							caseGalina = pcControllerCase.stalos;
							break;
						case "Berani":
							caseGalina = pcControllerCase.berani;
							break;
						}
						worldInitialColors = GetInitialColors (caseGalina);
						ChangeMaterialColor(myVFX.paralizeColor, caseGalina);
						worldEffectInstance = Instantiate (particleEffect, caseGalina.transform.position, Quaternion.identity);
						worldEffectInstance.transform.SetParent (caseGalina.transform);
					} else {
						particleEffect = myVFX.paralizeWorldVFX;
					}
				}
				// Turns count only while numberOfTurns is still positive; each advance moves the
				// timer 5 s.
				if (GameInfo.current.currentTurn > startingTurn && numberOfTurns > 0) {
					startingTurn = GameInfo.current.currentTurn;
					currentTime += 5;
					numberOfTurns = Mathf.CeilToInt ((end - currentTime) / 5f);
					if (numberOfTurns <= 0) {
						break;
					}
				}
				yield return null;
			}
		}
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		if (worldEffectInstance != null) {
			Destroy (worldEffectInstance);
		}
		if (FSM.currentState.current == FSM.State.Battle) {
			if (battleInitialColors != null && actorController != null) {
				ResetMaterialColor (battleInitialColors, actorController.gameObject);
			} else if (actorController != null) {
				ResetMaterialColor (ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ().noCondsColor, actorController.gameObject);
			}
		} else {
			PCController pcControllerCase = GameObject.FindGameObjectWithTag ("Player").GetComponent<PCController> ();
			GameObject caseGalina = null;
			switch (actor.tag) {
			case "Galina":
				caseGalina = pcControllerCase.galina;
				break;
			case "Stalos":
				caseGalina = pcControllerCase.stalos;
				break;
			case "Berani":
				caseGalina = pcControllerCase.berani;
				break;
			}
			if (caseGalina != null && worldInitialColors != null) {
				ResetMaterialColor (worldInitialColors, caseGalina);
			} else if (caseGalina != null) {
				ResetMaterialColor (ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ().noCondsColor, caseGalina);
			}
		}
		stopNull = false;
		nullified = null;
	}
	IEnumerator StateFrozen(CharacterStats user, float timeInSeconds){
		// Battle-only freeze: appends myVFX.frozenMaterial to every skinned mesh, stops the
		// animator and locks control. Outside battle the loop sets stopFreeze and ends.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		bool battleTitleShown = false;
		int startingTurn = GameInfo.current.currentTurn;
		int numberOfTurns = Mathf.CeilToInt (timeInSeconds / 5f);

		while (Time.timeScale == 0f) {
			yield return null;
		}
		// particleEffect here is a Material added as an extra slot, not a prefab to spawn.
		Material particleEffect = myVFX.frozenMaterial;
		Debug.Log ("FROZEN START");
		while (inmune == null && (currentTime < end && !stopFreeze && actorController != null && actorController.board != null && actorController.board.GCP != null)) {
			if (FSM.currentState.current == FSM.State.Battle) {
				if (currentState != FSM.State.Battle) {
					currentState = FSM.State.Battle;
				}
				// frozenEffectInstance is both the applied marker and the anchor cleanup uses to
				// find the meshes.
				if (frozenEffectInstance == null && actorController != null) {
					if (frozenEffectInstance == null) {
						if (particleEffect != null) {
							frozenEffectInstance = new GameObject ();
							frozenEffectInstance.transform.SetParent (actorController.transform);
							CharacterSMR meshCollector = actorController.gameObject.GetComponent<CharacterSMR> ();
							foreach (SkinnedMeshRenderer mesh in meshCollector.skinnedMeshes) {
								if (mesh != null) {
									// Each mesh gets a new array one longer, with the frozen
									// material last. Cleanup drops the last slot, so it relies on
									// that slot still holding the frozen material.
									Material[] materials = new Material[mesh.materials.Length + 1];
									for (int i = 0; i < mesh.materials.Length; i++) {
										materials [i] = mesh.materials [i];
									}
									materials [materials.Length - 1] = particleEffect;
									mesh.materials = materials;
								}
							}
							// Animator speed 0 holds the current pose; cleanup sets it back to 1.
							actorController.animador.speed = 0;
						}
						Debug.Log ("FROZEN HECHO");
					}
				}
				if (!battleTitleShown) {
					if (actorController.board.battleEffectMessage != null) {
						GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_FRO";
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
						message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
						message1.transform.rotation = actorController.board.transform.rotation;
						message1.transform.SetParent (actorController.board.transform);
						Destroy (message1, 3f);
					}
					battleTitleShown = true;
				}
				if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
					&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
					// Control is locked only on unpaused frames; during pause it keeps its last
					// value.
					actorController.moving.controllableCharacter = false;
					currentTime = Time.time;
					yield return null;
				} else {
					end = Time.time + (end - currentTime);
					currentTime = Time.time;
					yield return null;
				}
			} else {
				// Leaving battle ends the freeze; the cleanup below then removes the material and
				// restarts the animator.
				stopFreeze = true;
			}
		}

		if (actorController != null) {
			actorController.moving.controllableCharacter = true;
		}
		if (frozenEffectInstance != null) {
			// Finds CharacterSMR and the controller through the marker's parent, so the undo works
			// even after actorController has been cleared.
			CharacterSMR meshCollector = frozenEffectInstance.GetComponentInParent<CharacterSMR> ();
			frozenEffectInstance.GetComponentInParent<CharacterController> ().animador.speed = 1;
			foreach (SkinnedMeshRenderer mesh in meshCollector.skinnedMeshes) {
				if (mesh != null) {
					// Copies every slot but the last back, which removes the appended frozen
					// material.
					Material[] materials = new Material[mesh.materials.Length - 1];
					for (int i = 0; i < mesh.materials.Length - 1; i++) {
						materials [i] = mesh.materials [i];
					}
					mesh.materials = materials;
				}
			}
			Destroy (frozenEffectInstance);
		}
		stopFreeze = false;
		freeze = null;
	}
	IEnumerator StateSickness(CharacterStats user, int power, float timeInSeconds) {
		// Lowers tempStats.attack by power for the duration and tints the character with
		// enfermedadColor; it runs in battle only, like slow.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		Color[] battleInitialColors = null;
		bool battleTitleShown = false;

		while (Time.timeScale == 0f) {
			yield return null;
		}
		GameObject particleEffect = myVFX.sickVFX;
		// Applied after the timeScale wait and undone after the loop, so the net change is zero
		// once the effect ends.
		user.tempStats.attack -= power;
		while (inmune == null && (currentTime < end && !stopSickness && actorController != null && actorController.board != null && actorController.board.GCP != null)) {
			if (effectInstance == null && actorController != null) {
				if (effectInstance == null) {
					if (particleEffect != null) {
						battleInitialColors = GetInitialColors (actorController.gameObject);
						ChangeMaterialColor(myVFX.enfermedadColor, actorController.gameObject);
						effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
						effectInstance.transform.SetParent (actorController.transform);
					} else {
						particleEffect = myVFX.sickVFX;
					}
				}
			}
			if (!battleTitleShown) {
				if (actorController.board.battleEffectMessage != null) {
					GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_SIC";
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
					message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
					message1.transform.rotation = actorController.board.transform.rotation;
					message1.transform.SetParent (actorController.board.transform);
					Destroy (message1, 3f);
				}
				battleTitleShown = true;
			}
			if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
				&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
				currentTime = Time.time;
				yield return null;
			} else {
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}
		}

		user.tempStats.attack += power;
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		if (battleInitialColors != null && actorController != null) {
			ResetMaterialColor (battleInitialColors, actorController.gameObject);
		} else if (actorController != null) {
			ResetMaterialColor (ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ().noCondsColor, actorController.gameObject);
		}
		stopSickness = false;
		sick = null;
	}
	IEnumerator StateWeakness(CharacterStats user, int power, float timeInSeconds){
		// Lowers tempStats.defense by power for the duration, with particles but no tint; it runs
		// in battle only.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		bool battleTitleShown = false;

		while (Time.timeScale == 0f) {
			yield return null;
		}
		GameObject particleEffect = myVFX.weakVFX;
		// Undone after the loop by the same power, whatever ends it.
		user.tempStats.defense -= power;
		while (inmune == null && (currentTime < end && !stopWeakness && actorController != null && actorController.board != null && actorController.board.GCP != null)) {
			if (effectInstance == null && actorController != null) {
				if (particleEffect != null) {
					effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.transform);
				} else {
					particleEffect = myVFX.weakVFX;
				}
			}
			if (!battleTitleShown) {
				if (actorController.board.battleEffectMessage != null) {
					GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_WEA";
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
					message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
					message1.transform.rotation = actorController.board.transform.rotation;
					message1.transform.SetParent (actorController.board.transform);
					Destroy (message1, 3f);
				}
				battleTitleShown = true;
			}
			if (actorController != null && actorController.board != null && actorController.board.boardMode == BoardController.syncMode.Off 
				&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
				currentTime = Time.time;
				yield return null;
			} else {
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}
		}
		user.tempStats.defense += power;
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		stopWeakness = false;
		weak = null;
	}
	IEnumerator StateBlind(CharacterStats user, int power, float timeInSeconds){
		// Lowers tempStats.aim by power. In battle it paints the character white and puts
		// blindBattleVFX on the head; in the world it does the same on the world model with
		// blindWorldVFX.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		Color[] battleInitialColors = null;
		Color[] worldInitialColors = null;
		bool battleTitleShown = false;
		int startingTurn = GameInfo.current.currentTurn;
		// World timer: 5 s per turn, but turns counted in tens. Example: 20 s gives 2; after each
		// turn the timer reads t0 + 5, +10, +15, +20 with counts ceil(15/10) = 2, 1, 1, then 0,
		// breaking on the fourth turn.
		int numberOfTurns = Mathf.CeilToInt (timeInSeconds / 10f);

		while (Time.timeScale == 0f) {
			yield return null;
		}
		GameObject particleEffect = myVFX.blindBattleVFX;
		user.tempStats.aim -= power;
		while (inmune == null && (currentTime < end && !stopBlind)) {
			// Si estamos en combate, el personaje aparece con este aspecto
			if (FSM.currentState.current == FSM.State.Battle) {
				if (currentState != FSM.State.Battle) {
					currentState = FSM.State.Battle;
					particleEffect = null;
				}
				if (actorController != null) {
					if (effectInstance == null && actorController != null) {
						if (particleEffect != null) {
							battleInitialColors = GetInitialColors (actorController.gameObject);
							ChangeMaterialColor(Color.white, actorController.gameObject);
							effectInstance = Instantiate (particleEffect, actorController.gameObject.GetComponent<CharacterSMR> ().characterHead.position, actorController.gameObject.GetComponent<CharacterSMR> ().characterHead.rotation);
							effectInstance.transform.SetParent (actorController.gameObject.GetComponent<CharacterSMR> ().characterHead);
						} else {
							particleEffect = myVFX.blindBattleVFX;
						}
					}
					if (!battleTitleShown) {
						if (actorController.board.battleEffectMessage != null) {
							GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
							message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_BLI";
							message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
							// Blind's message uses gradient 5.
							message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [5];
							message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
							message1.transform.rotation = actorController.board.transform.rotation;
							message1.transform.SetParent (actorController.board.transform);
							Destroy (message1, 3f);
						}
						battleTitleShown = true;
					}
					if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
						&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
						currentTime = Time.time;
						yield return null;
					} else {
						end = Time.time + (end - currentTime);
						currentTime = Time.time;
						yield return null;
					}
				} else {
					yield return null;
				}
			} else { //Si estamos en el mapa mundo la animación de envenenado o quemadura irá en los personajes 3D

				if (currentState != FSM.State.NodeWorld) {
					currentState = FSM.State.NodeWorld;
					particleEffect = null;
				}
				if (worldEffectInstance == null) {
					if (particleEffect != null) {
						PCController pcControllerCase = GameObject.FindGameObjectWithTag ("Player").GetComponent<PCController> ();
						GameObject caseGalina = null;
						switch (actor.tag) {
						case "Galina":
							caseGalina = pcControllerCase.galina;
							break;
						case "Stalos":
							caseGalina = pcControllerCase.stalos;
							break;
						case "Berani":
							caseGalina = pcControllerCase.berani;
							break;
						}
						worldInitialColors = GetInitialColors (caseGalina);
						ChangeMaterialColor(Color.white, caseGalina);
						// Instantiates blindWorldVFX directly; particleEffect only marks that the
						// first frame after the switch, which loaded it, has passed.
						worldEffectInstance = Instantiate (myVFX.blindWorldVFX, caseGalina.GetComponent<CharacterSMR> ().characterHead.position, caseGalina.GetComponent<CharacterSMR> ().characterHead.rotation);
						worldEffectInstance.transform.SetParent (caseGalina.GetComponent<CharacterSMR> ().characterHead);
					} else {
						particleEffect = myVFX.blindWorldVFX;
					}
				}
				if (GameInfo.current.currentTurn > startingTurn && numberOfTurns > 0) {
					startingTurn = GameInfo.current.currentTurn;
					currentTime += 5;
					numberOfTurns = Mathf.CeilToInt ((end - currentTime) / 10f);
					if (numberOfTurns <= 0) {
						break;
					}
				}
				yield return null;
			}
		}
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		if (worldEffectInstance != null) {
			Destroy (worldEffectInstance);
		}
		// aim is restored whether the loop ended in battle or in the world.
		user.tempStats.aim += power;
		if (FSM.currentState.current == FSM.State.Battle) {
			if (battleInitialColors != null && actorController != null) {
				ResetMaterialColor (battleInitialColors, actorController.gameObject);
			} else if (actorController != null) {
				ResetMaterialColor (ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ().noCondsColor, actorController.gameObject);
			}
		} else {
			PCController pcControllerCase = GameObject.FindGameObjectWithTag ("Player").GetComponent<PCController> ();
			GameObject caseGalina = null;
			switch (actor.tag) {
			case "Galina":
				caseGalina = pcControllerCase.galina;
				break;
			case "Stalos":
				caseGalina = pcControllerCase.stalos;
				break;
			case "Berani":
				caseGalina = pcControllerCase.berani;
				break;
			}
			if (caseGalina != null && worldInitialColors != null) {
				ResetMaterialColor (worldInitialColors, caseGalina);
			} else if (caseGalina != null) {
				ResetMaterialColor (ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ().noCondsColor, caseGalina);
			}
		}
		stopBlind = false;
		blind = null;
	}
	IEnumerator StateExhaustion(CharacterStats user, int power, float timeInSeconds) {
		// Lowers tempStats.technique by power for the duration in battle; StopAllHarmfulEffects
		// and restitution immunity treat it as harmful.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		bool battleTitleShown = false;

		while (Time.timeScale == 0f) {
			yield return null;
		}
		GameObject particleEffect = myVFX.exhaustedVFX;
		user.tempStats.technique -= power;
		while (inmune == null && (currentTime < end && !stopExhaustion && actorController != null && actorController.board != null && actorController.board.GCP != null)) {
			if (effectInstance == null && actorController != null) {
				if (particleEffect != null) {
					effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.transform);
				} else {
					// Falls back to weakVFX when exhaustedVFX is null on a frame.
					particleEffect = myVFX.weakVFX;
				}
			}
			if (!battleTitleShown) {
				if (actorController.board.battleEffectMessage != null) {
					GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_EXH";
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
					message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
					message1.transform.rotation = actorController.board.transform.rotation;
					message1.transform.SetParent (actorController.board.transform);
					Destroy (message1, 3f);
				}
				battleTitleShown = true;
			}
			if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
				&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
				currentTime = Time.time;
				yield return null;
			} else {
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}
		}

		user.tempStats.technique += power;
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		stopExhaustion = false;
		exhaustion = null;
	}
	IEnumerator StateRecovery(CharacterStats user, float healPerTick, float tickFrequency, float timeInSeconds){
		// Heals rounded healPerTick every tickFrequency seconds in battle, capped at hpMax, and
		// ends as soon as hp reaches hpMax. In the world it heals once per turn with the same 10 s
		// per turn timer as burn.
		float currentTime = Time.time;
		float nextTick = currentTime + tickFrequency;
		bool battleTitleShown = false;
		int startingTurn = GameInfo.current.currentTurn;
		int numberOfTurns = Mathf.CeilToInt (timeInSeconds / 10f);
		float end = currentTime + timeInSeconds;

		while (Time.timeScale == 0f) {
			yield return null;
		}
		//Mientras no paren este estado alterado se ejecutará
		while (currentTime < end && (!stopRecovery && actorController != null && actorController.board != null && actorController.board.GCP != null)) {
			GameObject particleEffect;
			// Si estamos en combate, el personaje aparece con este aspecto
			if (FSM.currentState.current == FSM.State.Battle) {
				if (currentState != FSM.State.Battle) {
					currentState = FSM.State.Battle;
					particleEffect = null;

				}
				particleEffect = myVFX.recoveryBattleVFX;
				if (effectInstance == null && actorController != null && particleEffect != null) {
					effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.transform);
				} 
				if (!battleTitleShown) {
					if (actorController.board.battleEffectMessage != null) {
						GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_REC";
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
						message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
						message1.transform.rotation = actorController.board.transform.rotation;
						message1.transform.SetParent (actorController.board.transform);
						Destroy (message1, 3f);
					}
					battleTitleShown = true;
				}
				if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off
					&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
					if (user.hp > 0f) {
						if (currentTime >= nextTick) {
							nextTick = currentTime + tickFrequency;
							// Example: hp 90, hpMax 100 and healPerTick 15 give min(105, 100) =
							// 100, and the check below ends the effect on the same frame.
							user.hp = System.Math.Min (user.hp + Mathf.RoundToInt (healPerTick), user.hpMax);
							actorController.board.showNumbersSprite (healPerTick, actorController.transform.position, false,false, null);
						}
						if (user.hp >= user.hpMax) {
							user.hp = user.hpMax;
							break;
						}
						//Bucle, el estado se ejecuta hasta que se acabe el tiempo o te mueras
						currentTime = Time.time;
						yield return null;
					} else {
						// A character at 0 hp in battle ends the recovery without healing.
						break;
					}
				} else {
					end = end + Time.deltaTime;
					nextTick = nextTick + Time.deltaTime;
					currentTime = Time.time;
					yield return null;
				}
			} else { //Si estamos en el mapa mundo la animación irá en los personajes 3D

				if (currentState != FSM.State.NodeWorld) {
					currentState = FSM.State.NodeWorld;
					particleEffect = null;
				}
				if (worldEffectInstance == null) {
					particleEffect = myVFX.recoveryWorldVFX;
					if (particleEffect != null) {
						PCController pcControllerCase = GameObject.FindGameObjectWithTag ("Player").GetComponent<PCController> ();
						GameObject caseGalina = null;
						switch (actor.tag) {
						case "Galina":
							caseGalina = pcControllerCase.galina;
							break;
						case "Stalos":
							caseGalina = pcControllerCase.stalos;
							break;
						case "Berani":
							caseGalina = pcControllerCase.berani;
							break;
						}
						worldEffectInstance = Instantiate (particleEffect, caseGalina.transform.position, Quaternion.identity);
						worldEffectInstance.transform.SetParent (caseGalina.transform);
					} 
				}
				if (GameInfo.current.currentTurn > startingTurn) {
					if (user.hp > 0f) {
						user.hp = System.Math.Min (user.hp + Mathf.RoundToInt (healPerTick), user.hpMax);
					} else {
						// In the world, a character found at 0 hp is set to full hp and the
						// recovery ends.
						user.hp = user.hpMax;
						break;
					}
					// Turns-left recount as in burn: ceil of the remaining timer over 10, ending
					// at 0.
					if (numberOfTurns > 0) {
						numberOfTurns = (int)Mathf.Ceil ((end - currentTime) / 10f);
					}
					if (numberOfTurns <= 0) {
						break;
					}
					startingTurn = GameInfo.current.currentTurn;
					currentTime += 10;
				}
				yield return null;
			}
		}
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		if (worldEffectInstance != null) {
			Destroy (worldEffectInstance);
		}
		stopRecovery = false;
		recovery = null;
	}
	IEnumerator StateFocus(CharacterStats user, float power, float timeInSeconds){
		// Raises tempStats.RT_energy by power, a float here, for the duration; it shows particles
		// in battle or on the world model and removes the same amount at the end.
		float currentTime = Time.time;
		bool battleTitleShown = false;
		int startingTurn = GameInfo.current.currentTurn;
		int numberOfTurns = Mathf.CeilToInt (timeInSeconds / 10f);
		float end = currentTime + timeInSeconds;

		while (Time.timeScale == 0f) {
			yield return null;
		}
		// Added after the timeScale wait and removed after the loop, so the net change is zero
		// once the effect ends.
		user.tempStats.RT_energy += power;
		//Mientras no paren este estado alterado se ejecutará
		while (currentTime < end && !stopFocus && actorController != null && actorController.board != null && actorController.board.GCP != null) {
			GameObject particleEffect;
			// Si estamos en combate, el personaje aparece con este aspecto
			if (FSM.currentState.current == FSM.State.Battle) {
				if (currentState != FSM.State.Battle) {
					currentState = FSM.State.Battle;
					particleEffect = null;

				}
				particleEffect = myVFX.focusBattleVFX;
				if (effectInstance == null && actorController != null && particleEffect != null) {
					effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.transform);
				} 
				if (!battleTitleShown) {
					if (actorController.board.battleEffectMessage != null) {
						GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_FOC";
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
						message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
						message1.transform.rotation = actorController.board.transform.rotation;
						message1.transform.SetParent (actorController.board.transform);
						Destroy (message1, 3f);
					}
					battleTitleShown = true;
				}
				if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
					&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
					//Bucle, el estado se ejecuta hasta que se acabe el tiempo o te mueras
					currentTime = Time.time;
				} else {
					// Paused or synced frames push end forward by the frame time, so the effect's
					// length is kept.
					end = end + Time.deltaTime;
					currentTime = Time.time;
				}
				yield return null;
			} else { //Si estamos en el mapa mundo la animación irá en los personajes 3D

				if (currentState != FSM.State.NodeWorld) {
					currentState = FSM.State.NodeWorld;
					particleEffect = null;
				}
				if (worldEffectInstance == null) {
					particleEffect = myVFX.focusWorldVFX;
					if (particleEffect != null) {
						PCController pcControllerCase = GameObject.FindGameObjectWithTag ("Player").GetComponent<PCController> ();
						GameObject caseGalina = null;
						switch (actor.tag) {
						case "Galina":
							caseGalina = pcControllerCase.galina;
							break;
						case "Stalos":
							caseGalina = pcControllerCase.stalos;
							break;
						case "Berani":
							caseGalina = pcControllerCase.berani;
							break;
						}
						worldEffectInstance = Instantiate (particleEffect, caseGalina.transform.position, Quaternion.identity);
						worldEffectInstance.transform.SetParent (caseGalina.transform);
					} 
				}
				// In the world only turns move the timer, 10 s per turn; no particles or messages
				// depend on it.
				if (GameInfo.current.currentTurn > startingTurn) {
					if (numberOfTurns > 0) {
						numberOfTurns = (int)Mathf.Ceil ((end - currentTime) / 10f);
					}
					if (numberOfTurns <= 0) {
						break;
					}
					startingTurn = GameInfo.current.currentTurn;
					currentTime += 10;
				}
				yield return null;
			}
		}
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		if (worldEffectInstance != null) {
			Destroy (worldEffectInstance);
		}
		user.tempStats.RT_energy -= power;
		stopFocus = false;
		focus = null;
	}
	IEnumerator StateVigour(CharacterStats user, int power, float timeInSeconds) {
		// Raises tempStats.attack by power for the duration in battle, then removes it.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		bool battleTitleShown = false;

		while (Time.timeScale == 0f) {
			yield return null;
		}
		GameObject particleEffect = myVFX.vigourVFX;
		user.tempStats.attack += power;
		while (currentTime < end && (!stopVigour && actorController != null && actorController.board != null && actorController.board.GCP != null)) {
			if (effectInstance == null && actorController != null) {
				if (particleEffect != null) {
					effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.transform);
				} else {
					particleEffect = myVFX.vigourVFX;
				}
			}
			if (!battleTitleShown) {
				if (actorController.board.battleEffectMessage != null) {
					GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_VIG";
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
					message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
					message1.transform.rotation = actorController.board.transform.rotation;
					message1.transform.SetParent (actorController.board.transform);
					Destroy (message1, 3f);
				}
				battleTitleShown = true;
			}
			if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
				&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
				currentTime = Time.time;
				yield return null;
			} else {
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}
		}


		user.tempStats.attack -= power;
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		stopVigour = false;
		vigour = null;
	}
	IEnumerator StateShield(CharacterStats user, int power, float timeInSeconds) {
		// Raises tempStats.defense by power for the duration in battle, then removes it.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		bool battleTitleShown = false;

		while (Time.timeScale == 0f) {
			yield return null;
		}
		GameObject particleEffect = myVFX.shieldVFX;
		user.tempStats.defense += power;
		while (currentTime < end && (!stopShield && actorController != null && actorController.board != null && actorController.board.GCP != null)) {
			if (effectInstance == null && actorController != null) {
				if (particleEffect != null) {
					effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.transform);
				} else {
					particleEffect = myVFX.shieldVFX;
				}
			}
			if (!battleTitleShown) {
				if (actorController.board.battleEffectMessage != null) {
					GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_SHI";
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
					message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
					message1.transform.rotation = actorController.board.transform.rotation;
					message1.transform.SetParent (actorController.board.transform);
					Destroy (message1, 3f);
				}
				battleTitleShown = true;
			}
			if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
				&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
				currentTime = Time.time;
				yield return null;
			} else {
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}
		}


		user.tempStats.defense -= power;
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		stopShield = false;
		shield = null;
	}
	IEnumerator StateSwiftness(CharacterStats user, int power, float timeInSeconds) {
		// Raises tempStats.speed by power; extra seconds from repeated addAlteredState calls
		// arrive through swiftnessTimeToAdd.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		bool battleTitleShown = false;

		while (Time.timeScale == 0f) {
			yield return null;
		}
		GameObject particleEffect = myVFX.swiftnessVFX;
		user.tempStats.speed += power;
		while (currentTime < end && (!stopSwiftness && actorController != null && actorController.board != null && actorController.board.GCP != null)) {
			// Folds pending extra seconds into end on the next frame and zeroes the pending amount
			// so it is added only once.
			if (swiftnessTimeToAdd > 0f) {
				end += swiftnessTimeToAdd;
				swiftnessTimeToAdd = 0f;
			}
			if (effectInstance == null && actorController != null) {
				if (particleEffect != null) {
					effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.transform);
				} else {
					particleEffect = myVFX.swiftnessVFX;
				}
			}
			if (!battleTitleShown) {
				if (actorController.board.battleEffectMessage != null) {
					GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_SWI";
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
					message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
					message1.transform.rotation = actorController.board.transform.rotation;
					message1.transform.SetParent (actorController.board.transform);
					Destroy (message1, 3f);
				}
				battleTitleShown = true;
			}
			if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
				&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
				currentTime = Time.time;
				yield return null;
			} else {
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}
		}

		user.tempStats.speed -= power;
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		stopSwiftness = false;
		swiftness = null;
	}
	IEnumerator StateLethal(CharacterStats user, int power, float timeInSeconds) {
		// Raises tempStats.critical by power for the duration in battle, then removes it.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		bool battleTitleShown = false;

		while (Time.timeScale == 0f) {
			yield return null;
		}
		GameObject particleEffect = myVFX.lethalVFX;
		user.tempStats.critical += power;
		while (currentTime < end && (!stopLethal && actorController != null && actorController.board != null && actorController.board.GCP != null)) {
			if (effectInstance == null && actorController != null) {
				if (particleEffect != null) {
					effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.transform);
				} else {
					particleEffect = myVFX.lethalVFX;
				}
			}
			if (!battleTitleShown) {
				if (actorController.board.battleEffectMessage != null) {
					GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_LET";
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
					message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
					message1.transform.rotation = actorController.board.transform.rotation;
					message1.transform.SetParent (actorController.board.transform);
					Destroy (message1, 3f);
				}
				battleTitleShown = true;
			}
			if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
				&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
				currentTime = Time.time;
				yield return null;
			} else {
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}
		}

		user.tempStats.critical -= power;
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		stopLethal = false;
		lethal = null;
	}
	IEnumerator StateAccurate(CharacterStats user, int power, float timeInSeconds) {
		// Raises tempStats.aim by power for the duration in battle, then removes it.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		bool battleTitleShown = false;

		while (Time.timeScale == 0f) {
			yield return null;
		}
		GameObject particleEffect = myVFX.accurateVFX;
		user.tempStats.aim += power;
		while (currentTime < end && (!stopAccurate && actorController != null && actorController.board != null && actorController.board.GCP != null)) {
			if (effectInstance == null && actorController != null) {
				if (particleEffect != null) {
					effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.transform);
				} else {
					particleEffect = myVFX.accurateVFX;
				}
			}
			if (!battleTitleShown) {
				if (actorController.board.battleEffectMessage != null) {
					GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_ACC";
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
					message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
					message1.transform.rotation = actorController.board.transform.rotation;
					message1.transform.SetParent (actorController.board.transform);
					Destroy (message1, 3f);
				}
				battleTitleShown = true;
			}
			if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
				&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
				currentTime = Time.time;
				yield return null;
			} else {
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}
		}


		user.tempStats.aim -= power;
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		stopAccurate = false;
		accurate = null;
	}
	IEnumerator StateTalent(CharacterStats user, int power, float timeInSeconds) {
		// Raises tempStats.technique by power for the duration in battle, then removes it.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		bool battleTitleShown = false;

		while (Time.timeScale == 0f) {
			yield return null;
		}
		GameObject particleEffect = myVFX.talentVFX;
		user.tempStats.technique += power;
		while (currentTime < end && (!stopTalent && actorController != null && actorController.board != null && actorController.board.GCP != null)) {
			if (effectInstance == null && actorController != null) {
				if (particleEffect != null) {
					effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.transform);
				} else {
					particleEffect = myVFX.talentVFX;
				}
			}
			if (!battleTitleShown) {
				if (actorController.board.battleEffectMessage != null) {
					GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_TAL";
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
					message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
					message1.transform.rotation = actorController.board.transform.rotation;
					message1.transform.SetParent (actorController.board.transform);
					Destroy (message1, 3f);
				}
				battleTitleShown = true;
			}
			if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
				&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
				currentTime = Time.time;
				yield return null;
			} else {
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}
		}

		user.tempStats.technique -= power;
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		stopTalent = false;
		talent = null;
	}
	IEnumerator StateInmune(CharacterStats user, float timeInSeconds){
		// Sets actorController.inmune for the duration, and the non-null handle also ends the
		// harmful loops. Pause here checks only gamePaused, not board sync or victory mode.
		float currentTime = Time.time;
		bool battleTitleShown = false;
		int startingTurn = GameInfo.current.currentTurn;
		int numberOfTurns = Mathf.CeilToInt (timeInSeconds / 10f);
		float end = currentTime + timeInSeconds;

		while (Time.timeScale == 0f) {
			yield return null;
		}
		if (actorController != null) {
			// While this handle runs, InmunityControl leaves the controller flag alone.
			actorController.inmune = true;
		}
		//Mientras no paren este estado alterado se ejecutará
		while (currentTime < end && (!stopInmune && actorController != null && actorController.board != null && actorController.board.GCP != null)) {
			// Si estamos en combate, el personaje aparece con este aspecto
			if (FSM.currentState.current == FSM.State.Battle) {
				GameObject particleEffect;
				if (currentState != FSM.State.Battle) {
					currentState = FSM.State.Battle;
					particleEffect = null;
				}
				particleEffect = myVFX.inmuneBattleVFX;
				if (effectInstance == null && actorController != null && particleEffect != null) {
					effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.transform);
				} 
				if (!battleTitleShown) {
					if (actorController.board.battleEffectMessage != null) {
						GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_INM";
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
						message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
						message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
						message1.transform.rotation = actorController.board.transform.rotation;
						message1.transform.SetParent (actorController.board.transform);
						Destroy (message1, 3f);
					}
					battleTitleShown = true;
				}
				// Only gamePaused stretches end; synced or victory frames still count down.
				if (actorController != null && !actorController.board.GCP.gamePaused) {
					//Bucle, el estado se ejecuta hasta que se acabe el tiempo o te mueras
					currentTime = Time.time;
				} else if (actorController != null) {
					end = end + Time.deltaTime;
					currentTime = Time.time;
				} else {
					currentTime = end;
				}
				yield return null;
			} else {
				// Outside battle the timer is not updated, so time there does not count, and the
				// loop still needs actorController, which Update clears outside battle.
				yield return null;
			}
		}
		// The flag is cleared on any exit, including a stop through stopEffect(inmune).
		if (actorController != null) {
			actorController.inmune = false;
		}
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		stopInmune = false;
		inmune = null;
	}
	IEnumerator StateDischarge(CharacterStats user, float timeInSeconds) {
		// While active, each unpaused frame compares the 3x3 ring of same-kind tiles around the
		// character with the previous frame and hurts the newcomers. It ends on time, on its stop
		// flag, when the board or controller is gone, or on moving.death.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		bool battleTitleShown = false;
		float ticks = 500f/1000f;
		// Starts as an all-default 4x3 matrix: rows 0 to 2 by columns 0 to 2 mirror the
		// neighbourhood, and [3, 0].attack is the flag that anything is marked to hit.
		DischargeMatrixElement[,] targetTiles = new DischargeMatrixElement[4,3];

		while (Time.timeScale == 0f) {
			yield return null;
		}
		GameObject particleEffect = myVFX.dischargeVFX;
		while (currentTime < end && (!stopDischarge && actorController != null && actorController.board != null && actorController.board.GCP != null && !actorController.moving.death)) {
			if (effectInstance == null && actorController != null) {
				if (particleEffect != null) {
					effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.transform);
					// Binds the particle shape to the first skinned mesh so the effect follows the
					// body, when CharacterSMR has any meshes.
					if (actorController.gameObject.GetComponent<CharacterSMR> ().skinnedMeshes != null && actorController.gameObject.GetComponent<CharacterSMR> ().skinnedMeshes.Length > 0) {
						var child = effectInstance.GetComponent<ParticleSystem> ().shape;
						child.skinnedMeshRenderer = actorController.gameObject.GetComponent<CharacterSMR> ().skinnedMeshes [0];
					}
				} else {
					particleEffect = myVFX.dischargeVFX;
				}
			}
			if (!battleTitleShown) {
				if (actorController.board.battleEffectMessage != null) {
					GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_DCG";
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
					// Discharge's message and damage numbers use gradient 7.
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [7];
					message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
					message1.transform.rotation = actorController.board.transform.rotation;
					message1.transform.SetParent (actorController.board.transform);
					Destroy (message1, 3f);
				}
				battleTitleShown = true;
			}
			if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
				&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
				// The result replaces targetTiles, so the next frame compares against this frame's
				// occupants.
				targetTiles = GetDischargeTargets (targetTiles);
				// Length is always 12 here, so the test rests on the [3, 0] flag.
				if (targetTiles != null && targetTiles.Length > 0 && targetTiles [3, 0].attack) {
					int targetsHit = 0;
					for (int i = 0; i < 3; i++) {
						for (int j = 0; j < 3; j++) {
							if (targetTiles [i, j].attack && targetTiles [i, j].target != null) {
								// The centre cell is the character itself and is never hit.
								if (i != 1 || j != 1) {
									// Each hit removes a tenth of the target's hpMax, rounded.
									// Example: hpMax 250 loses 25; hpMax 45 gives 4.5, which
									// RoundToInt makes 4. No floor is applied to the target's hp
									// here.
									targetTiles [i, j].target.GetComponent<CharacterController> ().stats.hp -= Mathf.RoundToInt (
										targetTiles [i, j].target.GetComponent<CharacterController> ().stats.hpMax * 0.1f);
									actorController.board.showNumbersSprite (
										Mathf.RoundToInt (targetTiles [i, j].target.GetComponent<CharacterController> ().stats.hpMax * 0.1f), 
										actorController.transform.position, false, false, actorController.board.gradients [7]);
									targetsHit++;
								}
							}
						}
					}
					// The character itself loses a tenth of its own hpMax, rounded and never below
					// 1 hp, once for every frame in which the flag is raised.
					user.hp = System.Math.Max (user.hp - Mathf.RoundToInt (actor.hpMax * 0.1f), 1f);
					actorController.board.showNumbersSprite (Mathf.RoundToInt (actor.hpMax * 0.1f), 
						actorController.transform.position, false, false, actorController.board.gradients [7]);
				}
				currentTime = Time.time;
				yield return null;
			} else {
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}
		}
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		stopDischarge = false;
		discharge = null;
	}
	IEnumerator StateStill(CharacterStats user, float timeInSeconds, bool isEstela) {
		// Still locks control for the duration. With isEstela it also lowers the model by
		// moveDownAmount, 1 unit, once the character stands still, and puts it back at the end.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		Vector3 initialPos = Vector3.zero;
		bool hasGoneDown = false;

		// Locked before the loop, and unlike most effects there is no timeScale wait first.
		actorController.moving.controllableCharacter = false;
		while (inmune == null && (!stopStill && currentTime < end && actorController != null && actorController.board != null && actorController.board.GCP != null)) {
			// The position is saved only once, on the first frame the character is not moving.
			if (isEstela && !actorController.moving.isMoving && !hasGoneDown) {
				initialPos = actorController.transform.position;
				actorController.transform.position = initialPos - Vector3.up * moveDownAmount;
				hasGoneDown = true;
			}
			if (FSM.currentState.current == FSM.State.Battle) {
				if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
					&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
					currentTime = Time.time;
					yield return null;
				} else {
					end = Time.time + (end - currentTime);
					currentTime = Time.time;
					yield return null;
				}
			} else {
				// Outside battle the timer is not updated, so time there does not count.
				yield return null;
			}
		}

		if (actorController != null) {
			actorController.moving.controllableCharacter = true;
		}
		if (isEstela && hasGoneDown && actorController != null) {
			// Restores the exact saved position, so any movement made while sunk is overwritten.
			actorController.transform.position = initialPos;
		}
		stopStill = false;
		still = null;
	}
	IEnumerator StateLevitation(CharacterStats user, float timeInSeconds) {
		// Levitation uses the same control lock, animator setup, tint and head particle as stun,
		// but it has no hit check and no message, and it grants no stun immunity afterward.
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		Color[] battleInitialColors = null;
		bool battleTitleShown = false;
		isStunned = true;
		float lastTimeDamaged = actorController.lastTimeDamaged;
		while (Time.timeScale == 0f) {
			yield return null;
		}
		actorController.moving.controllableCharacter = false;
		actorController.animador.SetBool ("Stun", true);
		actorController.animador.SetTrigger ("StartStun");
		GameObject particleEffect = myVFX.stunVFX;
		actorController.animador.SetInteger("Skill", -1);
		if (actorController.typeCharacter == "P") {
			actorController.animador.SetInteger ("Token", -1);
		}
		while (inmune == null && (!stopLevitation && currentTime < end && actorController != null && actorController.board != null && actorController.board.GCP != null)) {
			if (!actorController.boss) {
				if (battleInitialColors == null) battleInitialColors = GetInitialColors (actorController.gameObject);
				ChangeMaterialColor(LerpColorLoop (myVFX.stunColor1, myVFX.stunColor1, 2f), actorController.gameObject);
			}
			if (effectInstance == null && actorController != null) {
				if (particleEffect != null) {
					effectInstance = Instantiate (particleEffect, actorController.GetComponent<CharacterSMR> ().characterHead.position, Quaternion.identity);
					effectInstance.transform.SetParent (actorController.GetComponent<CharacterSMR> ().characterHead);
				} else {
					particleEffect = myVFX.stunVFX;
				}
			}
			if (actorController != null && actorController.board.boardMode == BoardController.syncMode.Off 
				&& !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
				currentTime = Time.time;
				yield return null;
			} else {
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}
		}

		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		if (battleInitialColors != null && actorController != null) {
			ResetMaterialColor (battleInitialColors, actorController.gameObject);
		} else if (actorController != null) {
			ResetMaterialColor (ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ().noCondsColor, actorController.gameObject);
		}
		isStunned = false;
		if (actorController != null) {
			actorController.animador.SetBool("Stun", false);
			actorController.moving.controllableCharacter = true;
		}
		stopLevitation = false;
		levitation = null;
	}
	IEnumerator StateDeadlyPoison(CharacterStats user, float damagePerTick, float tickFrequency){
		// Battle-only poison with no end time: it ticks every tickFrequency seconds, may take hp
		// to 0, and ends on stopPoison, immunity, leaving battle, or hp at 1 or below. Example: hp
		// 30 and 12 per tick give 18, 6, then Max(-6, 0) = 0 and a break.
		float currentTime = Time.time;
		float nextTick = currentTime + tickFrequency;
		Color[] battleInitialColors = null;
		int startingTurn = GameInfo.current.currentTurn;
		bool battleTitleShown = false;

		while (Time.timeScale == 0f) {
			yield return null;
		}
		//Mientras no paren este estado alterado se ejecutará
		while (inmune == null && (!stopPoison) && FSM.currentState.current == FSM.State.Battle) {
			GameObject particleEffect;
			// Si estamos en combate, el personaje aparece con este aspecto
			if (currentState != FSM.State.Battle) {
				currentState = FSM.State.Battle;
				particleEffect = null;
			}
			particleEffect = myVFX.poisonBattleVFX;
			// deadlyPoisonedColor tints the character; the particle prefab is the same one normal
			// poison uses.
			Color effectColor = myVFX.deadlyPoisonedColor;
			if (effectInstance == null && actorController != null && particleEffect != null) {
				battleInitialColors = GetInitialColors (actorController.gameObject);
				ChangeMaterialColor(effectColor, actorController.gameObject);
				effectInstance = Instantiate (particleEffect, actorController.transform.position, Quaternion.identity);
				effectInstance.transform.SetParent (actorController.transform);
				//Efecto extra, el chorreo si estmemos envenenados
				var poisonCollision = effectInstance.transform.Find ("Smoke").Find ("Gotas").GetComponent<ParticleSystem> ();
				poisonCollision.collision.SetPlane (0, actorController.gameObject.GetComponent<CharacterSMR> ().collisionPlane);
			}
			if (!battleTitleShown) {
				if (actorController.board.battleEffectMessage != null) {
					GameObject message1 = Instantiate (actorController.board.battleEffectMessage) as GameObject;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().text = "BTS_POI";
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().enableVertexGradient = true;
					message1.transform.Find ("TextMeshPro Text").GetComponent<TextMeshProUGUI> ().colorGradientPreset = actorController.board.gradients [0];
					message1.transform.position = new Vector3 (actorController.transform.position.x, 102.07f, actorController.transform.position.z - 1f);
					message1.transform.rotation = actorController.board.transform.rotation;
					message1.transform.SetParent (actorController.board.transform);
					Destroy (message1, 3f);
				}
				battleTitleShown = true;
			}
			if (actorController != null && actorController.board != null && actorController.board.boardMode == BoardController.syncMode.Off
				&& actorController.board.GCP != null && !actorController.board.GCP.victoryMode && !actorController.board.GCP.gamePaused) {
				if (user.hp > 1f) {
					//si se agota el tiempo, se le hace daño y reinicia el contador
					if (currentTime >= nextTick) {
						nextTick = currentTime + tickFrequency;
						user.hp = System.Math.Max (user.hp - Mathf.RoundToInt (damagePerTick), 0f);
						TMPro.TMP_ColorGradient gradientCase = null;
						gradientCase = actorController.board.gradients [0];
						actorController.board.showNumbersSprite (damagePerTick, actorController.transform.position, false,false, gradientCase);
					}
					if (user.hp <= 0f) {
						break;
					}
					//Bucle, el estado se ejecuta hasta que se acabe el tiempo o te mueras
					currentTime = Time.time;
					yield return null;
				} else {
					break;
				}
			} else {
				// While paused or synced only nextTick shifts, since this effect has no end time.
				nextTick = nextTick + Time.deltaTime;
				currentTime = Time.time;
				yield return null;
			}
		}
		if (effectInstance != null) {
			Destroy (effectInstance);
		}
		// Colours are restored only if still in battle; leaving battle skips the reset.
		if (FSM.currentState.current == FSM.State.Battle) {
			if (battleInitialColors != null && actorController != null) {
				ResetMaterialColor (battleInitialColors, actorController.gameObject);
			} else if (actorController != null) {
				ResetMaterialColor (ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ().noCondsColor, actorController.gameObject);
			}
		}
		stopPoison = false;
		poison = null;
	}
	IEnumerator InmunityControl() {
		// Clears actorController.inmune once it has stayed true for 10 s with no inmune coroutine
		// running. The first such frame sets counter to 10, later frames subtract deltaTime, and
		// the flag is cleared at 0 or below; any frame where the flag is false or the coroutine
		// runs resets the countdown.
		bool counterSet = false;
		float counter = 0f;
		while (true) {
			if (actorController != null) {
				if (actorController.inmune && inmune == null) {
					if (counterSet) {
						counter -= Time.deltaTime;
						if (counter <= 0f) {
							actorController.inmune = false;
							counterSet = false;
						}
					} else {
						counter = 10f;
						counterSet = true;
					}
				} else {
					counterSet = false;
				}
			}
			yield return null;
		}
	}

	// Función dedicada a hacer una especie de animación con el color, le añadimos el bucle de un Mathf.sin
	Color LerpColorLoop(Color a, Color b, float speed) { 
		// sin swings t between -1 and 1, and Color.Lerp clamps t to 0..1, so the result holds at a
		// for half of each cycle; with speed 2 a full cycle takes about 3.14 s.
		float t = Mathf.Sin (Time.time * speed); return Color.Lerp (a, b, t); 
	}

	/**
	 * Función dedicada a cambiar el color de la piel del personaje para meterle el efecto de estado vía hexadecimales.
	 * Los probé primero con material property block y no accedían a todos los materiales que tienen los personajes en los
	 * huesos y la faja.
	 * Se toman todos los meshes de la faja y el cuerpo (skinnedMeshes en los scripts).
	 * Se recorre ese array y se inicia el color con el color que necesitemos.
	 */
	private void ChangeMaterialColor(Color col, GameObject obj){
		// obj must carry a CharacterSMR with a skinnedMeshes array. Writing .material gives each
		// renderer its own material instance, so only this character's meshes change colour.
		if (obj != null) {
			CharacterSMR tempComp = obj.GetComponent<CharacterSMR> ();
			foreach (SkinnedMeshRenderer smr in tempComp.skinnedMeshes) {
				smr.material.color = col;
			}
		}
	}
	/**
	 * Función dedicada a 1) depositar el color original al personaje y
	 * 2) Abstraemos una función hermana para meter la lista de colores originales
	 */
	private void ResetMaterialColor(Color[] col, GameObject obj){
		// Restores colours by index, so col needs at least as many entries as skinnedMeshes; that
		// holds when it came from GetInitialColors on the same object with the same mesh list.
		if (obj != null) {
			CharacterSMR tempComp = obj.GetComponent<CharacterSMR> ();
			if (tempComp != null && tempComp.skinnedMeshes != null && tempComp.skinnedMeshes.Length > 0) {
				for (int i = 0; i < tempComp.skinnedMeshes.Length; i++) {
					tempComp.skinnedMeshes [i].material.color = col [i];
				}
			}
		}
	}
	/**
	 * Función hermana de la anterior, por si queremos depositarle un color cualquiera en todos sus materiales
	 */
	private void ResetMaterialColor(Color col, GameObject obj){
		// Paints one colour on every mesh; cleanup uses it with noCondsColor when no colours were
		// captured.
		if (obj != null) {
			CharacterSMR tempComp = obj.GetComponent<CharacterSMR> ();
			if (tempComp != null && tempComp.skinnedMeshes != null && tempComp.skinnedMeshes.Length > 0) {
				for (int i = 0; i < tempComp.skinnedMeshes.Length; i++) {
					tempComp.skinnedMeshes [i].material.color = col;
				}
			}
		}
	}
	/**
	 * Función dedicada a extraer los colores de los materiales de los personajes para después restaurar su color original
	 */
	private Color[] GetInitialColors(GameObject obj){
		// Returns one colour per skinned mesh in array order, or an empty array when obj, its
		// CharacterSMR or its mesh list is missing or empty.
		if (obj != null) {
			CharacterSMR tempComp = obj.GetComponent<CharacterSMR> ();
			if (tempComp != null && tempComp.skinnedMeshes != null && tempComp.skinnedMeshes.Length > 0) {
				Color[] resultado = new Color[tempComp.skinnedMeshes.Length];
				for (int i = 0; i < tempComp.skinnedMeshes.Length; i++) {
					resultado [i] = tempComp.skinnedMeshes [i].material.color;
				}
				return resultado;
			} else {
				return new Color[0];
			}
		} else {
			return new Color[0];
		}
	}

	/// <summary>
	/// Raises the stop flag only when the handle shows the effect running, so a flag is never left
	/// raised with no loop to lower it. The coroutine reads it at its next check, cleans up, lowers
	/// it and nulls its handle. poisoned also stops deadly poison, which reads the same flag.
	/// </summary>
	public void stopEffect(enumsStatus effect) {
		switch (effect) {
		case enumsStatus.poisoned:
			if (poison != null) {
				stopPoison = true;
			}
			break;
		case enumsStatus.sickness:
			if (sick != null) {
				stopSickness = true;
			}
			break;
		case enumsStatus.slowed:
			if (slow != null) {
				stopSlow = true;
			}
			break;
		case enumsStatus.weakness:
			if (weak != null) {
				stopWeakness = true;
			}
			break;
		case enumsStatus.burned:
			if (burn != null) {
				stopBurn = true;
			}
			break;
		case enumsStatus.stunned:
			if (stun != null) {
				stopStun = true;
			}
			break;
		case enumsStatus.nullified:
			if (nullified != null) {
				stopNull = true;
			}
			break;
		case enumsStatus.blind:
			if (blind != null) {
				stopBlind = true;
			}
			break;
		case enumsStatus.frozen:
			if (freeze != null) {
				stopFreeze = true;
			}
			break;
		case enumsStatus.exhaustion:
			if (exhaustion != null) {
				stopExhaustion = true;
			}
			break;
		case enumsStatus.recovery:
			if (recovery != null) {
				stopRecovery = true;
			}
			break;
		case enumsStatus.focus:
			if (focus != null) {
				stopFocus = true;
			}
			break;
		case enumsStatus.vigour:
			if (vigour != null) {
				stopVigour = true;
			}
			break;
		case enumsStatus.shield:
			if (shield != null) {
				stopShield = true;
			}
			break;
		case enumsStatus.swiftness:
			if (swiftness != null) {
				stopSwiftness = true;
			}
			break;
		case enumsStatus.lethal:
			if (lethal != null) {
				stopLethal = true;
			}
			break;
		case enumsStatus.accurate:
			if (accurate != null) {
				stopAccurate = true;
			}
			break;
		case enumsStatus.talent:
			if (talent != null) {
				stopTalent = true;
			}
			break;
		case enumsStatus.inmune:
			if (inmune != null) {
				stopInmune = true;
			}
			break;
		case enumsStatus.discharge:
			if (discharge != null) {
				stopDischarge = true;
			}
			break;
		case enumsStatus.still:
			if (still != null) {
				stopStill = true;
			}
			break;
		case enumsStatus.levitation:
			if (levitation != null) {
				stopLevitation = true;
			}
			break;
		}
	}

	/// <summary>
	/// Stops the thirteen harmful effects, exhaustion and discharge among them; each stop takes
	/// effect on that loop's next frame.
	/// </summary>
	public void StopAllHarmfulEffects() {
		stopEffect (enumsStatus.blind);
		stopEffect (enumsStatus.burned);
		stopEffect (enumsStatus.frozen);
		stopEffect (enumsStatus.nullified);
		stopEffect (enumsStatus.poisoned);
		stopEffect (enumsStatus.sickness);
		stopEffect (enumsStatus.slowed);
		stopEffect (enumsStatus.stunned);
		stopEffect (enumsStatus.weakness);
		stopEffect (enumsStatus.exhaustion);
		stopEffect (enumsStatus.discharge);
		stopEffect (enumsStatus.still);
		stopEffect (enumsStatus.levitation);
	}

	/// <summary>
	/// Stops the nine beneficial effects including inmune, whose end then lowers
	/// actorController.inmune.
	/// </summary>
	public void StopAllBeneficialEffects() {
		stopEffect (enumsStatus.recovery);
		stopEffect (enumsStatus.focus);
		stopEffect (enumsStatus.vigour);
		stopEffect (enumsStatus.shield);
		stopEffect (enumsStatus.swiftness);
		stopEffect (enumsStatus.lethal);
		stopEffect (enumsStatus.accurate);
		stopEffect (enumsStatus.talent);
		stopEffect (enumsStatus.inmune);
	}

	/// <summary>
	/// Raises every stop flag, then paints noCondsColor at once on the model for the current FSM
	/// state. The loops' own cleanup runs a frame later and may repaint the colours it captured.
	/// </summary>
	public void StopAllEffects() {
		StopAllHarmfulEffects ();
		StopAllBeneficialEffects ();
		if (FSM.currentState.current == FSM.State.Battle) {
			if (actorController != null) {
				ResetMaterialColor (ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ().noCondsColor, actorController.gameObject);
			}
		} else {
			PCController myPCController;
			GameObject myPlayer = GameObject.FindGameObjectWithTag("Player");
			if (myPlayer != null) {
				myPCController = myPlayer.GetComponent<PCController>();
				GameObject propertyPlayer = null;
				if (actor != null) {
					switch(actor.tag) {
					case "Galina":
						propertyPlayer = myPCController.galina;
						break;
					case "Stalos":
						propertyPlayer = myPCController.stalos;
						break;
					case "Berani":
						propertyPlayer = myPCController.berani;
						break;
					}
					if (propertyPlayer != null) {
						ResetMaterialColor (ArtisticVariablesController.current.GetComponent<AlteredStates_Variables> ().noCondsColor, propertyPlayer);
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads handles only. deadlyPoisoned, levitation and none fall through and give false, and
	/// poisoned is true while deadly poison runs, as they share a handle.
	/// </summary>
	public bool HasAlteredState(enumsStatus state) {
		bool result = false;
		switch (state) {
		case enumsStatus.blind: 
				result = (blind != null);
				break;
		case enumsStatus.burned:
				result = (burn != null);
				break;
		case enumsStatus.frozen:
				result = (freeze != null);
				break;
		case enumsStatus.nullified:
				result = (nullified != null);
				break;
		case enumsStatus.poisoned:
				result = (poison != null);
				break;
		case enumsStatus.sickness:
				result = (sick != null);
				break;
		case enumsStatus.slowed:
				result = (slow != null);
				break;
		case enumsStatus.stunned:
				result = (stun != null);
				break;
		case enumsStatus.weakness:
				result = (weak != null);
				break;
		case enumsStatus.exhaustion:
				result = (exhaustion != null);
				break;
		case enumsStatus.discharge:
				result = (discharge != null);
				break;
		case enumsStatus.still:
				result = (still != null);
				break;
		case enumsStatus.recovery:
				result = (recovery != null);
				break;
		case enumsStatus.focus:
				result = (focus != null);
				break;
		case enumsStatus.vigour:
				result = (vigour != null);
				break;
		case enumsStatus.shield:
				result = (shield != null);
				break;
		case enumsStatus.swiftness:
				result = (swiftness != null);
				break;
		case enumsStatus.lethal:
				result = (lethal != null);
				break;
		case enumsStatus.accurate:
				result = (accurate != null);
				break;
		case enumsStatus.talent:
				result = (talent != null);
				break;
		case enumsStatus.inmune:
				result = (inmune != null);
				break;
		}
		return result;
	}

	/// <summary>
	/// A catalyst is usable only if one of its group's effects is running; Help is usable if any of
	/// the three groups is, checked through one level of recursion.
	/// </summary>
	public bool CanUseCatalyst(CatalystData.CatalystType type) {
		bool result = false;
		switch (type) {
		case CatalystData.CatalystType.Clarity:
				result = HasAlteredState(enumsStatus.poisoned) || HasAlteredState(enumsStatus.blind) || 
					HasAlteredState(enumsStatus.nullified) || HasAlteredState(enumsStatus.slowed);
				break;
		case CatalystData.CatalystType.Isolation:
				result = HasAlteredState(enumsStatus.burned) || HasAlteredState(enumsStatus.frozen) ||
					HasAlteredState(enumsStatus.discharge);
				break;
		case CatalystData.CatalystType.Restitution:
				result = HasAlteredState(enumsStatus.weakness) || HasAlteredState(enumsStatus.exhaustion) ||
					HasAlteredState(enumsStatus.sickness);
				break;
		case CatalystData.CatalystType.Help:
				result = CanUseCatalyst(CatalystData.CatalystType.Clarity) || CanUseCatalyst(CatalystData.CatalystType.Isolation) ||
					CanUseCatalyst(CatalystData.CatalystType.Restitution);
				break;
		}
		return result;
	}

	/// <summary>
	/// Checks nine harmful handles; exhaustion, discharge, still and levitation are not among them.
	/// </summary>
	public bool HasAnyAlteredState() {
		return (blind != null || burn != null || freeze != null || nullified != null || poison != null ||
			sick != null || slow != null || stun != null || weak != null);
	}

	/// <summary>
	/// Private: only the end of a stun calls it, with 3 s.
	/// </summary>
	private void SetStunInmunity(float time) {
		stunInmunityCD = time;
		stunInmunity = true;
	}
	/// <summary>
	/// Replaces any running countdown with time, even if the old one was longer.
	/// </summary>
	public void SetClarityInmunity(float time) {
		clarityInmunityCD = time;
		clarityInmunity = true;
	}
	public void SetIsolationInmunity(float time) {
		isolationInmunityCD = time;
		isolationInmunity = true;
	}
	public void SetRestitutionInmunity(float time) {
		restitutionInmunityCD = time;
		restitutionInmunity = true;
	}
	/// <summary>
	/// Turns on all four immunities with no countdown, since Update skips the timers once
	/// allInmunitiesSet is true.
	/// </summary>
	public void SetStatusInmunity() {
		allInmunitiesSet = true;
		stunInmunity = true;
		clarityInmunity = true;
		isolationInmunity = true;
		restitutionInmunity = true;
	}

	// Struct para el descargo (personaje al que afecta, posición en el tablero y si se le ataca)
	protected struct DischargeMatrixElement {
		public GameObject target;
		/// <summary>
		/// Board coordinates read from the occupant's moving.posX and posY; only the centre cell's
		/// value is compared, to tell whether the character moved.
		/// </summary>
		public Vector2 currentPosition;
		public bool attack;
	}

	/// <summary>
	/// Builds a fresh ring and lowers [3, 0].attack. If the centre position matches the old matrix,
	/// only cells whose occupant changed are marked; otherwise the ring is returned as
	/// GetAdjacentAllies marked it, with every occupied outer cell set. Example: standing still
	/// while an ally steps onto a corner marks just that corner; after moving one tile, every
	/// same-kind neighbour is marked.
	/// </summary>
	private DischargeMatrixElement[,] GetDischargeTargets(DischargeMatrixElement[,] myCurrentList) {
		DischargeMatrixElement[,] myNewList = GetAdjacentAllies ();
		myNewList [3, 0].attack = false;
		if (myCurrentList != null) {
			if (myCurrentList.Length > 0) {
				int currentX = (int)myCurrentList [1, 1].currentPosition.x;
				int currentY = (int)myCurrentList [1, 1].currentPosition.y;
				int newX = (int)myNewList [1, 1].currentPosition.x;
				int newY = (int)myNewList [1, 1].currentPosition.y;
				if (currentX == newX && currentY == newY) { // No se ha movido
					for (int i = 0; i < 3; i++) { //x
						for (int j = 0; j < 3; j++) { //y
							// A cell that an occupant has left also gets attack true and raises
							// [3, 0], though the hit loop skips it because its target is null.
							if (myNewList [i, j].target != myCurrentList [i, j].target) {
								myNewList [i, j].attack = true;
								myNewList [3, 0].attack = true;
							} else {
								myNewList [i, j].attack = false;
							}
						}
					}
					return myNewList;
				} else {
					return myNewList;
				}
			} else {
				return myNewList;
			}
		} else {
			return myNewList;
		}
	}

	/// <summary>
	/// Reads the 3x3 block centred on the character's tile: cell [i, j] is tile (posX - 1 + i, posY
	/// - 1 + j). Only tiles whose typeContent equals the character's own tile count; off-board and
	/// other-kind tiles stay empty. Example: at (0, 5) the i = 0 column is off the board.
	/// </summary>
	private DischargeMatrixElement[,] GetAdjacentAllies() {
		DischargeMatrixElement[,] result = new DischargeMatrixElement[4,3];
		result [3, 0].attack = false;
		// Needs actorController with board and moving set; the centre tile's own typeContent
		// decides which side counts as allies.
		string targetKind = actorController.board.tiles [actorController.moving.posX, actorController.moving.posY].typeContent;
		for (int i = 0; i < 3; i++) {
			for (int j = 0; j < 3; j++) {
				int num = actorController.moving.posX - 1 + i;
				int num2 = actorController.moving.posY - 1 + j;
				if (num >= 0 && num < actorController.board.tilesX && num2 >= 0 && num2 < actorController.board.tilesY) {
					if (actorController.board.tiles [num, num2].typeContent == targetKind) {
						result[i, j].target = actorController.board.tiles [num, num2].refGaOb;
						if (result [i, j].target != null) {
							int current_x = actorController.board.tiles [num, num2].refGaOb.GetComponent<CharacterController> ().moving.posX;
							int current_y = actorController.board.tiles [num, num2].refGaOb.GetComponent<CharacterController> ().moving.posY;
							result[i, j].currentPosition = new Vector2(current_x, current_y);
							// The centre holds the character itself and is never marked.
							if (i == 1 && j == 1) {
								result [i, j].attack = false;
							} else {
								result [i, j].attack = true;
								// Any marked outer cell raises the row-3 flag that StateDischarge
								// checks before hitting.
								result [3, 0].attack = true;
							}
						} else {
							result [i, j].target = null;
							result [i, j].attack = false;
						}
					} else {
						result [i, j].target = null;
						result [i, j].attack = false;
					}
				} else {
					result [i, j].target = null;
					result [i, j].attack = false;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Covers the square of radius maxDistance around the character without its own tile: 1 covers
	/// up to 8 tiles, 2 up to 24. Zero or a negative distance returns an empty list, and each
	/// same-kind tile adds its refGaOb as stored.
	/// </summary>
	private List<GameObject> GetAdjacentAllies(int maxDistance) {
		List<GameObject> alliesList = new List<GameObject> ();
		string targetKind = actorController.board.tiles [actorController.moving.posX, actorController.moving.posY].typeContent;
		if (maxDistance > 0) {
			for (int i = -maxDistance; i <= maxDistance; i++) {
				for (int j = -maxDistance; j <= maxDistance; j++) {
					if (i != 0 || j != 0) {
						int num = actorController.moving.posX + i;
						int num2 = actorController.moving.posY + j;
						if (num >= 0 && num < actorController.board.tilesX && num2 >= 0 && num2 < actorController.board.tilesY) {
							if (actorController.board.tiles [num, num2].typeContent == targetKind) {
								alliesList.Add (actorController.board.tiles [num, num2].refGaOb);
							}
						}
					}
				}
			}
		}
		return alliesList;
	}
}
