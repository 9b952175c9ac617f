/*
 * When CharacterMoving has no target, aiHandle asks CharacterController for an aggro target;
 * otherwise it searches again, moves when isNear returns 0, and only prints for ±2.
 */
using UnityEngine;

public class BeraniIA : MonoBehaviour {

	CharacterController berani;
	CharacterMoving moving;

	void Start () {
		berani = GetComponent<CharacterController>();
		moving = GetComponent<CharacterMoving>();
	}
	public void aiHandle() 
	{
		if(moving.target == null)
		{
			berani.GetAggroTarget();
		}
		else
		{
			berani.searchTarget();
			int target = berani.isNear(false);
			if(target == 0)
			{
				moving.AIMove();
			}
			else if( target == 2 ||  target == -2)
			{

				print("cubre o ataca");
			}

		}
	}
}
