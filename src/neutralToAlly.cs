/*
 * Unity component whose Update keeps its sphere trigger disabled while a timer counts down, and
 * whose trigger-exit handler clears the stored ally, misObj and allyLover references and hides
 * btnGetAlly when a collider tagged "neutral", "ally" or "misGiver" leaves.
 */
using UnityEngine;

public class neutralToAlly : MonoBehaviour {
    public Sprite herd_sprite;
    public Sprite baby_sprite;
    public GameObject btnGetAlly;

    private GameObject ally;
    private GameObject allyLover;
    /// <summary>
    /// Seconds left with the trigger off; it starts at 0, so the collider stays enabled until the
    /// timer is given a positive value.
    /// </summary>
    private float timer;
    private GameObject misObj;
    public GameObject plGm;
    public GameObject hChild;
    public GameObject textLvl;
    public Transform parent;
    public StatisticBox box;

    void Start () {

    }

    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            this.GetComponent<SphereCollider>().enabled = false;
        }
        else if (!this.GetComponent<SphereCollider>().enabled)
        {
            // Re-enabled only when it is off, so the collider is not written every frame.
            this.GetComponent<SphereCollider>().enabled = true;
        }
    }
    void OnTriggerEnter(Collider coll)
    {	

    }

    /// <summary>
    /// Each of the three tags resets the same state, so one such object leaving drops all three
    /// references together.
    /// </summary>
    void OnTriggerExit(Collider coll)
	{
        if (coll.CompareTag("neutral"))
        {
            ally = null;
            misObj = null;
            allyLover = null;
            btnGetAlly.SetActive(false);
        }
        if (coll.CompareTag("ally"))
        {
            ally = null;
            misObj = null;
            allyLover = null;
            btnGetAlly.SetActive(false);
        }
        if (coll.CompareTag("misGiver"))
        {
            ally = null;
            misObj = null;
            allyLover = null;
            btnGetAlly.SetActive(false);
        }
    }

	public void GetOverHere()
	{

	}


}
