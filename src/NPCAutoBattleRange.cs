/*
 * Once a second, compares the squared player distance with agrro_range_sqr and switches the NPC to
 * battle or back to calm. Both calls ignore repeats.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(NPCBehaviour))]
public class NPCAutoBattleRange : MonoBehaviour
{
	/// <summary>
	/// Squared distance, so 100 means 10 units.
	/// </summary>
	public float agrro_range_sqr;
	NPCBehaviour linked_npc; 
	PlayerController player;
	
	IEnumerator Start ()
	{
		WaitForSeconds cd = new WaitForSeconds(1f);
		linked_npc = GetComponent<NPCBehaviour>();
		player = PlayerController.Instance;
		
		while(true){
			if(Vector3.SqrMagnitude(player.position - transform.position) < agrro_range_sqr){
				linked_npc.ToBattleState();
			} else {
				linked_npc.ToSimpleState();
			}
			yield return cd;
		}
	}
}
