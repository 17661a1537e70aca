/*
 * Exercises the tween, card-flip, idle-highlight and fireworks behaviours, first as the home
 * screen and a dealt Klondike game drive them. It then puts tweens on bare objects to check
 * timing, delay, reverse play, pong and loop end values. Game time advances only through the
 * host's wait command, so every assertion is tied to a known span of time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The UI pieces: the tweens, the card flip, the win's fireworks and the idle highlight, as the screens and the game use them.
public class UiPiecesTests
{
	[Fact]
	public void TweensFlipsHighlightAndFireworks()
	{
		Host.Start();
		// Only half a second after LoadEasy, so the home decoration's tween is still under way.
		Host.Do("call MainHome.GoToModeUI", "wait 1", "call MainHome.OpenNormalPanel", "wait 1", "call MainHome.LoadEasy", "wait 0.5");
		MainHome home = Object.FindObjectOfType<MainHome>();
		RectTransform deco = home.HomeDeco.GetComponent<RectTransform>();
		// Strictly between the start and the -400 target that is asserted once the tween ends.
		Assert.InRange(deco.anchoredPosition.y, -399, -1);                                                   // TweenPosition
		Host.Do("wait 0.6");
		Assert.Equal(new Vector2(0, -400), deco.anchoredPosition);
		Color bg = Globals.Instance.BGColor, c = home.tc_background.GetComponent<Image>().color;
		// Compares all four channels with a tolerance on their summed difference.
		Assert.Equal((bg.r, bg.g, bg.b, bg.a), (c.r, c.g, c.b, c.a), Close);
		Host.Do("wait 7");

		Klondike rule = Object.FindObjectOfType<Klondike>();
		// On each non-empty tableau pile only the last card is face up and fully flipped, with
		// zero rotation and a positive x scale. Every card below it still shows its back.
		foreach (DeckGame pile in rule.gameDecks.Where(p => p.cards.Count > 0))                                // CardFlipAnim
		{
			CardScript top = pile.GetLastCard();
			Assert.True(top.showing && top.front.activeSelf && !top.back.activeSelf);
			Assert.Equal((Vector3.zero, 1), (top.transform.localEulerAngles, System.Math.Sign(top.front.transform.localScale.x)));
			Assert.All(pile.cards.Take(pile.cards.Count - 1), x => Assert.True(x.back.activeSelf));
		}

		// Sixteen seconds with no input, so the idle hint starts.
		Host.Do("wait 16");                                                                                   // HighlightScript, idle
		SpriteRenderer halo = Object.FindObjectOfType<HighlightScript>().GetComponent<SpriteRenderer>();
		List<float> alpha = new List<float>();
		for (int i = 0; i < 40; i++)
		{
			Host.Do("wait 0.1");
			alpha.Add(halo.color.a);
		}
		// Four seconds of samples at 0.1 s. Alpha going above 0.9 and below 0.1 shows that the
		// halo fades in and out.
		Assert.True(alpha.Max() > 0.9f && alpha.Min() < 0.1f);

		// All but the king of hearts on the foundations (a state applied as undo does); the tap on it wins.  // FireworkAnim
		GameState near = new GameState(rule);
		// Sorted by value so that each foundation receives its cards in rising order.
		near.cardsStates = near.cardsStates.OrderBy(x => x.card.cardValue).ToList();
		foreach (GameStateCard x in near.cardsStates)
		{
			bool last = x.card.cardValue == 12 && x.card.cardColor == CardScript.eColor.Heart;
			// Value 12 of hearts stays on the first tableau pile so one tap ends the game. Every
			// other card goes to the foundation whose index is its suit's enum value.
			x.deck = last ? (AbstractDeck)rule.gameDecks[0] : rule.asDecks[(int)x.card.cardColor];
			x.showing = true;
		}
		near.ApplyState(rule);
		Host.Do("wait 1", "tap 12 of Heart", "wait 15");
		Assert.NotNull(GameObject.Find("WinUI"));
		foreach (DeckAs d in rule.asDecks)                                                                    // CardFireWorkAnim
		{
			Assert.All(d.cards, x => Assert.True(Vector3.Distance(x.transform.localPosition, Vector3.zero) > 500));
			// Every card has flown more than 500 units from its foundation, and the 13 cards of a
			// foundation end at 13 distinct z rotations.
			Assert.Equal(13, d.cards.Select(x => System.Math.Round(x.transform.localEulerAngles.z)).Distinct().Count());
		}
	}

	static readonly IEqualityComparer<(float, float, float, float)> Close = new Near();

	class Near : IEqualityComparer<(float, float, float, float)>
	{
		public bool Equals((float, float, float, float) a, (float, float, float, float) b)
		{
			return Mathf.Abs(a.Item1 - b.Item1) + Mathf.Abs(a.Item2 - b.Item2) + Mathf.Abs(a.Item3 - b.Item3) + Mathf.Abs(a.Item4 - b.Item4) < 1e-4f;
		}
		/// <summary>
		/// A constant hash sends every pair to Equals, which sums the four absolute differences and
		/// compares the sum against 1e-4.
		/// </summary>
		public int GetHashCode((float, float, float, float) a) { return 0; }
	}

	/// <summary>
	/// A bare UI object: a RectTransform for position and anchor tweens, and an Image for colour
	/// tweens.
	/// </summary>
	static T Tweened<T>() where T : Component
	{
		GameObject g = new GameObject("tweened");
		g.AddComponent<RectTransform>();
		g.AddComponent<Image>();
		return g.AddComponent<T>();
	}

	[Fact]
	public void Tweens_PlayReverseDelayPongEndValues()
	{
		Host.Start();
		TweenPosition p = Tweened<TweenPosition>();
		RectTransform rt = p.GetComponent<RectTransform>();
		List<Vector2> ends = new List<Vector2>();
		p.OnFinish = () => ends.Add(rt.anchoredPosition);
		(p.from, p.to, p.delay) = (new Vector3(10, 0, 0), new Vector3(110, 0, 0), 0.5f);
		p.Play();
		Host.Do("wait 0.45");
		Assert.Equal((new Vector2(10, 0), true), (rt.anchoredPosition, p.isPlaying));      // held by the delay
		Host.Do("wait 0.55");
		// Once the delay has passed, x lies strictly between the two end values.
		Assert.InRange(rt.anchoredPosition.x, 11, 109);
		Host.Do("wait 0.6");
		Assert.Equal((new Vector2(110, 0), false), (rt.anchoredPosition, p.isPlaying));
		p.PlayReverse();
		Host.Do("wait 1.6");
		Assert.Equal((new Vector2(10, 0), false), (rt.anchoredPosition, p.isPlaying));
		// OnFinish fired once per run, each time at that run's end value.
		Assert.Equal(new[] { new Vector2(110, 0), new Vector2(10, 0) }, ends);

		(p.effect, p.delay) = (Tween.Effect.Pong, 0);
		ends.Clear();
		p.Play();
		Host.Do("wait 3.1");
		// Pong with no delay gives three finishes in 3.1 s at alternating ends, and the tween
		// keeps playing.
		Assert.Equal(new[] { new Vector2(110, 0), new Vector2(10, 0), new Vector2(110, 0) }, ends);
		Assert.True(p.isPlaying);
		p.Stop();
		(p.effect, p.time) = (Tween.Effect.Loop, 0.5f);
		ends.Clear();
		p.PlayReverse();
		Host.Do("wait 1.1");
		Assert.Equal(new[] { new Vector2(10, 0), new Vector2(10, 0) }, ends);   // a reverse loop runs in reverse each time

		TweenColor c = Tweened<TweenColor>();
		Image img = c.GetComponent<Image>();
		(c.from, c.to, c.time) = (Color.white, new Color(1, 1, 1, 0), 0.5f);
		c.Play();
		Host.Do("wait 0.6");
		// The colour tween leaves red at 1 while alpha goes from 1 to 0.
		Assert.Equal((1f, 0f, false), (img.color.r, img.color.a, c.isPlaying));
		c.PlayReverse();
		Host.Do("wait 0.6");
		Assert.Equal(1f, img.color.a);
		List<float> alphas = new List<float>();
		c.OnFinish = () => alphas.Add(img.color.a);
		c.effect = TweenColor.Effect.Loop;
		c.PlayReverse();
		Host.Do("wait 1.1");
		// A reverse loop ends each 0.5 s cycle at the from colour's alpha of 1.
		Assert.Equal(new[] { 1f, 1f }, alphas);

		TweenAnchor a = Tweened<TweenAnchor>();
		RectTransform art = a.GetComponent<RectTransform>();
		// The first pair is the start anchorMin and anchorMax, and the second is the end pair, as
		// the two assertions below confirm.
		a.SetAnchor(new[] { Vector2.zero, new Vector2(0.5f, 1) }, new[] { new Vector2(0.5f, 0), Vector2.one });
		a.duration = 0.5f;
		Host.Do("wait 0.1");
		a.Play();
		Host.Do("wait 0.6");
		Assert.Equal((new Vector2(0.5f, 0), Vector2.one), (art.anchorMin, art.anchorMax));
		a.PlayReverse();
		Host.Do("wait 0.6");
		Assert.Equal((Vector2.zero, new Vector2(0.5f, 1)), (art.anchorMin, art.anchorMax));
	}
}
