using UnityEngine;
using System.Collections;

public class AllayManager : MonoBehaviour
{

    GameObject[] allys;
    public Transform StartPos;//the position when they respawn
    public GameObject hChild;
    //the empty gameobject that has all allys as it's children.

    void Start()
    {
    }

    void Update()
    {
    }

    IEnumerator death()
    {
        // Waits 1.3 s for the death animation, then moves every ally to StartPos.
        yield return new WaitForSeconds(1.3f);//nessacary because of death animation.
        foreach (GameObject go in allys)
        {
            go.transform.position = StartPos.position;//respawning all allys
        }
    }
}
