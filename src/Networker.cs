/*
 * Hosts or joins a game on port 2000, either through the H and J keys or through UI calls, and
 * spawns the player's wizard. Spawning instantiates character[i] over the network one unit above
 * spawner[i], so a spawner at (5,0,3) gives (5,1,3). It tags the wizard Mine so it can be selected
 * and keeps it in wizard. The spell setters copy the bytes and broadcast SetSpells to that wizard,
 * so a spawn must come first.
 */
using UnityEngine;
using UnityEngine.UI;

public class Networker : MonoBehaviour {
    public InputField texty;
    public bool isServer;
    public string hostIP;

    public GameObject[] character;
    public GameObject[] spawner;

    private GameObject wizard;

	void Start () {
        // Fills the address field with this machine's own IP by default.
        hostIP = Network.player.ipAddress;
        texty.text = hostIP;
	}
    public void updateIP(string newIP)
    {
        hostIP = newIP;
    }
    public void SpawnWizardLocal(int i)
    {
        Debug.Log(i);
        wizard = Network.Instantiate(character[i], new Vector3(spawner[i].transform.position.x,
            spawner[i].transform.position.y+1, spawner[i].transform.position.z), spawner[i].transform.rotation, 0) as GameObject;
        wizard.tag = "Mine";
    }
    [RPC]
    public void SpawnWizard(int i)
    {
        wizard = Network.Instantiate(character[i], new Vector3(spawner[i].transform.position.x,
            spawner[i].transform.position.y+1, spawner[i].transform.position.z), spawner[i].transform.rotation, 0) as GameObject;
        wizard.tag = "Mine";
    }
    public void SetSpellLocal(byte[] spells)
    {
        byte[] sp = new byte[spells.Length];
        for (int i = 0; i < spells.Length; i++)
        {
            sp[i] = spells[i];
            Debug.Log("Fuck you! " + sp[i]);
        }
        wizard.BroadcastMessage("SetSpells", sp);
    }
    [RPC]
    public void SetSpell(byte[] spells)
    {
        byte[] sp = new byte[spells.Length];
        for (int i = 0; i < spells.Length; i++)
        {
            sp[i] = spells[i];
        }
        wizard.BroadcastMessage("SetSpells", sp);
    }
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.H))
            HostServer();
        if (Input.GetKeyDown(KeyCode.J))
            JoinServer();
	}

    public void HostServer()
    {
        // Allows up to 4 connections without NAT punchthrough; NetworkOverlord is added only on
        // the hosting machine.
        Network.InitializeServer(4, 2000, false);
        gameObject.AddComponent<NetworkOverlord>();
    }
    public void JoinServer()
    {
        // Connects to the text in the input field, not to hostIP.
        Network.Connect(texty.text,2000);
        Debug.Log("Give me a sec mate");
    }
    void OnConnectedToServer()
    {
        Debug.Log("Connected");
    }
}
