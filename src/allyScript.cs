using UnityEngine;

/// <summary>
/// Companion: stores the player and its spawn point, and while isAlly it picks an animal inside its
/// trigger as enemy.
/// </summary>
public class allyScript : MonoBehaviour
{

    public bool isAlly;
    public bool needFight;
    public int lvlNeed;
    public float turnSpeed;
    private bool changeRot;//changes each rotation cycle.
    private bool changeStand;
    private bool changeWalkRot;
    public Animation anim;
    private GameObject pl;//needed to get player's position so NPCs could move towards that position
    private GameObject enemy;
    public float damage;
    Vector3 startPos;
    public Texture[] horseTexture;
    public SkinnedMeshRenderer mat;
    public string[] stayAnims;
    public bool iFuckedWithYou;
    public bool iAmYourChild;
    public GameObject plane;

    void Start()
    {

        pl = PlayerController.Instance.gameObject;//get player
        startPos = transform.position;//get "spawn"
        // The integer Range excludes its max, so r is 0 or 1 and changeStand is an even coin flip.
        int r = Random.Range(0, 2);//get a basic "random" number
        if (r == 0)
        {
            changeStand = false;
        }
        if (r == 1)
        {
            changeStand = true;
        }
        // A set iAmYourChild always implies iFuckedWithYou.
        if (iAmYourChild)
        {
            iFuckedWithYou = true;
        }
    }
    void Update()
    {

    }

    void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.CompareTag("ally"))//if the ally hits another ally it applies an opposite force (backup)
        {
            // Pushes against the collision impulse so two allies bounce apart.
            GetComponent<Rigidbody>().AddForce(coll.impulse * -1);
        }

    }
    void OnTriggerStay(Collider coll)
    {//if the ally is a servant of the player and collides with an animal
        if (isAlly == true && (coll.CompareTag("Animal")))
        {
            // The first animal found is kept until it leaves; animals entering meanwhile are
            // ignored.
            if (enemy == null)
            {
                enemy = coll.gameObject;
            }

        }
    }
    void OnTriggerExit(Collider coll)
    {
        if (isAlly == true && (coll.CompareTag("Animal")) && coll.gameObject == enemy)
        {

            enemy = null;//if the enemy is outside of the trigger collider reset the enemy to null.
        }
    }
}
