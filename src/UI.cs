using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the health value sent by MovementTest.Damage through a broadcast.
/// </summary>
public class UI : MonoBehaviour {
    private Text health;
	// Use this for initialization
	void Start () {
		health = GetComponent<Text>();
	}
    public void SetHealth(int healthIn)
    {
        health.text = healthIn.ToString();
    }
	// Update is called once per frame
	void Update () {
	    
	}
}
