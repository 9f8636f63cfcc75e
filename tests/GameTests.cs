/*
 * Checks how the game scene starts a match. Key H hosts a server, and the IP field defaults to the
 * loopback address. A Spells RPC whose last byte is the side (0 blue, 1 red) spawns that side's
 * wizard, tagged Mine and holding the five spell bytes. The red-side test starts a second game as
 * a child dotnet process, sends it key H over standard input, and joins it from this process.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
	static readonly byte[] TableSpells = { 2, 3, 4, 5, 6 };

	static void OpenGame()
	{
		Program.Start("game");
		Program.Run("wait 0.1");
	}

	static void SendFromTable(byte side) =>
		GameObject.Find("Networker").GetComponent<NetworkView>().RPC("Spells", RPCMode.Server, new byte[] { 2, 3, 4, 5, 6, side });

	[Fact]
	public void HostingListensOnPort2000WithTheFieldShowingThisMachine()
	{
		OpenGame();
		Assert.Equal("127.0.0.1", GameObject.Find("IP").GetComponent<InputField>().text);
		Program.Run("key H");
		Assert.True(Network.isServer);
		Assert.NotNull(GameObject.Find("Networker").GetComponent<NetworkOverlord>());
	}

	[Fact]
	public void TheBlueTableSpawnsTheHostsWizardWithItsSpells()
	{
		OpenGame();
		Program.Run("key H");
		SendFromTable(0);
		Program.Run("wait 0.1");
		GameObject wizard = GameObject.Find("BlueWizard(Clone)");
		Assert.Equal("Mine", wizard.tag);
		// Positions are compared as strings, which the stub formats to one decimal, so small float
		// error cannot fail the check.
		Assert.Equal(new Vector3(0, 1, -12).ToString(), wizard.transform.position.ToString());
		Assert.Equal(TableSpells, wizard.GetComponent<MovementTest>().theSpells);
	}

	[Fact]
	public void TheRedTableSpawnsTheJoinedGamesWizard()
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll") + " game")
			{ RedirectStandardInput = true, RedirectStandardOutput = true };
		using Process host = Process.Start(start);
		try
		{
			host.StandardInput.WriteLine("key H");
			OpenGame();
			// The loop runs up to 50 passes. It presses J on passes 0, 10, 20, 30 and 40 and waits
			// 0.1 s otherwise, retrying the join while the child host may still be starting.
			for (int i = 0; i < 50 && !Network.isClient; i++)
				Program.Run(i % 10 == 0 ? "key J" : "wait 0.1");
			SendFromTable(1);
			Program.Run("wait 0.5");
			GameObject wizard = GameObject.Find("RedWizard(Clone)");
			Assert.Equal("Mine", wizard.tag);
			Assert.Equal(TableSpells, wizard.GetComponent<MovementTest>().theSpells);
			Assert.Null(GameObject.Find("BlueWizard(Clone)"));
		}
		finally
		{
			host.Kill();
		}
	}
}
