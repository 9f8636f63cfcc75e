/*
 * Keeps one ingredient pot. Its count comes from the desk's ingredients array, one token sits on
 * the pot while stock remains, and tokens that leave the cauldron are taken back.
 */
using UnityEngine;

public class IngPot : MonoBehaviour {
	WizardsDesk desk;
	public GameObject IngPrefab;
	int stock;
	public int componentNo;
	// Use this for initialization
	void Start () {
		desk = GameObject.Find("Desk").GetComponent<WizardsDesk>();
		stock = desk.ingredients[componentNo];
		replaceStock();
	}

	public void Stock(){
		stock += 1;
		desk.RemoveComponent (componentNo);
		// A count of 1 here means the pot was empty and had no token on it, so one is spawned.
		if(stock == 1)
			replaceStock();
	}

	public void replaceStock(){
		if(stock > 0)
		{
			GameObject token = Instantiate(IngPrefab, transform.position, transform.rotation) as GameObject;
			token.BroadcastMessage("setPersPot", this.gameObject);
				stock -=1;
		}
	}

}
