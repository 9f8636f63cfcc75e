/*
 * Drives a decoy unit: while selected, a right click on any collider within 100 units turns it
 * level toward the point and sends its NavMeshAgent there. With one health point, any positive
 * Damage calls DecoyDie by RPC on every peer, and each peer destroys its own copy.
 */
using UnityEngine;

public class DecoyAI : MonoBehaviour {
    private NavMeshAgent agent;
    private int health = 1;
    public bool isSelected;

    public GameObject selector;

	void Start () {
        agent = gameObject.GetComponent<NavMeshAgent>();
	}
    public void Select(bool selected)
    {
        isSelected = selected;
        selector.SetActive(selected);
    }
    public void Damage(int damage)
    {
        health -= damage;
        if (health <= 0)
        {
            GetComponent<NetworkView>().RPC("DecoyDie", RPCMode.All);
        }
    }
    [RPC]
    public void DecoyDie()
    {
        Destroy(gameObject);
    }
	
	// Update is called once per frame
	void Update () {
        if (isSelected)
        {
            RaycastHit hit = new RaycastHit();
            if (Input.GetButtonDown("Fire2") && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
            {
                transform.LookAt(new Vector3(hit.point.x, transform.position.y, hit.point.z));
                agent.destination = hit.point;
            }
        }
	}
}
