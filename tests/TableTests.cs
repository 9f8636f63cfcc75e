/*
 * Drives the crafting table scene. Ingredient tokens are dragged from numbered pots into the
 * cauldron, named "calderon", and a matching recipe shows Craft, which fills the next spell slot.
 * The scene also covers tokens going back to their pots, the Send button after five spells, a
 * failed join and the book's movement. The assembly attribute stops tests from running in
 * parallel, so no two tests run at once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TableTests
{
	static WizardsDesk OpenDesk()
	{
		Program.Start("table");
		Engine.LoadScene("Scene");
		Program.Run("wait 0.1");
		return GameObject.Find("Desk").GetComponent<WizardsDesk>();
	}

	static bool Shown(string name) => Engine.Objects.First(o => o.name == name).activeInHierarchy;

	/// <summary>
	/// Tokens are counted by position: a token is at a spot when it lies within 0.1 of the named
	/// object.
	/// </summary>
	static GameObject[] TokensAt(string name) => GameObject.FindGameObjectsWithTag("Component")
		.Where(t => Vector3.Distance(t.transform.position, GameObject.Find(name).transform.position) < 0.1f).ToArray();

	static void Craft(params int[] pots)
	{
		foreach (int pot in pots)
			Program.Run("drag Pot" + pot + " calderon");
		Program.Run("press Craft");
	}

	[Fact]
	public void RecipesNeedExactlyOneOfEachListedIngredientAndTheFirstMatchWins()
	{
		// With 14, 3, 15 and 9 the result is 2. A second 14 changes it to 10, and removing 3
		// leaves no recipe (0), which also hides Craft.
		WizardsDesk desk = OpenDesk();
		foreach (int i in new[] { 14, 3, 15, 9 })
			desk.AddComponent(i);
		Assert.Equal(2, desk.getSpell());
		desk.AddComponent(14);
		Assert.Equal(10, desk.getSpell());
		desk.RemoveComponent(3);
		Assert.Equal(0, desk.getSpell());
		Assert.False(Shown("Craft"));
	}

	[Fact]
	public void AFailedJoinShowsTheJoinPanelAgain()
	{
		Program.Start("table");
		// No host is running here, so the join fails and the panel comes back within half a
		// second.
		Program.Run("press Join");
		Assert.False(Shown("JoinPanel"));
		Program.Run("wait 0.5");
		Assert.True(Shown("JoinPanel"));
		Assert.Equal("127.0.0.1", GameObject.Find("NetworkKing").GetComponent<TableNetworker>().hostIP);
	}

	[Fact]
	public void CraftingPutsTheSpellInTheNextSlotAndClearsTheCauldron()
	{
		WizardsDesk desk = OpenDesk();
		Program.Run("drag Pot14 calderon");
		Program.Run("drag Pot3 calderon");
		Assert.False(Shown("Craft"));
		Program.Run("drag Pot15 calderon");
		Assert.True(Shown("Craft"));
		// Each pot starts with 3. One drag leaves a count of 2, yet the pot still shows a single
		// token.
		Assert.Equal(2, desk.ingredients[14]);
		Assert.Single(TokensAt("Pot14"));
		Assert.Equal(3, TokensAt("calderon").Length);
		Program.Run("press Craft");
		Program.Run("wait 0.1");
		Assert.Equal("Lightning", GameObject.Find("Slot0").GetComponent<Image>().sprite.name);
		// Crafting empties the cauldron and writes spell 2 to slot 0, shown with the Lightning
		// sprite.
		Assert.Empty(TokensAt("calderon"));
		Assert.False(Shown("Craft"));
		Assert.Equal(2, desk.spell[0]);
	}

	[Fact]
	public void TokensGoBackToTheirPots()
	{
		WizardsDesk desk = OpenDesk();
		// A token dropped away from the cauldron goes back to its pot, and the pot's count returns
		// to 3. Dragging it out of the cauldron or right-clicking the cauldron does the same.
		Program.Run("drag Pot4 640 40");
		Assert.Single(TokensAt("Pot4"));
		Assert.Equal(3, desk.ingredients[4]);
		Program.Run("drag Pot4 calderon");
		Program.Run("drag calderon 640 40");
		Assert.Empty(TokensAt("calderon"));
		Assert.Equal(3, desk.ingredients[4]);
		Program.Run("drag Pot4 calderon");
		Program.Run("rclick calderon");
		Program.Run("wait 0.1");
		Assert.Empty(TokensAt("calderon"));
		Assert.Single(TokensAt("Pot4"));
		Assert.Equal(3, desk.ingredients[4]);
	}

	[Fact]
	public void APotRunsOutOfStockAndRefillsWhenATokenComesBack()
	{
		OpenDesk();
		// Three drags use up all of Pot7's stock, so no token is left to show at the pot until one
		// returns.
		for (int i = 0; i < 3; i++)
			Program.Run("drag Pot7 calderon");
		Assert.Empty(TokensAt("Pot7"));
		Program.Run("rclick calderon");
		Program.Run("wait 0.1");
		Assert.Single(TokensAt("Pot7"));
	}

	[Fact]
	public void SendShowsOnlyAfterTheFifthSpell()
	{
		WizardsDesk desk = OpenDesk();
		Craft(14, 3, 15);
		Craft(4, 8, 1);
		Craft(10, 9, 15);
		Craft(12, 2, 0);
		Assert.False(Shown("Send"));
		Craft(14, 7, 9);
		Assert.True(Shown("Send"));
		foreach (int pot in new[] { 14, 3, 15 })
			Program.Run("drag Pot" + pot + " calderon");
		Assert.False(Shown("Craft"));
		// Five crafts fill the slots. The sixth byte stays 0, the side byte GameTests uses for
		// blue, and a full desk no longer offers Craft.
		Assert.Equal(new byte[] { 2, 3, 4, 5, 6, 0 }, desk.spell);
	}

	[Fact]
	public void TheBookRisesTurnsItsPagesAndLowers()
	{
		WizardsDesk desk = OpenDesk();
		// A click raises the book to endPos. Next moves it to x -39 and Previous brings it back to
		// 0, each within a second.
		Program.Run("click Book");
		Assert.Equal(desk.endPos, desk.book.transform.position.y);
		Assert.True(Shown("Next") && Shown("Previous"));
		Program.Run("press Next");
		Program.Run("wait 1");
		Assert.Equal(-39, desk.book.transform.position.x);
		Program.Run("press Previous");
		Program.Run("wait 1");
		Assert.Equal(0, desk.book.transform.position.x);
		// A downward drag of 60 px keeps the book up, while 200 px lowers it to y -17 and hides
		// Next. An upward drag must likewise pass 60 px before the book rises.
		Program.Run("drag 640 400 640 340");
		Assert.Equal(desk.endPos, desk.book.transform.position.y);
		Program.Run("drag 640 400 640 200");
		Assert.Equal(-17, desk.book.transform.position.y);
		Assert.False(Shown("Next"));
		Program.Run("drag 640 100 640 160");
		Assert.Equal(-17, desk.book.transform.position.y);
		Program.Run("drag 640 100 640 300");
		Assert.Equal(desk.endPos, desk.book.transform.position.y);
	}
}
