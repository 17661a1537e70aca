/*
 * Drives a month calendar grid and a seven-item day strip for choosing a daily challenge, bounded
 * between the install month and today. Set must run first: it switches the thread culture, which
 * then decides the month title format, the weekday header order and the grid offsets, and it
 * starts both the selected and the displayed date at now. Month arrows move displayedDateTime and
 * redraw the grid, while day arrows and grid taps move selectedDateTime. Each change of
 * selectedDateTime is mirrored into Globals.Instance.selectedDay as year*10000 + month*100 + day.
 * Tapping the already selected day closes the panel and asks MainHome to load that day's
 * challenge.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CalendarScript : MonoBehaviour
{
    public GameObject calendarPanel;
    /// <summary>
    /// Parent whose children are the grid cells in row order; SetDays activates only as many as the
    /// displayed month needs.
    /// </summary>
    public RectTransform days;
    public Text t_month;
    public GameObject left_arrow;
    public GameObject right_arrow;
    public GameObject left_arrow_d;
    public GameObject right_arrow_d;

    /// <summary>
    /// Seven weekday header labels, filled left to right starting at the culture's first day of
    /// week.
    /// </summary>
    public Text[] daysCalendarTitle;
    public Toggle notifToggle;

    private int current_month;
    private int current_year;
    private int current_day;

    private DateTime _sdt;
    private DateTime selectedDateTime, displayedDateTime;
    /// <summary>
    /// Seven strip items ordered left to right with the selected day at index 3; NextDay and
    /// PreviousDay rotate this array after animating so that order holds again.
    /// </summary>
    public DayVignetteScript[] daysVignette;


    public void Set()
    {
        string code = GetCultureCode();
        // CurrentCulture feeds DateTimeFormatInfo.CurrentInfo and the "{0:y}" formats used below,
        // so it is set before any label or grid is built.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(code);
        SetDayLabel();
        selectedDateTime = DateTime.Now;
        displayedDateTime = DateTime.Now;
        // Encoded as year*10000 + month*100 + day, so the digits read yyyymmdd; the same encoding
        // is repeated wherever the selection changes.
        Globals.Instance.selectedDay = selectedDateTime.Day + (selectedDateTime.Month * 100) + (selectedDateTime.Year * 10000);
        t_month.text = String.Format("{0:y}", selectedDateTime).ToUpper();
        SetDays(selectedDateTime);
        SetArrows();
        SetArrowDays();
        SetDaysVignette(selectedDateTime);
        notifToggle.isOn = Globals.Instance.sendNotif.val;
    }

    public void DisplayCalendar()
    {
        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic);
        // SetDays steps the displayed month back to the selection's month before drawing, undoing
        // any month browsing done while the panel was closed.
        SetDays(selectedDateTime);
        calendarPanel.SetActive(true);
    }

    public void ToggleNotification()
    {
        // Returns without sound or tracking when the toggle already matches the stored setting, as
        // after Set copies the stored value into it.
        if (Globals.Instance.sendNotif.val == notifToggle.isOn)
            return;

        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic);
        Globals.Instance.sendNotif.val = notifToggle.isOn;
        PluginScript.Instance.track("Home/" + (notifToggle.isOn ? "ToggleNotifOn" : "ToggleNotifOff"));
    }

    void SetDayLabel()
    {
        // Rotates from the culture's first weekday, wrapping with % 7: with Monday first (1) the
        // headers run Mon through Sat, then index 0 puts Sunday last.
        int firstWeek = (int)System.Globalization.DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;
        for (int i = 0; i < 7; ++i)
        {
            daysCalendarTitle[i].text = System.Globalization.DateTimeFormatInfo.CurrentInfo.AbbreviatedDayNames[firstWeek].ToUpper();
            firstWeek = (firstWeek + 1) % 7;
        }
    }

    public void NextMonth()
    {
        // Refuses to move past the current month; both conditions must hold, so a displayed month
        // in an earlier year can still advance.
        if (displayedDateTime.Month + 1 > DateTime.Now.Month)
            if (displayedDateTime.Year == DateTime.Now.Year)
                return;
        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic);
        displayedDateTime = displayedDateTime.AddMonths(1);
        t_month.text = String.Format("{0:y}", displayedDateTime).ToUpper();
        SetDays(displayedDateTime);
        SetArrows();

    }

    public void PreviousMonth()
    {
        // Mirror bound: stops at the install month when the displayed month is in the install
        // year.
        if ((displayedDateTime.Month - 1) < Globals.Instance.dayInstall.val.Month)
            if (displayedDateTime.Year == Globals.Instance.dayInstall.val.Year)
                return;
        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic);
        displayedDateTime = displayedDateTime.AddMonths(-1);
        t_month.text = String.Format("{0:y}", displayedDateTime).ToUpper();
        SetDays(displayedDateTime);

        SetArrows();
    }

    public void SetDays(DateTime dt)
    {
        // Months counted as year*12 + month so the comparison works across year boundaries.
        int displayedMonths = displayedDateTime.Year * 12 + displayedDateTime.Month;
        int targetMonths = dt.Year * 12 + dt.Month;

        // Walks one month at a time through NextMonth or PreviousMonth, which also refresh the
        // title and arrows, recursing until the displayed month equals dt's month.
        if (displayedMonths < targetMonths)
        {
            NextMonth();
            SetDays(dt);
            return;
        }

        if (displayedMonths > targetMonths)
        {
            PreviousMonth();
            SetDays(dt);
            return;
        }

        int isSelectedMonth = 1;

        int _dayInMonth = DateTime.DaysInMonth(dt.Year, dt.Month);
        DayOfWeek _firstDayOfMonth = (new DateTime(dt.Year, dt.Month, 1)).DayOfWeek;
        // _firstDay is the index of the last blank cell before day 1, with -1 meaning none. Sunday
        // first and a month starting Wednesday: 3 - 0 - 1 = 2, so cells 0..2 are blank and cell 3
        // shows day 1.
        int _firstDay = (int)_firstDayOfMonth - (int)System.Globalization.DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek - 1;
        // Wraps a negative offset around the week when the culture does not start on Sunday:
        // Monday first and a month starting Sunday gives 0 - 1 - 1 = -2, becoming 7 - 2 = 5, so
        // day 1 lands in the seventh column.
        if (_firstDay < -1 && System.Globalization.DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek != DayOfWeek.Sunday)
            _firstDay = 7 - Mathf.Abs(_firstDay);
        // Number of cells kept active: blanks plus days, plus the 1 held in isSelectedMonth
        // because _firstDay is an index; with _firstDay 2 and 31 days, cells 0..33 stay on.
        int _lastDayDid = _firstDay + _dayInMonth + isSelectedMonth;
        int dayNumber = 1;

        for (int i = 0; i < days.transform.childCount; ++i)
        {
            days.transform.GetChild(i).gameObject.SetActive(i < _lastDayDid);

            if (!days.transform.GetChild(i).gameObject.activeSelf)
                continue;

            DayCalendarScript dc = days.transform.GetChild(i).GetComponent<DayCalendarScript>();
            // Leading blank cells stay active to hold the grid layout but hide their graphic; only
            // cells after _firstDay consume a day number.
            dc.graphicTransform.SetActive(i > _firstDay);
            if (!dc.graphicTransform.activeSelf)
                continue;

            DateTime day = new DateTime(dt.Year, dt.Month, dayNumber);
            // Compares date parts only, ignoring the time of day that DateTime.Now carries.
            bool isSelected = (day.Day == selectedDateTime.Day && day.Month == selectedDateTime.Month && day.Year == selectedDateTime.Year);
            days.transform.GetChild(i).GetComponent<DayCalendarScript>().SetDay(day, isSelected);

            dayNumber += 1;
        }
    }

    public void SetArrows()
    {
        // Right arrow hidden on the current month, left arrow hidden on the install month,
        // matching the limits enforced in NextMonth and PreviousMonth.
        right_arrow.SetActive(!(displayedDateTime.Month == DateTime.Now.Month && displayedDateTime.Year == DateTime.Now.Year));
        left_arrow.SetActive(!(displayedDateTime.Month == Globals.Instance.dayInstall.val.Month && displayedDateTime.Year == Globals.Instance.dayInstall.val.Year));
        SetArrowDays();
    }


    /// <summary>
    /// i is a day number within the displayed month; a value above that month's length makes the
    /// DateTime constructor throw.
    /// </summary>
    public void SelectedButton(int i)
    {
        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic);
        DateTime selectedTime = new DateTime(displayedDateTime.Year, displayedDateTime.Month, i);
        // A second tap on the already selected day opens it: the panel closes and MainHome loads
        // the challenge for that encoded date. The selection is still rewritten below either way.
        if (selectedDateTime.Day == selectedTime.Day && selectedDateTime.Month == selectedTime.Month && selectedDateTime.Year == selectedTime.Year)
        {
            Globals.Instance.selectedDay = selectedDateTime.Day + (selectedDateTime.Month * 100) + (selectedDateTime.Year * 10000);
            int newDate = selectedTime.Day + (selectedTime.Month * 100) + (selectedTime.Year * 10000);
            calendarPanel.SetActive(false);
            FindObjectOfType<MainHome>().LoadDailyChallenge(newDate);

        }
        selectedDateTime = selectedTime;
        Globals.Instance.selectedDay = selectedDateTime.Day + (selectedDateTime.Month * 100) + (selectedDateTime.Year * 10000);
        SetDays(selectedDateTime);
        SetDaysVignette(selectedDateTime);
        SetArrowDays();
    }

    void SetDaysVignette(DateTime dt)
    {
        // Fills the strip with dt in the middle slot, flagged true, and three days on each side.
        daysVignette[0].SetDate(dt.AddDays(-3));
        daysVignette[1].SetDate(dt.AddDays(-2));
        daysVignette[2].SetDate(dt.AddDays(-1));
        daysVignette[3].SetDate(dt, true);
        daysVignette[4].SetDate(dt.AddDays(1));
        daysVignette[5].SetDate(dt.AddDays(2));
        daysVignette[6].SetDate(dt.AddDays(3));
    }

    public void NextDay()
    {
        // Ignored while the vignette at slot 2 is still animating, or when the selection is
        // already today, so the strip cannot move past today.
        if (daysVignette[2].isLerping || (selectedDateTime.Day == DateTime.Now.Day && selectedDateTime.Month == DateTime.Now.Month && selectedDateTime.Year == DateTime.Now.Year))
            return;
        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic);

        Vector2 scale = new Vector2(0, 62);
        Vector2 scale2 = new Vector2(0, -68.5f);
        Vector2 scale3 = new Vector2(0, 45);
        Vector2 scale4 = new Vector2(0, -29);

        // Each vignette animates one slot left across the anchor bands 0, 0.18, 0.37, 0.63, 0.82
        // and 1; slot 1 leaves past the left edge with a -88 offset, and the incoming centre item
        // (slot 4) gets the separate vector pair used only for the middle band.
        daysVignette[1].StartAnim(Vector2.zero, new Vector2(0, 1), scale, scale2, new Vector2(-88, 0), 0);
        daysVignette[2].StartAnim(new Vector2(0, 0), new Vector2(0.18f, 1), scale, scale2, Vector2.zero, 0.55f);
        daysVignette[3].StartAnim(new Vector2(0.18f, 0), new Vector2(0.37f, 1), scale, scale2, Vector2.zero, 0.85f);
        daysVignette[4].StartAnim(new Vector2(0.37f, 0), new Vector2(0.63f, 1), scale3, scale4, Vector2.zero, 1f);
        daysVignette[5].StartAnim(new Vector2(0.63f, 0), new Vector2(0.82f, 1), scale, scale2, Vector2.zero, 0.85f);
        daysVignette[6].StartAnim(new Vector2(0.82f, 0), new Vector2(1, 1), scale, scale2, Vector2.zero, 0.55f);
        // The leftmost vignette jumps without animation to just past the right edge, becoming the
        // new rightmost item.
        daysVignette[0].SetAnchor(new Vector2(1, 0), Vector2.one, new Vector2(88, 0));


        // Rotates the array left by one so indices again follow screen order with the middle at
        // index 3.
        DayVignetteScript[] daysVignetteTemp = new DayVignetteScript[7]{daysVignette[1],daysVignette[2],daysVignette[3],daysVignette[4],daysVignette[5],daysVignette[6],daysVignette[0]};
        for (int i = 0; i < 7; ++i)
            daysVignette[i] = daysVignetteTemp[i];

        selectedDateTime = selectedDateTime.AddDays(1);
        SetArrowDays();
        StartCoroutine(waitForAnim());
    }

    public void PreviousDay()
    {
        // Lower bound is the first day of the install month, the same condition that hides
        // left_arrow_d.
        if (daysVignette[2].isLerping || (selectedDateTime.Day == 1 && selectedDateTime.Month == Globals.Instance.dayInstall.val.Month && selectedDateTime.Year == Globals.Instance.dayInstall.val.Year))
            return;
        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic);
        Vector2 scale = new Vector2(0, 62);
        Vector2 scale2 = new Vector2(0, -68.5f);
        Vector2 scale3 = new Vector2(0, 45);
        Vector2 scale4 = new Vector2(0, -29);

        // Mirror of NextDay: the rightmost vignette jumps past the left edge and every other one
        // animates one slot right.
        daysVignette[6].SetAnchor(Vector2.zero, new Vector2(0, 1), new Vector2(-88, 0));
        daysVignette[0].StartAnim(new Vector2(0, 0), new Vector2(0.18f, 1), scale, scale2, Vector2.zero, 0.55f);
        daysVignette[1].StartAnim(new Vector2(0.18f, 0), new Vector2(0.37f, 1), scale, scale2, Vector2.zero, 0.85f);
        daysVignette[2].StartAnim(new Vector2(0.37f, 0), new Vector2(0.63f, 1), scale3, scale4, Vector2.zero, 1f);
        daysVignette[3].StartAnim(new Vector2(0.63f, 0), new Vector2(0.82f, 1), scale, scale2, Vector2.zero, 0.85f);
        daysVignette[4].StartAnim(new Vector2(0.82f, 0), new Vector2(1, 1), scale, scale2, Vector2.zero, 0.55f);
        daysVignette[5].StartAnim(new Vector2(1, 0), Vector2.one, scale, scale2, new Vector2(88, 0), 0);

        // Rotates the array right by one, moving the old last item to index 0.
        DayVignetteScript[] daysVignetteTemp = new DayVignetteScript[7] { daysVignette[6], daysVignette[0], daysVignette[1], daysVignette[2], daysVignette[3], daysVignette[4], daysVignette[5] };
        for (int i = 0; i < 7; ++i)
            daysVignette[i] = daysVignetteTemp[i];

        selectedDateTime = selectedDateTime.AddDays(-1);
        SetArrowDays();
        StartCoroutine(waitForAnim());
    }

    public void SetArrowDays()
    {
        // Day arrows use the same limits as NextDay and PreviousDay: today on the right, the first
        // day of the install month on the left.
        right_arrow_d.SetActive(!(selectedDateTime.Day == DateTime.Now.Day && selectedDateTime.Month == DateTime.Now.Month && selectedDateTime.Year == DateTime.Now.Year));

        left_arrow_d.SetActive(!(selectedDateTime.Day == 1 && selectedDateTime.Month == Globals.Instance.dayInstall.val.Month && selectedDateTime.Year == Globals.Instance.dayInstall.val.Year));
    }

    System.Collections.IEnumerator waitForAnim()
    {
        // Short delay before SetDaysVignette relabels every vignette around the new selection.
        yield return new WaitForSeconds(.01f);
        SetDaysVignette(selectedDateTime);
    }

    string GetCultureCode()
    {
        // Languages not listed keep en-US; ChineseSimplified and Chinese both map to zh-CN.
        string newLanguage = "en-US";
        switch (TextManager.translate.systemLanguage)
        {
            case SystemLanguage.English:
                newLanguage = "en-US";
                break;
            case SystemLanguage.French:
                newLanguage = "fr-FR";
                break;
            case SystemLanguage.Czech:
                newLanguage = "cs-CZ";
                break;
            case SystemLanguage.Danish:
                newLanguage = "da-DK";
                break;
            case SystemLanguage.German:
                newLanguage = "de-DE";
                break;
            case SystemLanguage.Greek:
                newLanguage = "el-GR";
                break;
            case SystemLanguage.Spanish:
                newLanguage = "es-ES";
                break;
            case SystemLanguage.Finnish:
                newLanguage = "fi-FI";
                break;
            case SystemLanguage.Hungarian:
                newLanguage = "hu-HU";
                break;
            case SystemLanguage.Indonesian:
                newLanguage = "id-ID";
                break;
            case SystemLanguage.Italian:
                newLanguage = "it-IT";
                break;
            case SystemLanguage.Japanese:
                newLanguage = "ja-JP";
                break;
            case SystemLanguage.Korean:
                newLanguage = "ko-KR";
                break;
            case SystemLanguage.Dutch:
                newLanguage = "nl-NL";
                break;
            case SystemLanguage.Norwegian:
                newLanguage = "nb-NO";
                break;
            case SystemLanguage.Polish:
                newLanguage = "pl-PL";
                break;
            case SystemLanguage.Portuguese:
                newLanguage = "pt-PT";
                break;
            case SystemLanguage.Romanian:
                newLanguage = "ro-RO";
                break;
            case SystemLanguage.Russian:
                newLanguage = "ru-RU";
                break;
            case SystemLanguage.Slovak:
                newLanguage = "sk-SK";
                break;
            case SystemLanguage.Swedish:
                newLanguage = "sv-SE";
                break;
            case SystemLanguage.Thai:
                newLanguage = "th-TH";
                break;
            case SystemLanguage.Turkish:
                newLanguage = "tr-TR";
                break;
            case SystemLanguage.Vietnamese:
                newLanguage = "vi-VN";
                break;
            case SystemLanguage.ChineseSimplified:
                newLanguage = "zh-CN";
                break;
            case SystemLanguage.Chinese:
                newLanguage = "zh-CN";
                break;
            case SystemLanguage.ChineseTraditional:
                newLanguage = "zh-TW";
                break;
        }
        return newLanguage;
    }

}
