/*
 * Plays a hosted game through Program.Run script commands (key presses, clicks, right-clicks,
 * drags, holds and timed waits) and checks the results on scene objects: selection, walking, the
 * camera, spells, the golem and decoys, and freezing. The checks read clone counts, the
 * CanvasHealth text and NavMeshAgent speed. Every test begins with Spawn, which leaves the blue
 * wizard selected and carrying the given spell bytes. Cast then presses a slot's number key and
 * clicks a target, which is either a named object or the Ground screen point.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests
{
	/// <summary>Hosts a game, has the blue table's spells arrive and selects the wizard.</summary>
	static MovementTest Spawn(params byte[] spells)
	{
		Program.Start("game");
		Program.Run("key H");
		// The appended 0 is the final side byte that GameTests sends for the blue table, so the
		// Spells message holds the five spells followed by the side.
		GameObject.Find("Networker").GetComponent<NetworkView>().RPC("Spells", RPCMode.Server, spells.Append((byte)0).ToArray());
		Program.Run("wait 0.1");
		Program.Run("click BlueWizard(Clone)");
		return GameObject.Find("BlueWizard(Clone)").GetComponent<MovementTest>();
	}

	static void Cast(int slot, string at)
	{
		Program.Run("key " + slot);
		Program.Run("click " + at);
	}

	static int Count(string name) => Engine.Objects.Count(o => o.name == name);
	static T Find<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();
	static string HealthShown => Find<Text>("CanvasHealth").text;
	/// <summary>
	/// This screen point is open ground in front of the wizard. Walking or blinking there ends near
	/// z -6.1, starting from the spawn at z -12.
	/// </summary>
	const string Ground = "640 450";

	[Fact]
	public void SelectingByClickAndBoxButNotWhileASpellIsArmed()
	{
		MovementTest wizard = Spawn(2, 3, 4, 5, 6);
		// Four clicks in a row must leave the wizard selected, so clicking a unit that is already
		// selected does not toggle it off.
		for (int i = 0; i < 4; i++)
			Program.Run("click BlueWizard(Clone)");
		Assert.True(wizard.isSelected && wizard.selector.activeInHierarchy);
		Program.Run("click " + Ground);
		Assert.False(wizard.isSelected || wizard.selector.activeInHierarchy);
		// A box dragged from (540, 300) to (740, 420) surrounds the wizard's screen position, and
		// that alone must select it.
		Program.Run("drag 540 300 740 420");
		Assert.True(wizard.isSelected);
		Cast(1, Ground);
		Assert.True(wizard.isSelected);
		// Slot 2 is armed and not yet cast, so the Select(false) message must not clear the
		// selection. Afterwards the armed spell is expected to be back to 0.
		Program.Run("key 2");
		wizard.BroadcastMessage("Select", false);
		Program.Run("wait 0.1");
		Assert.True(wizard.isSelected && wizard.selector.activeInHierarchy);
		Assert.Equal(0, wizard.currentSpell);
	}

	[Fact]
	public void ControlClickAddsAndAClickElsewhereClears()
	{
		MovementTest wizard = Spawn(5, 3, 4, 2, 6);
		// The slot-2 cast with these spells leaves a Decoy(Clone). A plain click on it replaces
		// the wizard in the selection.
		Cast(2, Ground);
		DecoyAI decoy = Find<DecoyAI>("Decoy(Clone)");
		Program.Run("click Decoy(Clone)");
		Assert.True(decoy.isSelected);
		Assert.False(wizard.isSelected);
		Program.Run("hold LeftControl");
		Program.Run("click BlueWizard(Clone)");
		Program.Run("release LeftControl");
		Assert.True(decoy.isSelected && wizard.isSelected);
		Program.Run("click " + Ground);
		Assert.False(decoy.isSelected || wizard.isSelected);
	}

	[Fact]
	public void TheWizardWalksWhereRightClickedAndTheCameraTurnsAndZooms()
	{
		MovementTest wizard = Spawn(2, 3, 4, 5, 6);
		// The right-click drops one ClickMarker that is gone within half a second. The wizard then
		// needs about a second more to reach z -6.1.
		Program.Run("rclick " + Ground);
		Assert.Equal(1, Count("ClickMarker(Clone)"));
		Program.Run("wait 0.5");
		Assert.Equal(0, Count("ClickMarker(Clone)"));
		Program.Run("wait 1");
		Assert.Equal(-6.1f, wizard.transform.position.z, 1);
		Transform camera = Camera.main.transform;
		// Holding A for 0.2 s pans the camera past x -5. Holding W for 0.5 s puts its height in
		// 28–30, and holding S for one second then lifts it into 45–47.
		Program.Run("hold A");
		Program.Run("wait 0.2");
		Program.Run("release A");
		Assert.True(camera.position.x < -5);
		Program.Run("hold W");
		Program.Run("wait 0.5");
		Program.Run("release W");
		Assert.InRange(camera.position.y, 28, 30);
		Program.Run("hold S");
		Program.Run("wait 1");
		Program.Run("release S");
		Assert.InRange(camera.position.y, 45, 47);
	}

	[Fact]
	public void EachSlotCastsItsSpell()
	{
		MovementTest wizard = Spawn(2, 3, 4, 5, 6);
		Cast(1, "EnemyWizard");
		Assert.Equal(1, Count("Fireball(Clone)"));
		Program.Run("wait 0.8");
		Assert.Equal("90", HealthShown);
		Cast(2, "EnemyWizard");
		Program.Run("wait 0.8");
		Assert.Equal("40", HealthShown);
		Cast(3, Ground);
		// Invisibility is checked by material name on every child of myGraphics.
		Assert.All(wizard.myGraphics.Cast<Transform>(), part => Assert.Equal("Invisible", part.GetComponent<Renderer>().material.name));
		Cast(4, Ground);
		Assert.Equal(1, Count("BlinkEffect(Clone)"));
		// The blink lands at the same z as walking to Ground, so its effect appears at once and
		// the move needs no wait.
		Assert.Equal(-6.1f, wizard.transform.position.z, 1);
		Cast(5, Ground);
		Assert.Equal(new[] { "Mine", "Mine" }, GameObject.FindGameObjectsWithTag("Mine").Where(o => o.name == "Decoy(Clone)").Select(o => o.tag));
		// From 60 the heal must give exactly 90, a gain of 30.
		wizard.health = 60;
		Cast(6, Ground);
		Assert.Equal(1, Count("Heal(Clone)"));
		Assert.Equal(90, wizard.health);
	}

	[Fact]
	public void SpellsHurtEnemyUnits()
	{
		MovementTest wizard = Spawn(8, 11, 7, 10, 9);
		Cast(2, "EnemyWizard");
		Assert.Equal(1, Count("MagicMissile(Clone)"));
		// The missile is slower than the fireball: 1.5 s before the text reads 85, which is 15
		// damage.
		Program.Run("wait 1.5");
		Assert.Equal("85", HealthShown);
		// This slot's hit lands at once, taking 85 to 65, and the same cast removes the enemy
		// decoy and golem. No Explosion(Clone) may be left 1.5 s later.
		Cast(3, "EnemyWizard");
		Assert.Equal("65", HealthShown);
		Assert.Null(GameObject.Find("EnemyDecoy"));
		Assert.Null(GameObject.Find("EnemyGolem"));
		Program.Run("wait 1.5");
		Assert.Equal(0, Count("Explosion(Clone)"));
		Cast(5, Ground);
		Assert.Equal(10, wizard.GetComponent<NavMeshAgent>().speed);
		// The wizard walks toward the enemy for 1.2 s so that the cone, parented to the wizard,
		// reaches it. Within 0.2 s the enemy has died and one IceBlock is left.
		Program.Run("rclick EnemyWizard");
		Program.Run("wait 1.2");
		Cast(4, Ground);
		Assert.Equal(wizard.transform, GameObject.Find("ConeOfCold(Clone)").transform.parent);
		Program.Run("wait 0.2");
		Assert.Null(GameObject.Find("EnemyWizard"));
		Assert.Equal(1, Count("IceBlock(Clone)"));
	}

	[Fact]
	public void DecoysAndTheGolemObeyAndDieOfAnyHit()
	{
		Spawn(9, 5, 2, 3, 4);
		Cast(2, Ground);
		Golem golem = Find<Golem>("Golem(Clone)");
		Program.Run("click Golem(Clone)");
		Program.Run("rclick EnemyWizard");
		Assert.Equal("EnemyWizard", golem.target.gameObject.name);
		// The loop polls in 0.02 s steps, up to 3 s, until the golem's first hit makes the health
		// text non-empty.
		for (int i = 0; i < 150 && HealthShown == ""; i++)
			Program.Run("wait 0.02");
		Assert.Equal("90", HealthShown);
		// The golem hits for 10, and the next blow comes between 1.5 s and 2.3 s after the first.
		Program.Run("wait 1.5");
		Assert.Equal("90", HealthShown);
		Program.Run("wait 0.8");
		Assert.Equal("80", HealthShown);
		golem.SendMessage("SlowDown", 5);
		// The golem freezes like a wizard: one IceBlock and speed 0, then back to 5 after just
		// over 3 s.
		Assert.Equal(1, Count("IceBlock(Clone)"));
		Assert.Equal(0, golem.GetComponent<NavMeshAgent>().speed);
		Program.Run("wait 3.1");
		Assert.Equal(0, Count("IceBlock(Clone)"));
		Assert.Equal(5, golem.GetComponent<NavMeshAgent>().speed);
		Program.Run("click BlueWizard(Clone)");
		Cast(3, Ground);
		// The last Decoy(Clone) is picked by projecting its position to screen space and clicking
		// that point. The right-click at 340 450 must move it more than one unit in 0.3 s.
		Transform decoy = Engine.Objects.Last(o => o.name == "Decoy(Clone)").transform;
		Vector3 before = decoy.position, at = Camera.main.WorldToScreenPoint(before);
		Program.Run($"click {at.x} {at.y}");
		Program.Run("rclick 340 450");
		Program.Run("wait 0.3");
		Assert.True(Vector3.Distance(before, decoy.position) > 1);
		// A single point of damage must destroy the golem and one decoy. Only one Decoy(Clone)
		// remains, so this cast left two.
		decoy.SendMessage("Damage", 1);
		golem.SendMessage("Damage", 1);
		Program.Run("wait 0.1");
		Assert.Equal(1, Count("Decoy(Clone)"));
		Assert.Equal(0, Count("Golem(Clone)"));
	}

	[Fact]
	public void AHitWizardShowsItsHealthFreezesAndDies()
	{
		Spawn(2, 3, 4, 5, 6);
		MovementTest enemy = Find<MovementTest>("EnemyWizard");
		// Wizards start at 100 health, so 30 damage shows 70.
		enemy.SendMessage("Damage", 30);
		Assert.Equal("70", HealthShown);
		enemy.SendMessage("SlowDown", 5);
		Assert.Equal(1, Count("IceBlock(Clone)"));
		Assert.Equal(0, enemy.GetComponent<NavMeshAgent>().speed);
		Program.Run("wait 3.1");
		Assert.Equal(0, Count("IceBlock(Clone)"));
		enemy.SendMessage("Damage", 70);
		Assert.Equal("0", HealthShown);
		Program.Run("wait 0.1");
		Assert.Null(GameObject.Find("EnemyWizard"));
	}

	[Fact]
	public void TheFireballCoolsDownEachSlotCastsOnceAndTheMissileNeedsAnEnemy()
	{
		MovementTest wizard = Spawn(2, 8, 3, 4, 5);
		Cast(1, "EnemyWizard");
		// A second cast at once adds no second fireball, and one second later the count is still
		// one.
		Cast(1, "EnemyWizard");
		Assert.Equal(1, Count("Fireball(Clone)"));
		Program.Run("wait 1");
		Cast(1, "EnemyWizard");
		Assert.Equal(1, Count("Fireball(Clone)"));
		Cast(2, "EnemyWizard");
		Cast(2, "EnemyWizard");
		Assert.Equal(1, Count("Lightning(Clone)"));
		// Casting a slot the second time yields no second Lightning, and the cast leaves the
		// wizard deselected, hence the click before the next cast.
		Assert.False(wizard.isSelected);
		Program.Run("click BlueWizard(Clone)");
		// The missile needs an enemy target. A ground click casts nothing and disarms the slot
		// back to 0.
		Cast(3, Ground);
		Assert.Equal(0, Count("MagicMissile(Clone)"));
		Assert.Equal(0, wizard.currentSpell);
		Cast(3, "EnemyWizard");
		Assert.Equal(1, Count("MagicMissile(Clone)"));
		// When the missile's target dies, the missile is removed within 0.1 s.
		Find<MovementTest>("EnemyWizard").SendMessage("Damage", 100);
		Program.Run("wait 0.1");
		Assert.Equal(0, Count("MagicMissile(Clone)"));
	}

	[Fact]
	public void HealIsCappedAndHasteAndSlowWearOffWithoutRestacking()
	{
		MovementTest wizard = Spawn(6, 10, 10, 3, 4);
		NavMeshAgent agent = wizard.GetComponent<NavMeshAgent>();
		wizard.health = 85;
		Cast(2, Ground);
		// From 85 the heal of 30 stops at the cap of 100 instead of reaching 115.
		Assert.Equal(100, wizard.health);
		Cast(3, Ground);
		Assert.Equal(10, agent.speed);
		Program.Run("wait 5.1");
		Assert.Equal(5, agent.speed);
		// Haste is cast again here. The second SlowDown comes 5.1 s after this cast, past haste's
		// 5 s. It adds no second IceBlock and does not restart the 3 s freeze: 1.5 s later, 3.1 s
		// after the first, the block is gone and speed is the base 5, not 10.
		Cast(4, Ground);
		Program.Run("wait 3.5");
		wizard.SendMessage("SlowDown", 5);
		Program.Run("wait 1.6");
		wizard.SendMessage("SlowDown", 5);
		Assert.Equal(1, Count("IceBlock(Clone)"));
		Assert.Equal(0, agent.speed);
		Program.Run("wait 1.5");
		Assert.Equal(0, Count("IceBlock(Clone)"));
		Assert.Equal(5, agent.speed);
	}
}
