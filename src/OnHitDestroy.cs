/*
 * On any collision, sends Damage 10 if the other object is tagged Enemy, then destroys this
 * projectile whatever it hit.
 */
using UnityEngine;

public class OnHitDestroy : MonoBehaviour {
    void OnCollisionEnter(Collision collision)
    {
        if(collision.transform.tag =="Enemy")
        {
            collision.transform.GetComponent<NetworkView>().SendMessage("Damage", 10, SendMessageOptions.DontRequireReceiver);
        }
        Destroy(gameObject);
    }
	// Update is called once per frame
	void Update () {
	
	}
}
