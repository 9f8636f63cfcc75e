/*
 * Sends Damage 50 to each Enemy-tagged collider that enters the bolt's trigger, and leaves the
 * bolt itself in place.
 */
using UnityEngine;

public class LightningBolt : MonoBehaviour {
    void OnTriggerEnter(Collider collision)
    {
        if (collision.transform.tag == "Enemy")
        {
            collision.transform.GetComponent<NetworkView>().SendMessage("Damage",50, SendMessageOptions.DontRequireReceiver);
        }
    }
}
