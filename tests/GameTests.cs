using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
	[Fact]
	public void AHitWizardShowsItsHealth()
	{
		Program.Start("game");
		Program.Run("wait 0.1");
		GameObject.Find("EnemyWizard").SendMessage("Damage", 15);
		Assert.Equal("85", GameObject.Find("CanvasHealth").GetComponent<Text>().text);
	}
}
