using UnityEngine;

/// <summary>
/// Joins the game server on port 2000 and then loads the play scene.
/// </summary>
public class TableNetworker : MonoBehaviour {
	public string hostIP;
	GameObject unit;
	// Use this for initialization
	void Start () {
		hostIP = Network.player.ipAddress;
		// Kept at start, since a tag lookup finds active objects only and the object is hidden later.
		unit = GameObject.FindGameObjectWithTag("Unit");
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void JoinServer()
	{
		Debug.Log("Give me a sec mate");
		// hostIP starts as this machine's own address until changeIP replaces it.
		Network.Connect(hostIP, 2000);
	}

	public void changeIP(string newValue){
		hostIP = newValue;
	}
	
	void OnConnectedToServer()
	{
		Application.LoadLevel("Scene");
	}
	
	void OnFailedToConnect(NetworkConnectionError error)
	{
		// Brings back the object tagged Unit when the connection fails.
		unit.SetActive(true);
	}
	public void SendSpells(byte[] spells){
		// The copy is sent, not the desk's own array.
		byte[] spellz = new byte[spells.Length];
		for(int i = 0; i < spells.Length; i++)
		{
			spellz[i] = spells[i];
		}
		for(int i = 0; i < spells.Length; i++)
		{
			Debug.Log(spellz[i]);
		}
		// Calls Spells on the server, so it needs a NetworkView on this object.
		GetComponent<NetworkView>().RPC("Spells", RPCMode.Server, spellz);
	}
	
	[RPC]
	public void Spells(byte[] spells)
	{
	}
}
