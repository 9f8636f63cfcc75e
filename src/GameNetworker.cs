using UnityEngine;
using System.Collections;

public class GameNetworker : MonoBehaviour {
	public string hostIP;
    /// <summary>
    /// Only waits one second and does nothing else.
    /// </summary>
    public IEnumerator WaitOneSecond()
	{
		yield return new WaitForSeconds(1.0f);
	}
	// Use this for initialization
	void Start () {
		// Only the local address, used when this machine hosts.
		hostIP = Network.player.ipAddress;
	}


	void Update () {
		if(Network.isServer)
		{
		}
		if(Network.isClient)
		{
		}
	}

	/// <summary>
	/// Both calls use the legacy network on port 2000, as the spells and units do.
	/// </summary>
	public void HostServer() 
	{
		Network.InitializeServer(4, 2000, false);
	}
	
	public void JoinServer()
	{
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
	/// <summary>
	/// Empty handlers; calls to them have no effect.
	/// </summary>
	[RPC]
	void position(Vector3 pos){
	}
	
	[RPC]
	void ReciveSpells()
	{
	}
}
