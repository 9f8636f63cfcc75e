using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class GameNetworker : MonoBehaviour {
	public string hostIP;
    /// <summary>
    /// Only waits one second and does nothing else.
    /// </summary>
    public IEnumerator thing()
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
	/// Both calls need a NetworkManager on this same object.
	/// </summary>
	public void HostServer() 
	{
		GetComponent<NetworkManager>().StartHost();
	}
	
	public void JoinServer()
	{
		GetComponent<NetworkManager>().StartClient(); 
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
