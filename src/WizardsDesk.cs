/*
 * Runs the spell-crafting desk. Each frame it reads the mouse to drag ingredient tokens and to
 * slide a spell book. Tokens and pots report through AddComponent and RemoveComponent, which move
 * counts between ingredients (the stock left, read by each pot at start) and ActiveIngredients
 * (the counts in the cauldron). CreateSpell matches those counts against fixed recipes, fills the
 * next of five spell slots and clears the cauldron. SendToServer then passes the spell array on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class WizardsDesk : MonoBehaviour {
	public bool Red;
	int currentSpell;
	GameObject CurrentlyHolding;
	public AudioClip[] Incantation;
	bool client;
	public GameObject book;
	int currentPage;
	public int[] ingredients = new int[16];
	int[] ActiveIngredients = new int[16];
	float mouseStart;
	bool bookUp;
	bool flicked;
	float StartBook;
	public float endPos;
	public GameObject[] buttons;
	public GameObject[] spellslot;
	public Sprite[] spellimg;
	/// <summary>
	/// Slots 0 to 4 take crafted spell numbers. Slot 5 is set to 1 at start for the red side.
	/// </summary>
	public byte[] spell = new byte[6];
	/// <summary>
	/// Steps the book one unit left every 0.01 seconds until x reaches -39 times currentPage, so
	/// page 2 stops at -78.
	/// </summary>
	public IEnumerator MoveForward(){
		while (book.transform.position.x > -39 * currentPage)
		{
			book.transform.position = new Vector3(book.transform.position.x -1,book.transform.position.y, book.transform.position.z);
			yield return new WaitForSeconds(.01f);
		}
	}
	
	public IEnumerator MoveBack(){
		while (book.transform.position.x < -39 * currentPage)
		{
			book.transform.position = new Vector3(book.transform.position.x + 1,book.transform.position.y, book.transform.position.z);
			yield return new WaitForSeconds(.01f);
		}
	}
	public IEnumerator AudioTimer(float time)
	{
		// CreateSpell passes the length of the clip it just started, so Incantation[9] plays half
		// a second after that clip ends.
		yield return new WaitForSeconds(time + .5f);
		GetComponent<AudioSource>().clip = Incantation[9];
		GetComponent<AudioSource>().Play();
	}
	// Use this for initialization
	void Start () {
		StartBook = book.transform.position.y;
		if(Red)
		{
			spell[5] = 1;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(1)){
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out hit)){
				if(hit.transform.tag == "Component" && !bookUp){
					hit.transform.BroadcastMessage("Remove");
				}
			}
		}
		if(Input.GetMouseButtonDown(0)){
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out hit)){
				if(hit.transform.tag == "Component" && !bookUp){
					hit.transform.position = new Vector3(hit.point.x,hit.point.y, hit.transform.position.z);
					CurrentlyHolding = hit.transform.gameObject;
				}
				else if(hit.transform.tag == "Book" && !bookUp)
				{
					// Setting flicked keeps the drag branch below from also moving the book during
					// this same press.
					flicked = true;
					book.transform.position = new Vector3(book.transform.position.x, endPos, book.transform.position.z);
					bookUp = true;
					buttons[1].SetActive(true);
					buttons[2].SetActive(true);
				}
				else{
					mouseStart = hit.point.y;
				}
			}
		}
		
		if(Input.GetMouseButton(0) && !flicked){
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out hit)){
				if(CurrentlyHolding != null)
				{
					CurrentlyHolding.transform.position = new Vector3(hit.point.x,hit.point.y, CurrentlyHolding.transform.position.z);
				}
				else if(!bookUp)
				{
					// While the book is down it follows only upward drags, and while it is up only
					// downward drags. Both are measured from the press point.
					if(hit.point.y - mouseStart > 0)
					{
						book.transform.position = new Vector3(book.transform.position.x, StartBook + (hit.point.y - mouseStart), book.transform.position.z);
					}
					
				}
				else
				{
					if(hit.point.y - mouseStart < 0)
					{
						book.transform.position = new Vector3(book.transform.position.x, endPos + (hit.point.y - mouseStart), book.transform.position.z);
					}
				}
			}
		}
		else if(CurrentlyHolding != null)
		{
			// This runs on the first frame the button is not held, which comes before the release
			// block below. The token is dropped where it was last placed.
			CurrentlyHolding.BroadcastMessage("Dropped");
			CurrentlyHolding = null;
		}
		if(Input.GetMouseButtonUp(0)){
			flicked = false;
			if(!bookUp)
			{
				
				// With StartBook 0, a press at y 1 released at y 6 leaves the book at 5, which is
				// over 4, so it snaps up to endPos. A smaller drag snaps it back.
				if(book.transform.position.y - StartBook > 4){
					book.transform.position = new Vector3(book.transform.position.x, endPos, book.transform.position.z);
					bookUp = true;
					buttons[1].SetActive(true);
					buttons[2].SetActive(true);
				}
				else{
					book.transform.position = new Vector3(book.transform.position.x, StartBook, book.transform.position.z);
				}
			}
			else{
				if(endPos - book.transform.position.y> 4){
					book.transform.position = new Vector3(book.transform.position.x, StartBook, book.transform.position.z);
					bookUp = false;
					buttons[1].SetActive(false);
					buttons[2].SetActive(false);
				}
				else{
					book.transform.position = new Vector3(book.transform.position.x, endPos, book.transform.position.z);
				}
			}
			mouseStart = 0;
		}
	}
	
	public void AddComponent(int compNo){
		ActiveIngredients[compNo] +=1;
		ingredients[compNo] -= 1;
		// The craft button only shows while the mix forms a spell and a slot is free.
		if(getSpell() > 0 && currentSpell < 5)
		{
			buttons[0].SetActive(true);
		}
		else
		{
			buttons[0].SetActive(false);
		}
	}
	public void RemoveComponent(int compNo){
		ActiveIngredients[compNo] -=1;
		ingredients[compNo] += 1;
		buttons[0].SetActive(getSpell() > 0 && currentSpell < 5);
	}
	public void CreateSpell()
	{
		spell[currentSpell] = (byte)getSpell ();
		// Spell numbers run 2..11 and map to spellimg 0..9.
		spellslot[currentSpell].GetComponent<Image>().sprite = spellimg[spell[currentSpell]-2];
		// Clear destroys only the tokens in the cauldron, so tokens on pots survive. The used
		// ingredients stay deducted from stock.
		GameObject[] tokens = GameObject.FindGameObjectsWithTag("Component");
		for(int i = 0; i < tokens.Length; i ++)
		{
			tokens[i].BroadcastMessage("Clear");
		}
		for (int i = 0; i < ActiveIngredients.Length; i++)
		{
			ActiveIngredients[i] = 0;
		}
		currentSpell += 1;
		if(currentSpell > 4){
			buttons[3].SetActive(true);
		}
		buttons[0].SetActive(false);
		// The upper bound is excluded for ints, so one of clips 0 to 7 plays.
		GetComponent<AudioSource>().clip = Incantation[Random.Range(0, 8)];
		GetComponent<AudioSource>().Play();
		StartCoroutine("AudioTimer", GetComponent<AudioSource>().clip.length);
	}
	public int getSpell(){
		int spellNum = 0;
		// A recipe needs exactly one of each of its three ingredients. Other tokens do not block
		// it, the first match in this order wins, and 0 means no spell. One each of 14, 3 and 15
		// gives 2.
		if(ActiveIngredients[14] == 1 && ActiveIngredients[3] ==1 && ActiveIngredients[15] == 1)
		{
			spellNum = 2;
		}
		else if(ActiveIngredients[4] == 1 && ActiveIngredients[8] ==1 && ActiveIngredients[1] == 1)
		{
			spellNum = 3;
		}
		else if(ActiveIngredients[10] == 1 && ActiveIngredients[9] ==1 && ActiveIngredients[15] == 1)
		{
			spellNum = 4;
		}
		else if(ActiveIngredients[12] == 1 && ActiveIngredients[2] ==1 && ActiveIngredients[0] == 1)
		{
			spellNum = 5;
		}
		else if(ActiveIngredients[14] == 1 && ActiveIngredients[7] ==1 && ActiveIngredients[9] == 1)
		{
			spellNum = 6;
		}
		else if(ActiveIngredients[13] == 1 && ActiveIngredients[11] ==1 && ActiveIngredients[2] == 1)
		{
			spellNum = 7;
		}
		else if(ActiveIngredients[5] == 1 && ActiveIngredients[0] ==1 && ActiveIngredients[1] == 1)
		{
			spellNum = 8;
		}
		else if(ActiveIngredients[8] == 1 && ActiveIngredients[14] ==1 && ActiveIngredients[11] == 1)
		{
			spellNum = 9;
		}
		else if(ActiveIngredients[15] == 1 && ActiveIngredients[3] ==1 && ActiveIngredients[9] == 1)
		{
			spellNum = 10;
		}
		else if(ActiveIngredients[10] == 1 && ActiveIngredients[9] ==1 && ActiveIngredients[12] == 1)
		{
			spellNum = 11;
		}
		return spellNum;
	}
	public void NextPage(){
		if(currentPage < 9){
			currentPage += 1;
			StartCoroutine("MoveForward");
		}
	}
	public void PreivousPage(){
		if(currentPage > 0)
		{
			currentPage -= 1;
			StartCoroutine("MoveBack");
		}
	}
	public void SendToServer(){
		for(int i = 0; i < spell.Length; i++)
		{
			Debug.Log("tree   " +spell[i]);
		}
		// Sends the whole six-byte array, slot 5 included, to every SendSpells method on the
		// NetworkKing object.
		GameObject.Find("NetworkKing").BroadcastMessage("SendSpells", spell);
	}
	
}
