/*
 * Builds each scene's objects in code and registers the builders with Engine under the names
 * "Join", "Scene" and "Game". Register has to run before any LoadScene, because Engine.Reset drops
 * every builder, and Program.Start calls Register right after that reset. The builders also fill
 * two hooks that Program reads: Button stores an action in Program.Buttons under the button's
 * name, and Join and Game each set Program.Typed. Game first builds its effects, spells, units and
 * wizards, then takes them out of the scene with Engine.MakePrefab so they serve only as
 * templates, and finally instantiates an enemy wizard, decoy and golem from them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes and prefabs that Unity's scene and prefab data would hold, built in code: the join
/// scene and the desk "Scene" for the table, and the game scene. Art and sound are blank
/// placeholders.
/// </summary>
public static class Scenes
{
	public static void Register(bool red)
	{
		Engine.RegisterScene("Join", Join);
		// The lambda captures red, so every later load of "Scene" builds the desk with the colour
		// chosen at registration.
		Engine.RegisterScene("Scene", () => Desk(red));
		Engine.RegisterScene("Game", Game);
	}

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to the parent. For
	/// example, a Hand at z 1.5 under a wizard ends up 1.5 ahead along the wizard's rotation. A
	/// null tag keeps the default "Untagged", and a box adds a Collider of that size centred on the
	/// object.
	/// </summary>
	static GameObject Make(string name, float x = 0, float y = 0, float z = 0, Transform parent = null, string tag = null, Vector3? box = null)
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent;
		o.transform.localPosition = new Vector3(x, y, z);
		o.tag = tag ?? o.tag;
		if (box != null)
			o.AddComponent<Collider>().size = box.Value;
		return o;
	}

	/// <summary>
	/// The object has no components of its own; Program's press command finds it by name, requires
	/// it to be active in the hierarchy, then runs the stored action. A second button with the same
	/// name replaces the earlier action.
	/// </summary>
	static GameObject Button(string name, Action onClick, Transform parent = null)
	{
		Program.Buttons[name] = onClick;
		return Make(name, parent: parent);
	}

	static void Join()
	{
		GameObject king = Make("NetworkKing");
		TableNetworker table = king.AddComponent<TableNetworker>();
		king.AddComponent<NetworkView>().viewID = 1;
		GameObject panel = Make("JoinPanel", tag: "Unit");
		InputField ip = Make("IP", parent: panel.transform).AddComponent<InputField>();
		Program.Typed = text =>
		{
			ip.text = text;
			table.changeIP(text);
		};
		Button("Join", () =>
		{
			// The panel is hidden first, which also makes its child Join button inactive, so a
			// second press of Join is reported as "no shown button".
			panel.SetActive(false);
			table.JoinServer();
		}, panel.transform);
	}

	static void Desk(bool red)
	{
		// This camera sits at z -10 looking along +z and is tagged MainCamera, so Camera.main
		// finds it and world (0, 0) maps to the screen centre (640, 360).
		Make("Main Camera", z: -10, tag: "MainCamera").AddComponent<Camera>();
		Make("Table", z: 5, box: new Vector3(80, 40, 1));
		GameObject deskObject = Make("Desk");
		deskObject.AddComponent<AudioSource>();
		WizardsDesk desk = deskObject.AddComponent<WizardsDesk>();
		desk.Red = red;
		desk.ingredients = Enumerable.Repeat(3, 16).ToArray();
		desk.Incantation = Enumerable.Range(0, 10).Select(i => new AudioClip { name = "Incantation" + i, length = 1 }).ToArray();
		desk.book = Make("Book", y: -17, z: -3, tag: "Book", box: new Vector3(16, 2, 0.5f));
		desk.endPos = 0;
		// The four buttons are hidden at once, so press cannot reach them until something
		// activates their objects.
		desk.buttons = new[] { Button("Craft", desk.CreateSpell), Button("Next", desk.NextPage), Button("Previous", desk.PreivousPage), Button("Send", desk.SendToServer) };
		foreach (GameObject button in desk.buttons)
			button.SetActive(false);
		// Five slots in a row at y 15, at x = -8 + 4i, which gives -8, -4, 0, 4 and 8.
		desk.spellslot = Enumerable.Range(0, 5).Select(i => Make("Slot" + i, -8 + 4 * i, 15)).ToArray();
		foreach (GameObject slot in desk.spellslot)
			slot.AddComponent<Image>();
		desk.spellimg = new[] { "Lightning", "Invisibility", "Blink", "Decoys", "Heal", "Cold", "Missile", "Golem", "Haste", "Meteor" }
			.Select(n => new Sprite { name = n }).ToArray();
		Make("calderon", y: 8);
		GameObject token = Make("Token", tag: "Component", box: new Vector3(2, 2, 0.5f));
		token.AddComponent<Component>();
		// The token leaves the scene's object list and is kept only as the pots' IngPrefab.
		Engine.MakePrefab(token);
		for (int i = 0; i < 16; i++)
		{
			// Two rows of eight: x = -21 + 6 * (i % 8), with y -6 for pots 0–7 and -11 for pots
			// 8–15. For example, pot 9 is at (-15, -11), and Pot0 at (-21, -6) appears on screen
			// at (220, 240) through the desk camera.
			IngPot pot = Make("Pot" + i, -21 + 6 * (i % 8), i < 8 ? -6 : -11).AddComponent<IngPot>();
			pot.componentNo = i;
			pot.IngPrefab = token;
		}
	}

	static void Game()
	{
		GUISkin skin = new GUISkin();
		GameObject marker = Make("ClickMarker"), ice = Make("IceBlock"), heal = Make("Heal"), blink = Make("BlinkEffect");
		GameObject cold = Make("ConeOfCold");
		cold.AddComponent<Cold>();
		GameObject explosion = Make("Explosion");
		explosion.AddComponent<FireballScript>();
		Rigidbody fireball = Body("Fireball", false);
		fireball.gameObject.AddComponent<OnHitDestroy>();
		Rigidbody lightning = Body("Lightning", true);
		lightning.gameObject.AddComponent<LightningBolt>();
		Rigidbody missile = Body("MagicMissile", false);
		// This is twice the agent's default speed of 5.
		missile.gameObject.AddComponent<NavMeshAgent>().speed = 10;
		missile.gameObject.AddComponent<FollowMissile>();
		GameObject decoy = Unit("Decoy");
		decoy.AddComponent<DecoyAI>().selector = Selector(decoy);
		GameObject golem = Unit("Golem");
		Golem golemScript = golem.AddComponent<Golem>();
		golemScript.selector = Selector(golem);
		golemScript.hand = Make("Hand", z: 1.5f, parent: golem.transform);
		golemScript.iceBlock = ice;
		golemScript.fireball = fireball;
		GameObject red = Wizard("RedWizard"), blue = Wizard("BlueWizard");
		// Taking each template and its children out of the scene means Update, contacts and
		// Camera.main skip them, including the cameras inside the wizards, until copies are
		// instantiated.
		foreach (GameObject prefab in new[] { marker, ice, heal, blink, cold, explosion, fireball.gameObject, lightning.gameObject, missile.gameObject, decoy, golem, red, blue })
			Engine.MakePrefab(prefab);

		// Wizard is a local function, so the call on the line above may use it before its
		// declaration.
		GameObject Wizard(string name)
		{
			GameObject w = Unit(name);
			MovementTest m = w.AddComponent<MovementTest>();
			m.health = 100;
			m.myGraphics = Make("Graphics", parent: w.transform).transform;
			foreach (string part in new[] { "Body", "Hat" })
				Make(part, parent: m.myGraphics).AddComponent<Renderer>().material = new Material(name + part);
			m.selector = Selector(w);
			m.hand = Make("Hand", z: 1.5f, parent: w.transform);
			m.backLeft = Make("BackLeft", -1.5f, 0, -1.5f, w.transform).transform;
			m.backRight = Make("BackRight", 1.5f, 0, -1.5f, w.transform).transform;
			m.camHolder = Make("CamHolder", parent: w.transform).transform;
			// The camera sits 35 units up and 20 back from the holder, pitched 60 degrees down.
			GameObject camera = Make("Main Camera", 0, 35, -20, m.camHolder, "MainCamera");
			camera.transform.localRotation = Quaternion.Euler(60, 0, 0);
			camera.AddComponent<Camera>();
			camera.AddComponent<Selecter>().skin = skin;
			m.pointDis = marker;
			m.fireball = fireball;
			m.lightning = lightning;
			m.Missile = missile;
			m.magicMissile = missile.gameObject;
			m.invisMat = new Material("Invisible");
			m.heal = heal;
			m.coneOfCold = cold;
			m.explosion = explosion;
			m.blinkEffect = blink;
			m.decoy = decoy;
			m.golem = golem;
			m.iceBlock = ice;
			return w;
		}

		GameObject net = Make("Networker");
		net.AddComponent<NetworkView>().viewID = 1;
		Networker networker = net.AddComponent<Networker>();
		networker.texty = Make("IP").AddComponent<InputField>();
		networker.character = new[] { red, blue };
		networker.spawner = new[] { Make("Spawner0", z: 12), Make("Spawner1", z: -12) };
		networker.spawner[0].transform.rotation = Quaternion.Euler(0, 180, 0);
		Program.Typed = text =>
		{
			networker.texty.text = text;
			networker.updateIP(text);
		};
		Button("Host", networker.HostServer);
		Button("Join", networker.JoinServer);
		Make("Ground", box: new Vector3(200, 0.2f, 200));
		GameObject health = Make("CanvasHealth");
		health.AddComponent<Text>();
		health.AddComponent<UI>();
		// Camera.main picks the newest enabled MainCamera, so this one serves until a wizard copy
		// with an enabled camera enters the scene.
		GameObject overview = Make("Overview Camera", 0, 40, -30, tag: "MainCamera");
		overview.transform.rotation = Quaternion.Euler(50, 0, 0);
		overview.AddComponent<Camera>();
		// Takes the wizards' Pause messages until a wizard brings its own camera; selects nothing.
		overview.AddComponent<Selecter>().enabled = false;

		// Stand-ins for the opponent's units, which the network would bring.
		GameObject enemy = (GameObject)UnityEngine.Object.Instantiate(red, new Vector3(0, 1, 0), Quaternion.Euler(0, 180, 0));
		enemy.name = "EnemyWizard";
		// Enumerating camHolder visits its child transforms; Clone has remapped camHolder to the
		// copy's own holder. Disabling the copy's Camera keeps it out of Camera.main.
		foreach (Transform view in enemy.GetComponent<MovementTest>().camHolder)
		{
			view.GetComponent<Camera>().enabled = false;
			view.GetComponent<Selecter>().enabled = false;
		}
		// Each copy gets its own name, so press, click and Point can find it apart from the
		// templates.
		UnityEngine.Object.Instantiate(decoy, new Vector3(-5, 1, 2), Quaternion.identity).name = "EnemyDecoy";
		UnityEngine.Object.Instantiate(golem, new Vector3(5, 1, 2), Quaternion.identity).name = "EnemyGolem";
	}

	static Rigidbody Body(string name, bool trigger)
	{
		GameObject o = Make(name, box: new Vector3(0.5f, 0.5f, 0.5f));
		o.GetComponent<Collider>().isTrigger = trigger;
		Rigidbody body = o.AddComponent<Rigidbody>();
		// With AddForce this mass makes each unit of force change velocity by 1 / 0.05 * 0.02 =
		// 0.4 per frame.
		body.mass = 0.05f;
		return body;
	}

	static GameObject Unit(string name)
	{
		// Every unit is tagged "Enemy", has a 1×2×1 box and an agent, so Physics.Move walks it and
		// Contacts checks it.
		GameObject o = Make(name, tag: "Enemy", box: new Vector3(1, 2, 1));
		o.AddComponent<NavMeshAgent>();
		o.AddComponent<NetworkView>();
		return o;
	}

	static GameObject Selector(GameObject unit)
	{
		GameObject s = Make("Selector", y: -0.9f, parent: unit.transform);
		// The selector starts hidden, 0.9 below its unit's centre.
		s.SetActive(false);
		return s;
	}
}
