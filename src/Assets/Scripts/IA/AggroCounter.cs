/*
 * Tracks hostility scores that one actor holds toward opposing characters and picks targets from
 * them. The constructor takes ally and enemy lists from the board by the actor's side and seeds
 * each enemy with random aggro. AddAggro and DeleteAggro adjust entries, and the Get methods
 * choose a target from them.
 */
using System.Collections.Generic;
//Clase que gestiona el aggro de un jugador concreto
//Está asociado a un CharacterController y anotará toda la información de hostilidad de los enemigos.
public class AggroCounter
{
	BoardController board; 
	CharacterController self;
	List<CharacterController> myEnemies;
	List<CharacterController> myAllies;
	List <Pair<CharacterController,int>> aggroCounters;

	//Constructor
	public AggroCounter(BoardController currentBoard, CharacterController thisActor)
	{
		board = currentBoard;
		self = thisActor;
		if( board != null &&self!= null)
		{
			// Only typeCharacter "P" and "E" set the lists; the "E" branch swaps them so its
			// enemies are the board's active allies. The lists are the board's own objects, not
			// copies, so later board changes show here.
			if(self.typeCharacter == "P")
			{
				myAllies = board.activeAllies;
				myEnemies = board.activeEnemies;
				aggroCounters = new List<Pair<CharacterController, int>> ();
			}
			else if(self.typeCharacter == "E")
			{
				myEnemies = board.activeAllies;
				myAllies = board.activeEnemies;
				aggroCounters = new List<Pair<CharacterController, int>> ();
			}
			ResetAggro ();
			

		}
		else 
		{
			if(board == null)
			{
				UnityEngine.Debug.LogError("Board is null when constructing aggroCounter");
			}
			if(self == null)
			{
				UnityEngine.Debug.LogError("Actor is null when constructing aggroCounter");
			}
		}
	}

	//Añade aggro a un enemigo.
	public void AddAggro(int amount, CharacterController enemy)
	{
		bool found =false;
		for(int i = 0; i < aggroCounters.Count;i++)
		{
			if(aggroCounters[i].First == enemy)
			{
				aggroCounters[i].Second+= amount;
				found =true;
				break;
			}
		}
		if(!found)
		{
			aggroCounters.Add (new Pair<CharacterController,int>(enemy,amount));
		}
	}

	public void DeleteAggro(CharacterController enemy)
	{
		for(int i = 0; i < aggroCounters.Count;i++)
		{
			if(aggroCounters[i].First == enemy)
			{
				aggroCounters.RemoveAt(i);
				break;
			}
		}
	}

	//Comprueba si algún aliado se encuentra con tres o más fichas a su alrededor
	public CharacterController CheckAllies()
	{
		CharacterController target = null;
		// Counts, per ally, the enemies whose moving.target is that ally; the result is that
		// ally's own current target, not the ally. Example: counts [3, 4] choose the second ally;
		// [2, 1] returns null, since three or more are needed, and ties keep the earlier ally.
		int[] adjacents = new int[myAllies.Count];
		for(int i = 0; i < adjacents.Length;i++)
		{
			adjacents[i] = 0;
		}
		for(int j = 0; j < myAllies.Count; j++)
		{
			for(int k = 0;k<myEnemies.Count;k++)
			{
				if(!(myEnemies[k] == null || myEnemies[k].moving == null))
				{
					if(myEnemies[k].moving.target == myAllies[j])
					{
						adjacents[j]++;
					}
				}

			}
		}
		int maxAdjacents = -1;
		for(int i = 0; i < adjacents.Length; i++)
		{
			if(adjacents[i] > 2)
			{
				if(maxAdjacents == -1 || maxAdjacents != -1 && adjacents[maxAdjacents]< adjacents[i]) //Si es con el que más está rodeado
				{
					maxAdjacents = i;
				}
			}
		}
		if(maxAdjacents != -1)
		{
			target = myAllies[maxAdjacents].moving.target;
		}
		return target;
	}

	//Devuelve el enemigo con más aggro. Si no hay ninguno válido devuelve uno al azar.
	public CharacterController GetMostAggresiveEnemy()
	{
		CharacterController target = null;
		int maxEnemy = -1;
		for(int i = 0; i < aggroCounters.Count; i++)
		{
			if(aggroCounters[i].First.moving != null)
			{

				if(!aggroCounters[i].First.moving.death && !aggroCounters[i].First.quivaluinExpulsionActive &&!aggroCounters[i].First.holdByQuivaluin 
					&& !aggroCounters[i].First.holdByIvanquil && aggroCounters[i].First.typeCharacter != self.typeCharacter)
				{
					// The first eligible entry is taken outright; later ones replace it only with
					// strictly higher aggro and no tornadoFlyActive, so the first can be picked
					// while that flag is set. If nothing qualifies, a random entry from the whole
					// list is returned, eligible or not; an empty list yields null.
					if(maxEnemy == -1 || maxEnemy != -1 && aggroCounters[maxEnemy].Second < aggroCounters[i].Second && !aggroCounters[i].First.tornadoFlyActive
						&& !aggroCounters[i].First.holdByQuivaluin)
					{
						maxEnemy = i;
					}
				}
			}

		}
		if(maxEnemy != -1)
		{
			target = aggroCounters[maxEnemy].First;
		}
		else if(aggroCounters!= null && aggroCounters.Count > 0)
		{
			int randomE = UnityEngine.Random.Range(0,aggroCounters.Count);
			target =aggroCounters[randomE].First;
		}

		return target;
	}

	public CharacterController GetRandomEnemy()
	{
		CharacterController target = null;
		if(aggroCounters!= null && aggroCounters.Count>0)
		{
			int randomE = UnityEngine.Random.Range(0,aggroCounters.Count);
			target =aggroCounters[randomE].First;
		}
		return target;
	}

	public void ResetAggro()
	{
		aggroCounters = new List<Pair<CharacterController, int>> ();
		for(int j = 0; j < myEnemies.Count; j++)
		{
			// Discards accumulated aggro and starts each current enemy at a random 0 to 39, so
			// actors facing the same enemies need not rank them alike.
			aggroCounters.Add(new Pair<CharacterController, int>(myEnemies[j],UnityEngine.Random.Range (0,40)));
		}
	}
}
