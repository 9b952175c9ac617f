/*
 * Runs the events stored on a world node or node edge as a sequence, one at a time, from one
 * persistent instance. ExecuteEventList points the shared events and executedEvents fields at the
 * node's or edge's own lists, resets counter to 0, and starts event 0. On a node, the enemy fight
 * runs first instead. It then starts the EventTimer coroutine, which checks every frame and starts
 * the event at counter whenever executingEvent is false and no battle is pending.
 * EndOfEventExecution clears executingEvent and moves counter on. Once counter passes the last
 * event, the coroutine saves the node and gives input back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NodeEventController : MonoBehaviour
{
	/// <summary>
	/// The first instance to wake sets this field; later duplicates destroy themselves, so every
	/// caller reaches the same state through it.
	/// </summary>
	public static NodeEventController eventController; // Singleton


	public List<EventSO> events;             //Events on the current Node
	/// <summary>
	/// Index-aligned with events, so executedEvents[i] flags events[i]. Both fields refer to the
	/// node's or edge's own lists, so writes here change that node or edge.
	/// </summary>
	public List<bool> executedEvents;        //New Events aplied on the current Node

	/// <summary>
	/// Only the WorldNode overload sets this; EventTimer saves it when the sequence ends.
	/// </summary>
	private WorldNode currentNode;

	/// <summary>
	/// Handle of the running EventTimer; while it is non-null, ExecuteEventList starts no event.
	/// </summary>
	private Coroutine nextEventTimer;
	/// <summary>
	/// True from the start of an event until EndOfEventExecution; EventTimer waits on it before
	/// starting the next event.
	/// </summary>
	public bool executingEvent = false;
	/// <summary>
	/// Marks the running event as a node's enemy fight, so the matching EndOfEventExecution only
	/// clears this flag and leaves counter alone.
	/// </summary>
	private bool worldEnemyEvent = false;
	private bool singleEvent = false; //Para cuando se empiezan diálogos en EMPTY NODES.
	public int counter;

	/// <summary>
	/// When set, the end of an EventTimer run on a one-way node resets the scene's
	/// OneWayPuzzleControl and clears this flag.
	/// </summary>
	[HideInInspector]
	public bool reset;

	void Awake()
	{


		if (eventController == null)
		{
			eventController = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (eventController != this)
		{
			Destroy(gameObject);
		}

		// Only the kept instance clears its flags and creates missing lists; a duplicate already
		// marked for destruction skips this block.
		if (eventController == this)
		{
			executingEvent = false;
			worldEnemyEvent = false;
			if (events == null)
			{
				events = new List<EventSO>();
			}

			if (executedEvents == null)
			{
				executedEvents = new List<bool>();
			}
		}
	}

	public void ExecuteEventList(WorldNode node)
	{
		counter = 0;

		// Outside the World game state nothing else happens, though counter has already been
		// reset.
		if (GameInfo.current.gameState == GameInfo.GameState.World)
		{
			events = node.myEvents;
			executedEvents = node.myExecutedEvents;

			currentNode = node;
			singleEvent = false;
			if (nextEventTimer == null)
			{
				if (node.enemyEvent != null)
				{
					// The ambush override lasts only for the Execute call: the original
					// initialPosition is restored right after it.
					Event_Combat.battlePosition position = node.enemyEvent.initialPosition;
					if (node.enemyGO.GetComponent<EnemyInfo>().myNode.ambushedByBlindness == true)
					{
						node.enemyEvent.initialPosition = Event_Combat.battlePosition.Ambushed;
					}
					executingEvent = true;
					worldEnemyEvent = true;
					node.enemyEvent.Execute();
					node.enemyEvent.initialPosition = position;

					// The enemy counts as dead once its fight starts and its object is destroyed 6
					// seconds later. Clearing enemyEvent sends the next visit to the node's event
					// list.
					EnemyController.current.EnemyDead(node.enemyGO.GetComponent<EnemyInfo>().myNode);
					Destroy(node.enemyGO, 6.0f);
					node.enemyEvent = null;

					nextEventTimer = StartCoroutine(EventTimer());
				}
				else if (events != null && events.Count > 0)
				{
					// Only event 0 is started here; EventTimer handles the rest.
					if (events[counter] != null)
					{
						if (counter < executedEvents.Count)
						{
							if (!executedEvents[counter])
							{
								executingEvent = true;
								worldEnemyEvent = false;
								if (events[counter].conditions.Count > 0)
								{
									bool eventRefresh = events[counter].CheckCondition();
									Debug.Log("checkeando condicion: ExecuteEventList(Node). Condicion es: " + eventRefresh);
									// A failed condition counts as done without running:
									// EndOfEventExecution(false) moves counter from 0 to 1, and
									// the timer carries on from there.
									if (events[counter].CheckCondition())
									{
										if (events[counter].GetType() == typeof(Event_Treasure))
										{
											GameObject chest = GetChest(node.gameObject);
											if (chest != null)
											{
												Event_Treasure myTreasure = (Event_Treasure)events[counter];
												myTreasure.chest = chest;
											}
										}
										// The flag is set before Execute, so it is already true
										// while the event runs.
										executedEvents[counter] = true;
										events[counter].Execute();
									}
									else
									{
										EndOfEventExecution(false);
										nextEventTimer = StartCoroutine(EventTimer());
									}
								}
								else // CONDITIONS COUNT = 0
								{
									if (events[counter].GetType() == typeof(Event_Treasure))
									{
										GameObject chest = GetChest(node.gameObject);
										if (chest != null)
										{
											Event_Treasure myTreasure = (Event_Treasure)events[counter];
											myTreasure.chest = chest;
										}
									}
									executedEvents[counter] = true;
									events[counter].Execute();
								}


								// Skipped when a branch above has already started the timer, so
								// only one EventTimer serves the sequence.
								if (nextEventTimer == null)
								{
									nextEventTimer = StartCoroutine(EventTimer());
								}
							}
							else
							{
								EndOfEventExecution(false);
								nextEventTimer = StartCoroutine(EventTimer());
							}
						}
					}
					else
					{
						Debug.Log("NodeEventController.ExecuteEventList(WorldNode): Event " + counter + " from node " + node.positionIndex.x + "," + node.positionIndex.y + "," + node.positionIndex.z + " is NULL");
					}
				}
				else
				{
					// A node with neither an enemy nor events is saved at once, as EventTimer
					// would do at the end of a sequence.
					SceneController.scene.activeScene.SaveNode(currentNode);
				}
			}
		}
	}

	//Usado para eventos en conexiones
	public void ExecuteEventList(NodeEdge edge)
	{
		counter = 0;

		if (GameInfo.current.gameState == GameInfo.GameState.World)
		{
			events = new List<EventSO>();
			events = edge.edgeEvents;
			executedEvents = edge.executedEvents;

			singleEvent = false;
			// Unlike the node overload, an edge with no events does nothing at all, not even a
			// save.
			if (nextEventTimer == null && events != null && events.Count > 0 && counter < executedEvents.Count)
			{
				if (events[counter] != null)
				{
					if (!executedEvents[counter])
					{
						executingEvent = true;
						worldEnemyEvent = false;

						if (events[counter].conditions.Count > 0)
						{
							bool eventRefresh = events[counter].CheckCondition();
							Debug.Log("checkeando condicion: EventTimer. Condicion es: " + eventRefresh);
							if (events[counter].CheckCondition())
							{
								executedEvents[counter] = true;
								events[counter].Execute();
							}
							else
							{
								EndOfEventExecution(false);
								nextEventTimer = StartCoroutine(EventTimer());
							}
						}
						else
						{
							executedEvents[counter] = true;
							events[counter].Execute();
						}

						if (nextEventTimer == null)
						{
							nextEventTimer = StartCoroutine(EventTimer());
						}
					}
					else
					{
						EndOfEventExecution(false);
						nextEventTimer = StartCoroutine(EventTimer());
					}
				}
				else
				{
					Debug.Log("Edge " + counter + " from node " + GameInfo.current.node.positionIndex.x + "," + GameInfo.current.node.positionIndex.y + "," + GameInfo.current.node.positionIndex.z + " is NULL");
				}
			}
		}
	}

	//Pasamos al siguiente evento cuando un Node Event ha terminado de ejecutarse. 
	public void EndOfEventExecution(bool executed)
	{
		// Calls for a single event or an enemy fight only clear their flag, and counter stays put.
		if (singleEvent)
		{
			singleEvent = false;
		}
		else if (!worldEnemyEvent)
		{

			if (events != null && events.Count > 0)
			{
				if (executed)
				{
					// A finished event marked regenerateImmediately gets its flag cleared, so it
					// runs again on the next visit.
					if (events[counter].regenerateImmediately)
					{
						executedEvents[counter] = false;
					}
					else
					{
						executedEvents[counter] = true; //EXTRA POR SI ACASO
					}
					// Example: with 3 events, counter goes 0, 1, 2, 3, and 3 ends EventTimer's
					// loop.
					if (counter < executedEvents.Count)
					{
						counter++;

						nextEventTimer = null;
					}
				}
				else
				{
					if (counter < executedEvents.Count)
					{
						counter++;

						nextEventTimer = null;
					}
				}
			}
		}
		else
		{
			worldEnemyEvent = false;
		}

		// Clearing this on every path is what lets EventTimer start the next event on a later
		// frame.
		executingEvent = false;
	}

	//Tiempo de espera a la ejecución de otro Node Event.
	private IEnumerator EventTimer()
	{
		// Each pass ends with yield return null, so at most one event starts per frame.
		while (counter < events.Count)
		{
			var fadeAnim = MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>();
			// The battle wait ends only in the NodeWorld state, once the world camera's fade
			// animator is in its "nofade" state.
			if (FSM.currentState.current == FSM.State.NodeWorld)
			{
				if (fadeAnim.GetCurrentAnimatorStateInfo(0).IsName("nofade"))
				{
					GameInfo.current.waitingForBattle = false;
				}
			}

			if (!GameInfo.current.waitingForBattle)
			{
				if (!executingEvent)
				{
					executingEvent = true;

					GameInfo.current.isInputOverridden = true;

					// Executed or condition-failing events are passed over through
					// EndOfEventExecution(false). That call moves counter at once, and the next
					// event starts on the following frame.
					if (!executedEvents[counter])
					{
						if (events[counter].conditions.Count > 0)
						{
							bool eventRefresh = events[counter].CheckCondition();
							Debug.Log("checkeando condicion: EventTimer. Condicion es: " + eventRefresh);
							if (events[counter].CheckCondition())
							{
								if (events[counter].GetType() == typeof(Event_Treasure))
								{
									GameObject chest = GetChest(currentNode.gameObject);
									if (chest != null)
									{
										Chest myChest = chest.GetComponent<Chest>();
										myChest.activate = true;
									}
								}
								executedEvents[counter] = true;
								events[counter].Execute();
							}
							else
							{
								EndOfEventExecution(false);
							}
						}
						else
						{
							if (events[counter].GetType() == typeof(Event_Treasure))
							{
								GameObject chest = GetChest(currentNode.gameObject);

								if (chest != null)
								{
									Chest myChest = chest.GetComponent<Chest>();
									myChest.activate = true;
								}
							}

							events[counter].Execute();
						}
					}
					else
					{
						EndOfEventExecution(false);
					}
				}
			}
			yield return null;
		}
		// Reached once counter reaches events.Count: the node is saved, input is released, and the
		// handle is cleared so a new sequence can start.
		GameInfo.current.waitingForBattle = false;

		// The edge overload never sets currentNode, so the node from GameInfo is used when none
		// was set.
		if (currentNode == null)
		{
			currentNode = GameInfo.current.node;
		}
		SceneController.scene.activeScene.SaveNode(currentNode);

		GameInfo.current.isInputOverridden = false;

		nextEventTimer = null;

		//onwayPUZZLE RESET
		if (GameInfo.current != null && GameInfo.current.node != null)
		{
			if (GameInfo.current.node.oneWayNode)
			{
				var aux = FindObjectOfType<OneWayPuzzleControl>();

				if (reset)
				{
					reset = false;
					aux.Reset();
				}

			}
		}
	}

	public void ExecuteCrossedBattle(WorldNode node)
	{
		// Paralyses the node of the enemy below this node for one turn, counted from the current
		// turn.
		node.GetComponentInChildren<EnemyInfo>().myNode.paralized = true;
		node.GetComponentInChildren<EnemyInfo>().myNode.paralizedStartTurn = GameInfo.current.currentTurn;
		node.GetComponentInChildren<EnemyInfo>().myNode.paralizedTurns = 1;
	}

	//Utilities
	public void AddEvent(NodeEvent myEvent)
	{
		if (events != null)
		{
		}
	}

	public void RemoveEvent(NodeEvent myEvent)
	{
		if (events != null)
		{
		}
	}

	public void ExecutedEvent(int counter)
	{
		if (executedEvents != null)
		{
			// The parameter hides the counter field, so this marks the given index, not the
			// running one.
			executedEvents[counter] = true;
		}
	}

	//Utilities for Editors
	public void AddEventToEdge(EventSO nodeEvent, IntVector3 nodeIndex, int edgeIndex)
	{
		// For nodeIndex (2,1,3) this looks up SceneContainer, then GridLayer1, then Node_2_3.
		Transform nodeTransform = GameObject.Find("SceneContainer").transform;
		WorldNode node;

		//gridlayer
		nodeTransform = nodeTransform.Find("GridLayer" + nodeIndex.y);

		//traemos el nodo en cuestión
		nodeTransform = nodeTransform.Find("Node_" + nodeIndex.x + "_" + nodeIndex.z);
		node = nodeTransform.GetComponent<WorldNode>();

		//traemos el link en cuestión
		NodeEdge myEdge = node.nodeEdges[edgeIndex];
		NodeDirection edgeName = (NodeDirection)edgeIndex;

		// Only edges of type edgeEvent accept events; other edges log an error and stay unchanged.
		if (myEdge.edgeType != NodeEdge.EdgeType.edgeEvent)
		{
			Debug.LogError("Trying to add an event to a NO EVENT edge. Maybe you should change EdgeType on editor---> Node: " + nodeIndex.x + "." + nodeIndex.y + "." + nodeIndex.z + " Edge: " + edgeName);
		}
		//añadimos el evento
		else
		{
			myEdge.edgeEvents.Add(nodeEvent);
		}
	}

	public GameObject GetChest(GameObject node)
	{
		GameObject chest = null;
		// The chest is searched for only under the node's first child, so the node needs at least
		// one child.
		Transform childNode = node.transform.GetChild(0);
		if (childNode.Find("EventChest") != null)
		{
			chest = childNode.Find("EventChest").gameObject;
		}
		else
		{
			Debug.Log("NO Chest");
		}

		return chest;
	}
}
