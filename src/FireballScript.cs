/*
 * Sends Damage 20 once, at spawn, to every Enemy-tagged object within 8 units of where the
 * fireball appears; nothing runs after Start.
 */
using UnityEngine;

public class FireballScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i =0; i < enemies.Length; i++)
        {
            if (Vector3.Distance(transform.position, enemies[i].transform.position)<= 8)
            {
                enemies[i].transform.GetComponent<NetworkView>().SendMessage("Damage",20, SendMessageOptions.DontRequireReceiver);
            }
        }
	}
}
