// Stand-in for the studio's intro screen service (RenriVan.MagmaIntroScreen): the pre-home promo items, told of a click.
using System.Collections.Generic;
using UnityEngine;

namespace RenriVan
{
	public class MagmaIntroScreen
	{
		public class preHome
		{
			// One promo item of the intro screen, as the service gives it.
			public class preHomeItem
			{
			}
		}

		static MagmaIntroScreen instance;

		public static MagmaIntroScreen Instance
		{
			get
			{
				if (instance == null) instance = new MagmaIntroScreen();
				return instance;
			}
		}

		// The items clicked, in order (for tests).
		public readonly List<preHome.preHomeItem> clicked = new List<preHome.preHomeItem>();

		public void preHomeClick(preHome.preHomeItem item)
		{
			clicked.Add(item);
			Debug.Log("MagmaIntroScreen: intro screen item click reported");
		}
	}
}
