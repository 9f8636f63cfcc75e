/*
 * Added to the host by HostServer, it receives the spell loadout by RPC, so the array must hold at
 * least six bytes. If the sixth byte is 1, it asks the other peers to spawn wizard 0 and set its
 * spells; otherwise the host spawns wizard 1 locally with the same loadout.
 */
using UnityEngine;

public class NetworkOverlord : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
    [RPC]
    public void Spells(byte[] spells)
    {
        byte[] sp = new byte[spells.Length];
        for (int i = 0; i < spells.Length; i++)
        {
            sp[i] = spells[i];
            Debug.Log(sp[i]);
        }
        Debug.Log(spells[3]);
        if (spells[5] == 1)
        {
            GetComponent<NetworkView>().RPC("SpawnWizard", RPCMode.Others, 0);
            GetComponent<NetworkView>().RPC("SetSpell", RPCMode.Others, sp);
        }
        else
        {
            gameObject.BroadcastMessage("SpawnWizardLocal", 1);
            gameObject.BroadcastMessage("SetSpellLocal", sp);
        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
