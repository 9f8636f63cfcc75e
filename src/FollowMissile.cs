using UnityEngine;

/// <summary>
/// Steers toward target each frame and deals 15 damage once within 1 unit. Target must be set
/// before the first Update; the missile goes away once the target is gone.
/// </summary>
public class FollowMissile : MonoBehaviour {
    private NavMeshAgent agent;
    public Transform target;

	// Use this for initialization
	void Start () {
        agent = gameObject.GetComponent<NavMeshAgent>();
	}
	
	// Update is called once per frame
	void Update () {
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }
        agent.destination = target.transform.position;
        if (Vector3.Distance(transform.position, target.position) < 1)
        {
            target.transform.GetComponent<NetworkView>().SendMessage("Damage", 15, SendMessageOptions.DontRequireReceiver);
            // Destroying right after the hit ensures the damage is sent only once.
            Destroy(gameObject);
        }
	}
}
