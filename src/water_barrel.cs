/*
 * Makes a water source unusable for a while after Use: it hides the mesh, disables the collider
 * and drops the water tag, then restores all three after time seconds.
 */
using UnityEngine;
using System.Collections;

public class water_barrel : MonoBehaviour
{
    public bool global_water;
    public int time = 30;
    public bool enable = true;

    public void Use()
    {
        enable = false;
        StartCoroutine("wait");
    }

    IEnumerator wait()
    {
        MeshRenderer re = GetComponent<MeshRenderer>();
        Collider c = GetComponent<Collider>();
        re.enabled = false;
        c.enabled = false;
        tag = "Untagged";
        yield return new WaitForSeconds(time);
        re.enabled = true;
        c.enabled = true;
        tag = "water";
    }
}
