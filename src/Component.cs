/*
 * Manages one ingredient token. When the desk reports a drop, a token inside the square of
 * half-width capRad around the cauldron is counted into the mix and its pot spawns a replacement.
 * A token dropped anywhere else snaps back to its pot. A counted token that is dragged out or
 * right-clicked returns its stock and destroys itself.
 */
using UnityEngine;

public class Component : MonoBehaviour {
	WizardsDesk desk;
	Vector3 cauldron;
	GameObject persPot;
	int ComponentNo;
	bool inCircle;
	float capRad = 3.0f;
	// Use this for initialization
	void Start () {
		desk = GameObject.Find("Desk").GetComponent<WizardsDesk>();
		cauldron = GameObject.Find("calderon").transform.position;
	}

	public void Dropped(){
		if(!inCircle)
		{
		// The bounds are strict: with the cauldron at (0,0) and capRad 3, x = 2.5 is inside but x
		// = 3 is not.
		if(transform.position.x < cauldron.x + capRad){
			if(transform.position.x > cauldron.x - capRad){
				if(transform.position.y < cauldron.y + capRad){
					if(transform.position.y > cauldron.y - capRad){
						persPot.BroadcastMessage("replaceStock");
						desk.AddComponent(ComponentNo);
						inCircle = true;
					}
				}
			}
		}
		if(!inCircle){
			transform.position = persPot.transform.position;
			}
		}
		else
			if(!((transform.position.x < cauldron.x + capRad) && 
			   (transform.position.x > cauldron.x - capRad) &&
			   (transform.position.y < cauldron.y + capRad) &&
			   (transform.position.y > cauldron.y - capRad)
			   ))
			{
				persPot.BroadcastMessage("Stock");
				Destroy(this.gameObject);
			}
	}
	
	public void Remove(){
		if(transform.position.x < cauldron.x + capRad){
			if(transform.position.x > cauldron.x - capRad){
				if(transform.position.y < cauldron.y + capRad){
					if(transform.position.y > cauldron.y - capRad){
						persPot.BroadcastMessage("Stock");
						Destroy(this.gameObject);
					}
				}
			}
		}
	}
	public void Clear(){
		if(inCircle){
			Destroy(this.gameObject);
		}
	}
	/// <summary>
	/// IngPot calls this right after spawning the token, so persPot and ComponentNo are set before
	/// any drop uses them.
	/// </summary>
	public void setPersPot(GameObject obj)
	{
		persPot = obj;
		ComponentNo = persPot.GetComponent<IngPot>().componentNo;
	}
}
