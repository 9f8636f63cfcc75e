/*
 * Runs the player's wizard: timed status effects, a six-slot spell bar and camera keys. Each frame
 * it ticks the slow, fire, haste and invisibility timers, drops a chosen slot that was already
 * used, and tells the main camera through Pause whether a spell is being aimed. Then, while the
 * wizard is selected, it handles right-click moves, left-click casts and the 1–6 slot keys. Slot 1
 * is always the fireball; slots 2–6 cast the spell id that SetSpells stored for them, and Cancel
 * runs before most casts.
 */
using UnityEngine;

public class MovementTest : MonoBehaviour {
    private NavMeshAgent agent;
    GameObject clickMarker;
    public Rect boundary;
    public int health;
    public Transform camHolder;
    public Transform myGraphics;
    public GameObject pointDis;
    public Rigidbody fireball;
    public Rigidbody lightning;
    /// <summary>
    /// Used flags indexed by slot minus 1; a slot whose flag is true can no longer be cast, and
    /// only Start resets the array.
    /// </summary>
    public bool[] spells;
    /// <summary>
    /// 0 means nothing is being aimed; 1 is the fireball, and 2–6 read their spell id from
    /// theSpells at slot minus 2.
    /// </summary>
    public int currentSpell;
    public Material invisMat;
    private bool invisible;
    public Rigidbody Missile;
    public GameObject heal;
    public GameObject coneOfCold;
    public GameObject hand;
    public Transform backLeft;
    public Transform backRight;
    public GameObject explosion;
    private bool turning;
    private float turnSpeed = 10;
    public GameObject blinkEffect;
    private bool silenced;
    /// <summary>
    /// Filled by the invisibility cast with each child renderer's material in child order, so a
    /// reveal can put them back in that same order.
    /// </summary>
    public Material[] lostMats;
    public GameObject decoy;
    public GameObject golem;
    public bool isSelected;
    public bool casting;
    private bool slow;
    private bool cantFire;
    public GameObject magicMissile;
    private float slowCooldown;
    /// <summary>
    /// Seconds left before the fireball can fire again; haste drains it at double rate.
    /// </summary>
    private float fireCooldown;
    private bool hasted;
    private float hasteCooldown;
    /// <summary>
    /// Seconds of invisibility left; the reveal happens on the first frame this is at or below zero
    /// while invisible is set.
    /// </summary>
    public float invisCoolDown;
    public byte[] theSpells;
    public GameObject selector;

    public GameObject iceBlock;
    public GameObject ice;

	// Use this for initialization
	void Start () {
        currentSpell = 0;
        spells = new bool[11];
        lostMats = new Material[7];
        agent = gameObject.GetComponent<NavMeshAgent>();
	}
    public void SetSpells(byte[] newSpells)
    {
        // Keeps only the first five bytes, one spell id for each of slots 2–6, so newSpells must
        // hold at least five; any later bytes are dropped.
        theSpells = new byte[5];
        for (int i = 0; i < 5; i++)
        {
            theSpells[i] = newSpells[i];
            Debug.Log("id " + theSpells[i]);
        }
    }
    public void SlowDown(int duration)
    {
        // The duration argument is not used: a hit freezes the wizard for a fixed 3 seconds, and
        // hits while already frozen do nothing.
        if (!slow)
        {
            agent.speed = 0;
            slow = true;
            slowCooldown = 3;
            ice = Network.Instantiate(iceBlock, transform.position + transform.up, Quaternion.identity, 0) as GameObject;
        }
    }
    /// <summary>
    /// Stops the wizard where it stands and undoes invisibility. Unless the wizard is slowed, it
    /// also restores speed 5 and ends haste; while slowed, speed stays 0 and haste is left as it
    /// is.
    /// </summary>
    void Cancel()//used for canceling spell precastings
    {
        agent.destination = transform.position;
        if (!slow)
        {
            agent.speed = 5;
            hasted = false;
        }
        if (invisible)
        {
            int i = 0;
            foreach (Transform graphicPart in myGraphics)
            {
                graphicPart.gameObject.GetComponent<Renderer>().material = lostMats[i];
                i++;
            }
            invisible = false;
        }
    }
    /// <summary>
    /// Deselection is refused while a spell is being aimed: the aim is dropped instead and the
    /// wizard stays selected, so a second Select(false) is needed.
    /// </summary>
    public void Select(bool selected)//called by broadcastmessage from selecting unit
    {
        if (selected == false)
        {
            if (!casting)
            {
                isSelected = selected;
            }
            else
            {
                casting = false;
                currentSpell = 0;
            }
        }
        else
        {
            isSelected = true;
        } 
        selector.SetActive(isSelected);
    }
    public void Damage(int damage)
    {
        health -= damage;
        // Pushes the new value to every SetHealth receiver under CanvasHealth, including values
        // below zero.
        GameObject.Find("CanvasHealth").BroadcastMessage("SetHealth", health);
        if (health <= 0)
        {
            GetComponent<NetworkView>().RPC("Die", RPCMode.All);
        }
    }
    [RPC]
    public void Die()
    {
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        // When the slow ends, speed is reset to 5 even if haste is still running.
        if (slowCooldown > 0)
        {
            slowCooldown -= Time.deltaTime;
        }
        else if (slow)
        {
            agent.speed = 5;
            slow = false;
            Network.Destroy(ice);
        }
        // While hasted, the cooldown drains twice per frame, so a 1-second cooldown lasts about
        // 0.5 seconds.
        if (fireCooldown > 0)
        {
            fireCooldown -= Time.deltaTime;
            if (hasted)
            {
                fireCooldown -= Time.deltaTime;
            }
        }
        else
        {
            cantFire = false;
        }
        if (hasteCooldown > 0)
        {
            hasteCooldown -= Time.deltaTime;
        }
        else if (hasted)
        {
            // When haste expires, speed returns to 5 only if the wizard is not slowed; otherwise
            // the slow's own expiry resets it later.
            hasted = false;
            if (!slow)
            {
                agent.speed = 5;
            }
        }
        if (invisCoolDown > 0)//invisible runs out and you are revealed
        {
            invisCoolDown -= Time.deltaTime;
        }
        else if (invisible)
        {
            int i = 0;
            foreach (Transform graphicPart in myGraphics)
            {
                graphicPart.gameObject.GetComponent<Renderer>().material = lostMats[i];
                i++;
            }
            invisible = false;
        }
        // A slot whose spell was already used is dropped the frame after it is chosen; for
        // example, pressing 3 after slot 3's heal was cast resets currentSpell to 0.
        if (currentSpell != 0 && casting)
        {
            if (spells[currentSpell - 1])
            {
                currentSpell = 0;
            }
        }

        // casting is always rebuilt from currentSpell here, so a value set elsewhere lasts only
        // until the next frame.
        if (currentSpell == 0)
        {
            casting = false;
        }
        else
        {
            casting = true;
        }
        // Sent every frame, so any Pause receiver on the main camera keeps following casting.
        Camera.main.SendMessage("Pause", casting);

        if (isSelected)
        {
            RaycastHit hit = new RaycastHit();//where the ray is aiming
            // A right click moves the wizard even while a spell is being aimed.
            if (Input.GetButtonDown("Fire2"))
            {
                Debug.Log("Got it");
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                {
                    transform.LookAt(new Vector3(hit.point.x, transform.position.y, hit.point.z));
                    agent.destination = hit.point;
                    // At most one click marker exists at a time, and each lasts half a second.
                    if (clickMarker != null)
                    {
                        Destroy(clickMarker);
                    }
                    clickMarker = Instantiate(pointDis, hit.point, Quaternion.identity) as GameObject;
                    Destroy(clickMarker, .5f);
                }
            }
            if (Input.GetButtonDown("Fire1") && !silenced && casting)//for casting spells, learn form of spell, then call what it does, then allow player to aim spell, cast when fire1 pressed
            {
                // Slot 1 (fireball) and any slot holding id 2 (lightning) need a ray hit to aim;
                // every other id is handled in the else branch. For example, theSpells {2,...}
                // makes slot 2 lightning, because theSpells[2-2] is 2.
                if (currentSpell == 1 || (currentSpell >= 2 && theSpells[currentSpell - 2] == 2))
                {
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                    {
                        if (spells[currentSpell - 1] == false)
                        {
                            Cancel();
                            transform.LookAt(new Vector3(hit.point.x, transform.position.y, hit.point.z));
                            Rigidbody spellInstance = null;
                            // If the fireball is still cooling down, nothing spawns and
                            // currentSpell stays 1, so the player can click again once the
                            // cooldown ends; Cancel has still stopped the wizard.
                            if (currentSpell == 1 && !cantFire)
                            {
                                spellInstance = Network.Instantiate(fireball, hand.transform.position, transform.rotation, 0) as Rigidbody;
                                // The fireball never sets its used flag, so slot 1 stays reusable
                                // and only the 1-second cooldown limits it.
                                currentSpell = 0;
                                fireCooldown = 1;
                                cantFire = true;
                            }
                            if (currentSpell >= 2 && theSpells[currentSpell - 2] == 2)
                            {
                                spellInstance = Network.Instantiate(lightning, hand.transform.position, transform.rotation, 0) as Rigidbody;
                                // Marking the slot used makes the next frame clear currentSpell.
                                spells[currentSpell - 1] = true;
                            }
                            if (spellInstance != null)
                            {
                                // Both projectiles are pushed along the wizard's facing, which was
                                // turned toward the hit point above.
                                spellInstance.AddForce(spellInstance.transform.forward * 50);
                            }
                        }
                    }
                }
                else
                {
                    if (currentSpell >= 2 && theSpells[currentSpell - 2] == 3)//invisiblity
                    {
                        if (spells[currentSpell - 1] == false)
                        {
                            Cancel();
                            int i = 0;
                            foreach (Transform graphicPart in myGraphics)
                            {
                                // Each child's current material is saved by child index before
                                // invisMat replaces it.
                                lostMats[i] = graphicPart.gameObject.GetComponent<Renderer>().material;
                                graphicPart.gameObject.GetComponent<Renderer>().material = invisMat;
                                i++;
                            }
                            spells[currentSpell - 1] = true;
                            invisible = true;
                            // Invisibility lasts 5 seconds unless a later Cancel reveals the
                            // wizard sooner.
                            invisCoolDown = 5;
                        }
                    }
                    if (currentSpell >= 2 && theSpells[currentSpell - 2] == 4)
                    {
                        if (spells[currentSpell - 1] == false)
                        {
                            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                            {
                                Network.Instantiate(blinkEffect, transform.position, Quaternion.identity, 0);
                                // The agent is off during the teleport so it does not fight the
                                // direct position write; it is turned back on at the new spot.
                                agent.enabled = false;
                                transform.LookAt(new Vector3(hit.point.x, transform.position.y, hit.point.z));
                                // The wizard lands 2 units above the hit point; for example, a hit
                                // at (10,0,4) places it at (10,2,4).
                                transform.position = new Vector3(hit.point.x, hit.point.y + 2, hit.point.z);
                                agent.enabled = true;
                                spells[currentSpell - 1] = true;
                                // Cancel runs after the move, so the destination becomes the new
                                // position rather than an older target.
                                Cancel();
                            }
                        }
                    }
                    if (currentSpell >= 2 && theSpells[currentSpell - 2] == 5)
                    {
                        if (spells[currentSpell - 1] == false)
                        {
                            Cancel();
                            GameObject decoyInstance = Network.Instantiate(decoy, backLeft.position, transform.rotation, 0) as GameObject;
                            // The decoys are tagged Mine so clicks and drag boxes can select them.
                            decoyInstance.tag = "Mine";
                            decoyInstance = Network.Instantiate(decoy, backRight.position, transform.rotation, 0) as GameObject;
                            decoyInstance.tag = "Mine";
                            spells[currentSpell - 1] = true;
                        }
                    }
                    if (currentSpell >= 2 && theSpells[currentSpell - 2] == 6)//heal spell
                    {
                        if (spells[currentSpell - 1] == false)
                        {
                            Cancel();
                            Network.Instantiate(heal, transform.position, transform.rotation, 0);
                            spells[currentSpell - 1] = true;
                            // Heal adds 30 and caps the total at 100: 85 becomes 100, and 40
                            // becomes 70.
                            health += 30;
                            if (health > 100)
                            {
                                health = 100;
                            }
                            GameObject.Find("CanvasHealth").BroadcastMessage("SetHealth", health);
                        }
                    }
                    if (currentSpell >= 2 && theSpells[currentSpell - 2] == 7)//aura spell of cold
                    {
                        if (spells[currentSpell - 1] == false)
                        {
                            Cancel();
                            GameObject cone = Network.Instantiate(coneOfCold, transform.position, transform.rotation, 0) as GameObject;
                            // Parenting makes the cone move with the wizard until it is destroyed
                            // after 3 seconds.
                            cone.transform.parent = transform;
                            Destroy(cone, 3);
                            spells[currentSpell - 1] = true;
                        }
                    }
                    if (currentSpell >= 2 && theSpells[currentSpell - 2] == 8)//magic missile
                    {
                        if (spells[currentSpell - 1] == false)
                        {
                            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                            {
                                Cancel();
                                // Only an Enemy hit launches the missile and uses the slot; any
                                // other hit drops the aim without spending it.
                                if (hit.transform.tag == "Enemy")
                                {
                                    GameObject missileInstance = Network.Instantiate(magicMissile, hand.transform.position, transform.rotation, 0) as GameObject;
                                    missileInstance.GetComponent<FollowMissile>().target = hit.transform;
                                    spells[currentSpell - 1] = true;
                                }
                                else
                                {
                                    currentSpell = 0;
                                    casting = false;
                                }
                            }
                        }
                    }
                    if (currentSpell >= 2 && theSpells[currentSpell - 2] == 9)//golem
                    {
                        if (spells[currentSpell - 1] == false)
                        {
                            Cancel();
                            GameObject golemInstance = Network.Instantiate(golem, backLeft.position, transform.rotation, 0) as GameObject;
                            golemInstance.tag = "Mine";
                            spells[currentSpell - 1] = true;
                        }
                    }
                    if (currentSpell >= 2 && theSpells[currentSpell - 2] == 10)//haste
                    {
                        if (spells[currentSpell - 1] == false)
                        {
                            Cancel();
                            // Haste sets speed to 10 for 5 seconds; Update then ends it and
                            // restores 5 unless the wizard is slowed.
                            agent.speed = 10;
                            spells[currentSpell - 1] = true;
                            hasteCooldown = 5;
                            hasted = true;
                        }
                    }
                    if (currentSpell >= 2 && theSpells[currentSpell - 2] == 11)//meteor
                    {
                        if (spells[currentSpell - 1] == false)
                        {
                            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
                            {
                                Cancel();
                                // The explosion appears at the hit point, and this peer's instance
                                // is removed after 1.5 seconds.
                                GameObject boom = Network.Instantiate(explosion, hit.point, Quaternion.identity, 0) as GameObject;
                                Destroy(boom, 1.5f);
                                spells[currentSpell - 1] = true;
                            }
                        }
                    }
                }
            }
            // The slot keys set currentSpell directly; choosing a used slot is undone by the next
            // frame's check.
            if (Input.GetKeyDown(KeyCode.Alpha1))//spell switches
            {
                currentSpell = 1;
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                currentSpell = 2;
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                currentSpell = 3;
            }
            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                currentSpell = 4;
            }
            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                currentSpell = 5;
            }
            if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                currentSpell = 6;
            }
        }
        // The camera keys work whether or not the wizard is selected; D and A turn the camera
        // holder 3 degrees per frame.
        if (Input.GetKey(KeyCode.D))
        {
            camHolder.Rotate(new Vector3(0, -3, 0));
        }
        if (Input.GetKey(KeyCode.A))
        {
            camHolder.Rotate(new Vector3(0, 3, 0));
        }
        if (Input.GetKey(KeyCode.W))
        {
            Vector3 pos = Camera.main.transform.position;
            // W steps one unit forward only while the camera's height is at least 30, and S steps
            // back only while it is at most 45. The check comes before each step, so one step can
            // pass the limit.
            if (pos.y >= 30)
            {
                Camera.main.transform.Translate(Vector3.forward);
            }
        }
        if (Input.GetKey(KeyCode.S))
        {
            if (Camera.main.transform.position.y <= 45)
            {
                Camera.main.transform.Translate(Vector3.back);
            }
        }
    }
}
