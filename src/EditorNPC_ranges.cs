/*
 * Draws debug diamonds one unit above the object for an NPC's attack range in red, its calm-down
 * distance in green, and the auto-battle aggro range in yellow. The attribute lets the component
 * run in edit mode as well as play mode. Each diamond joins the points at the radius along world
 * left, forward, right and back. It ignores the object's own rotation and is drawn for a single
 * frame per call.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditorNPC_ranges : MonoBehaviour
{
    public NPCBehaviour npc_behaviour;
    public NPCAutoBattleRange battle_range;

    void Update()
    {
    }

    void DrawAttack()
    {
        // With attack_range 2 at the origin, this line runs from (-2,1,0) to (0,1,2).
        Debug.DrawLine(Vector3.up + transform.position + Vector3.left * npc_behaviour.attack_range, Vector3.up + transform.position + Vector3.forward * npc_behaviour.attack_range, Color.red);
        Debug.DrawLine(Vector3.up + transform.position + Vector3.right * npc_behaviour.attack_range, Vector3.up + transform.position + Vector3.back * npc_behaviour.attack_range, Color.red);
        Debug.DrawLine(Vector3.up + transform.position + Vector3.forward * npc_behaviour.attack_range, Vector3.up + transform.position + Vector3.right * npc_behaviour.attack_range, Color.red);
        Debug.DrawLine(Vector3.up + transform.position + Vector3.back * npc_behaviour.attack_range, Vector3.up + transform.position + Vector3.left * npc_behaviour.attack_range, Color.red);
    }

    void DrawCalmDown()
    {
        Debug.DrawLine(Vector3.up + transform.position + Vector3.left * npc_behaviour.calm_down_distance, Vector3.up + transform.position + Vector3.forward * npc_behaviour.calm_down_distance, Color.green);
        Debug.DrawLine(Vector3.up + transform.position + Vector3.right * npc_behaviour.calm_down_distance, Vector3.up + transform.position + Vector3.back * npc_behaviour.calm_down_distance, Color.green);
        Debug.DrawLine(Vector3.up + transform.position + Vector3.forward * npc_behaviour.calm_down_distance, Vector3.up + transform.position + Vector3.right * npc_behaviour.calm_down_distance, Color.green);
        Debug.DrawLine(Vector3.up + transform.position + Vector3.back * npc_behaviour.calm_down_distance, Vector3.up + transform.position + Vector3.left * npc_behaviour.calm_down_distance, Color.green);
    }

    void DrawBattleSerch()
    {
        // The aggro range is stored squared, so its square root gives the radius: 100 becomes 10.
        float range = Mathf.Sqrt(battle_range.agrro_range_sqr);
        Debug.DrawLine(Vector3.up + transform.position + Vector3.left * range, Vector3.up + transform.position + Vector3.forward * range, Color.yellow);
        Debug.DrawLine(Vector3.up + transform.position + Vector3.right * range, Vector3.up + transform.position + Vector3.back * range, Color.yellow);
        Debug.DrawLine(Vector3.up + transform.position + Vector3.forward * range, Vector3.up + transform.position + Vector3.right * range, Color.yellow);
        Debug.DrawLine(Vector3.up + transform.position + Vector3.back * range, Vector3.up + transform.position + Vector3.left * range, Color.yellow);
    }
}
