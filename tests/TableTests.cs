using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TableTests
{
	static WizardsDesk OpenDesk(string side = "")
	{
		Program.Start("table", side);
		Engine.LoadScene("Scene");
		Program.Run("wait 0.1");
		return GameObject.Find("Desk").GetComponent<WizardsDesk>();
	}

	[Fact]
	public void RecipesNeedExactlyOneOfEachListedIngredientAndTheFirstMatchWins()
	{
		WizardsDesk desk = OpenDesk();
		GameObject craft = GameObject.Find("Craft");
		foreach (int i in new[] { 14, 3, 15, 9 })
			desk.AddComponent(i);
		Assert.Equal(2, desk.getSpell());
		desk.AddComponent(14);
		Assert.Equal(10, desk.getSpell());
		desk.RemoveComponent(3);
		Assert.Equal(0, desk.getSpell());
		Assert.False(craft.activeInHierarchy);
	}
}
