/*
 * Controls a summoned golem that chases a target and, within 5 units, stops and launches a
 * networked fireball, then waits 2 seconds before the next shot. SlowDown freezes it for 3 seconds
 * inside a networked ice block. One health point means any positive Damage kills it on every peer
 * by RPC. While selected, a right click on an Enemy sets the target; elsewhere it clears the
 * target and walks there.
 */
using UnityEngine;

public class Golem : MonoBehaviour {
    private NavMeshAgent agent;
    private int health = 1;
    public bool isSelected;

    public GameObject selector;
    public GameObject iceBlock;
    public GameObject hand;
    public Rigidbody fireball;

    private GameObject ice;
    private bool cantFire;
    private bool slow;
    private float slowCooldown;
    private float fireCooldown;
    public Transform target;

	void Start () {
        agent = gameObject.GetComponent<NavMeshAgent>();
	}
    public void Select(bool selected)
    {
        isSelected = selected;
        selector.SetActive(selected);
    }
    public void SlowDown(int duration)
    {
        // The argument is not used: the freeze always lasts 3 seconds, and calls made while
        // already frozen do nothing, so only one ice block is spawned per freeze.
        if (!slow)
        {
            agent.speed = 0;
            slow = true;
            slowCooldown = 3;
            ice = Network.Instantiate(iceBlock, transform.position + transform.up, Quaternion.identity, 0) as GameObject;
        }
    }
    public void Damage(int damage)
    {
        health -= damage;
        if (health <= 0)
        {
            GetComponent<NetworkView>().RPC("GolemDie", RPCMode.All);
        }
    }
    [RPC]
    public void GolemDie()
    {
        Destroy(gameObject);
    }

	void Update () {
        if (fireCooldown > 0)
        {
            fireCooldown -= Time.deltaTime;
        }
        else
        {
            // Firing is unblocked only once the cooldown reaches zero or below, so a 2-second
            // cooldown skips about 2 seconds of frames.
            cantFire = false;
        }
        if (target != null)
        {
            agent.destination = target.transform.position;
            if (Vector3.Distance(transform.position, target.position) < 5 && !cantFire)
            {
                fireCooldown = 2;
                // The halt lasts only this frame; on the next frame the agent is pointed at the
                // target again while the cooldown runs.
                agent.destination = transform.position; 
                Rigidbody fireballInstance = Network.Instantiate(fireball, hand.transform.position, transform.rotation, 0) as Rigidbody;
                cantFire = true;
                fireballInstance.AddForce(fireballInstance.transform.forward * 50);
            }
        }
        
        if (slowCooldown > 0)
        {
            slowCooldown -= Time.deltaTime;
        }
        else if (slow)
        {
            // When the 3 seconds run out, speed is reset to a fixed 5 and the ice block is removed
            // over the network.
            agent.speed = 5;
            slow = false;
            Network.Destroy(ice);
        }
        if (isSelected)
        {
            RaycastHit hit = new RaycastHit();
            if (Input.GetButtonDown("Fire2") && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
            {
                transform.LookAt(new Vector3(hit.point.x, transform.position.y, hit.point.z));
                if (hit.transform.tag == "Enemy")
                {
                    target = hit.transform;
                }
                else
                {
                    target = null;
                    agent.destination = hit.point;
                }
            }
        }
	}
}
