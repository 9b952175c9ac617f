/*
 * Keeps a light pillar on a fixed board tile as "M" content and lights it while at least one
 * BattleMirrorController is registered as an activator. Start claims the tile, pushing any
 * occupant to a free neighbouring tile. Update retries the claim until it holds and keeps the
 * TurnON/TurnOFF animation in step with the activator list, which AddActivator and RemoveActivator
 * change directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightPilarController : CharacterController
{
    public int positionX;
    public int positionY;
	public bool activated;
	protected bool positionSetInBoard;
	
	/// <summary>
	/// Mirrors currently lighting the pillar; each one is stored at most once.
	/// </summary>
	protected List<BattleMirrorController> mirrorsActivatingMe = new List<BattleMirrorController>();

	public void UseMachine()
	{
	}

	private void Start()
	{
		GetMyTileByForce();
	}

	// Update is called once per frame
	void Update()
	{
		// Runs every frame as well, so the animation follows the list even if it was changed
		// without the two methods below.
		if(mirrorsActivatingMe.Count > 0)
		{
			if(!activated)
			{
				animador.SetTrigger("TurnON");
				activated = true;
			}	
		}
		else
		{
			if(activated)
			{
				animador.SetTrigger("TurnOFF");
				activated = false;
			}
		}
		// If Start could not take the tile, keep trying each frame until it is free; if the tile
		// already refers to this object, just mark it placed.
		if(!positionSetInBoard)
		{
			if(board.tiles[positionX, positionY].refGaOb != gameObject)
			{
				if(board.freeTile(positionX, positionY))
				{
					CharacterController.MyData myData = new CharacterController.MyData{content = idCharacter, refGaOb = gameObject, typeContent = "M"};
					positionSetInBoard = board.GetTile(positionX, positionY, myData);
				}
			}
			else
			{
				positionSetInBoard = true;
			}
		}
	}

	/// <summary>
	/// Empty override, so the pillar takes no damage.
	/// </summary>
	public override void modifyHealth(float damageTemp, CharacterController attacker, bool interrupts, GameObject hitTypePrefab)
	{
	}

	public void AddActivator(BattleMirrorController activator)
	{
		if(!mirrorsActivatingMe.Contains(activator))
		{		
			mirrorsActivatingMe.Add(activator);
			if(!activated)
			{
				animador.SetTrigger("TurnON");
				activated = true;
			}
		}
	}

	public void RemoveActivator(BattleMirrorController activator)
	{
		if(mirrorsActivatingMe.Contains(activator))
		{
			mirrorsActivatingMe.Remove(activator);
			// Turns off only when the last mirror leaves.
			if(activated && mirrorsActivatingMe.Count == 0)
			{
				animador.SetTrigger("TurnOFF");
				activated = false;
			}
		}
	}

    private void GetMyTileByForce()
	{
        CharacterController.MyData data;
        // When the tile is held by something else, the occupant's tile data is copied and the
        // neighbours are scanned column by column from (x-1,y-1) to (x+1,y+1). The first free tile
        // that accepts the data receives the occupant, whose grid and world positions move there;
        // for a pillar at (5,5), (4,4) is tried first. If no neighbour is free, nothing changes
        // and Update retries.
        if(!board.freeTile(positionX, positionY) && board.tiles[positionX, positionY].refGaOb != gameObject)
        {
            data = new CharacterController.MyData();
            data.content = board.tiles[positionX, positionY].content;
            data.refGaOb = board.tiles[positionX, positionY].refGaOb;
            data.typeContent = board.tiles[positionX, positionY].typeContent;

            int tryPX = 0;
            int tryPY = 0;
            bool finish = false;
            for(int i = -1; i <= 1; i++)
            {
                for(int j = -1; j <= 1; j++)
                {
                    tryPX = positionX + i;
                    tryPY = positionY + j;
		            if(board.freeTile(tryPX, tryPY) && board.GetTile(tryPX, tryPY, data))
                    {
                        data.refGaOb.GetComponent<CharacterController>().moving.posX = tryPX;
                        data.refGaOb.GetComponent<CharacterController>().moving.posY = tryPY;
                        data.refGaOb.transform.position = new Vector3(board.udW * tryPX, data.refGaOb.transform.position.y, board.udH * tryPY);
                        CharacterController.MyData myData = new CharacterController.MyData{content = idCharacter, refGaOb = gameObject, typeContent = "M"};
                        // The old tile is emptied by hand before the pillar claims it.
                        board.tiles[positionX, positionY].content = string.Empty;
                        board.tiles[positionX, positionY].typeContent = string.Empty;
                        board.tiles[positionX, positionY].refGaOb = null;
                        positionSetInBoard = board.GetTile(positionX, positionY, myData);
                        finish = true;
                        break;
                    }
                }
                if(finish)
                    break;
            }
        }else if(board.freeTile(positionX, positionY))
        {
            CharacterController.MyData myData = new CharacterController.MyData{content = idCharacter, refGaOb = gameObject, typeContent = "M"};
            positionSetInBoard = board.GetTile(positionX, positionY, myData);
        }
	}

    private void OnDestroy() {
      Destroy(this.gameObject);  
    }
}
