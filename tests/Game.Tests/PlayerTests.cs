using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs, run as a player runs them: the player's scenes and typed commands, on a new data folder.
/// </summary>
public class PlayerTests : IDisposable
{
	private readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public PlayerTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		foreach (string name in new[] { "GAME_OFFLINE", "GAME_SIGNIN", "GAME_AD_OFFERS", "GAME_AD_VIDEO", "GAME_AD_COINS", "GAME_FB" }) {
			Environment.SetEnvironmentVariable(name, null);
		}
		Store.SetPaidForTest(false);
		EngineHost.echo = false;
		EngineHost.log.Clear();
		EngineHost.errors.Clear();
		Player.Start();
	}

	public void Dispose()
	{
		Assert.Empty(EngineHost.errors);
		Directory.Delete(dataDir, true);
	}

	private static string Run(params string[] commands)
	{
		string output = string.Empty;
		foreach (string command in commands) {
			output = Player.Execute(command);
		}
		return output;
	}

	[Fact]
	public void StartReachesTheMainMenuWithThePacksListed()
	{
		Assert.Equal("MainMenu", Application.loadedLevelName);
		string screen = Player.Show();
		Assert.Contains("PackButton#0 (pack 1, open) | Animales", screen);
		Assert.Contains("PackButton#1 (pack 2, locked) | Frutas | 3", screen);
		Assert.Contains("signed up", string.Join("\n", EngineHost.log));
	}
}
