/*
 * Draws one day cell of a calendar. Dates later than now are greyed out and disabled. Other dates
 * get a green ribbon and check, or a red ribbon and cross, from the flag stored under their
 * numeric key in Globals.Instance.dailyTables. SetDay picks between SetColor and SetImage, and
 * clicking reports the shown day number to CalendarScript.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]

		public class DayColorPalette
		{
				public Color bg;
				public Color outline;
				public Color txt;
		}
		[System.Serializable]
		public class DayImagePalette
		{
			public Color txt;
			public Sprite boutonImg;
		}

		public class DayCalendarScript : MonoBehaviour
{

		public GameObject graphicTransform;

		public Image	bg;
		public Outline	ol;
		public Text		nb;

		public Image	ruban;
		public Image	icn;
		public Image	play;

		public Sprite	sp_cross;
		public Sprite	sp_check;

		public Sprite	green_ruban;
		public Sprite	red_ruban;

		public DayColorPalette	p_gray;
		
		public DayImagePalette	p_notSelected;
		public DayImagePalette	p_Selected;

		public Button btn;
		public void	SetDay(DateTime dt, bool selected)
		{
			nb.text = dt.Day.ToString ();
			// The comparison includes the time of day, so any moment after the present counts as
			// future.
			if (dt > DateTime.Now)
			{
				play.enabled = false;
				ol.enabled = true;
				SetColor (p_gray);
				btn.enabled = false;
				ruban.enabled = false;
				icn.enabled = false;
				nb.rectTransform.anchorMax = new Vector2(0.95f, 0.876f);
			}
			else
			{
				ol.enabled = false;
				btn.enabled = true;
				ruban.enabled = true;
				icn.enabled = true;
				// The key packs the date as digits, year then month then day; day 7, month 4, year
				// 2010 gives 20100407.
				int key = dt.Day + dt.Month * 100 + dt.Year * 10000;

				SetImage (selected?p_Selected: p_notSelected);

				bool found = Globals.Instance.dailyTables[key.ToString ()];
				ruban.sprite = found? green_ruban: red_ruban;
				icn.sprite = found? sp_check: sp_cross;
				// The number's area is narrower when selected, which is also when the play image
				// is turned on.
				nb.rectTransform.anchorMax = selected? new Vector2(0.53f, 0.876f): new Vector2(0.76f, 0.876f);
				play.enabled = selected;
			}
		}

		public void	SetColor(DayColorPalette dcp)
		{
			// The button sprite is cleared so the flat background colour of the palette shows
			// instead.
			btn.image.sprite = null;
			bg.color = dcp.bg;
			ol.effectColor = dcp.outline;
			nb.color = dcp.txt;
		}
		
		public void	SetImage(DayImagePalette dip)
		{
			btn.image.color = Color.white;
			btn.image.sprite = dip.boutonImg;
			nb.color = dip.txt;
		}

		public void	SelectedButton()
		{
			// nb.text holds dt.Day as set in SetDay, so this passes the day of the month.
			FindObjectOfType<CalendarScript> ().SelectedButton (int.Parse(nb.text));
		}
}
