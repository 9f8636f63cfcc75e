/*
 * Holds both players' health and minion arrays for a networked match and survives scene loads. It
 * can host on port 2000, or connect to it, using the legacy Network API. Health changes are added
 * as given, so a damage call needs a negative healthChange to lower health.
 */
using UnityEngine;

public class Overlord : MonoBehaviour {
	public int serverHealth;
	public int clientHealth;
	public GameObject[] clientMinions;
	public GameObject[] serverMinions;
	public string hostIP;

	
	// Use this for initialization
	void Start () {
		hostIP = Network.player.ipAddress;


		DontDestroyOnLoad(this.gameObject);
	}

	
	void Update () {
		if(Network.isServer)
		{
		}
		if(Network.isClient)
		{
		}
	}

	public void HostServer() 
	{
		Network.InitializeServer(4, 2000, false);
	}
	
	public void JoinServer()
	{
		// Start sets hostIP to this machine's own address, so another host is reached only if
		// hostIP is changed first.
		Network.Connect(hostIP, 2000);
		Debug.Log("Give me a sec mate");
	}
	
	void OnFailedToConnect(NetworkConnectionError error)
	{
		Debug.Log("nah mate");
	}
	
	void OnConnectedToServer()
	{
		Debug.Log("Connected");
	}

	void OnPlayerConnected(NetworkPlayer net)
	{
		Debug.Log("Player Joined");
	}


	[RPC]
	void Spells(byte[] spells)
	{
	}
	
	[RPC]
	public void DamageServer(int healthChange, byte statusEffect)
	{
		serverHealth += healthChange;
	}

	public void BuffServer(int healthChange, byte statusEffect)
	{
		serverHealth += healthChange;
	}

	public void DamageClient(int healthChange, byte statusEffect)
	{
		clientHealth += healthChange;
	}

	[RPC]
	public void BuffClient(int healthChange, byte statusEffect)
	{
		clientHealth += healthChange;
	}

	
	[RPC]
	public void SpawnClientMinions(byte minionType)
	{
	}

	public void SpawnServerMinions(byte minionType)
	{

	}
}
