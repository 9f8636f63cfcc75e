/*
 * Each frame, finds every Enemy-tagged object and sends Damage 10 and SlowDown 5 to those within 2
 * units, so the damage repeats on every frame an enemy stays in range.
 */
using UnityEngine;

public class Cold : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	    GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = 0; i < enemies.Length; i++)
        {
            if (Vector3.Distance(transform.position, enemies[i].transform.position) <= 2)
            {
                enemies[i].transform.GetComponent<NetworkView>().SendMessage("Damage",10, SendMessageOptions.DontRequireReceiver);
                enemies[i].transform.GetComponent<NetworkView>().SendMessage("SlowDown",5, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

}
