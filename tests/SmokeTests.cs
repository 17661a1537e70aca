using System.Linq;
using UnityEngine;
using Xunit;

public class SmokeTests
{
	[Fact]
	public void EasyDeal()
	{
		Host.Start();
		Host.NewGame();
		Klondike k = Object.FindObjectOfType<Klondike>();
		Assert.Equal(24, k.drawDecks[0].cards.Count);
	}
}
