using UnityEngine;
using TMPro;
using System;

/// <summary>
/// Class to control the countdowns in Video Tile and Detail View which can have a countdown active.
/// </summary>
public class CanvasCountdown : MonoBehaviour
{
    /// <summary>
    /// Delegate called when countdown has triggered a status (see countdownStates)
    /// </summary>
    public delegate void CountdownStateChange();
    /// <summary>
    /// Event called when countdown state has changed
    /// </summary>
    public event CountdownStateChange OnCountdownStarted;
    /// <summary>
    /// Event called when countdown state has changed
    /// </summary>
    public event CountdownStateChange OnCountdownStartEnded;
    /// <summary>
    /// Event called when countdown state has changed
    /// </summary>
    public event CountdownStateChange OnCountdownEndEnded;
    /// <summary>
    /// States of the countdown
    /// NOSTATE: default state, no state has been assigned yet
    /// COUNTINGDOWNTOSTART: CountDown is active and counting down to a period view is active
    /// COUNTINGDOWNTOEND: countdown is active and counting down to the end of a period view 
    /// ENDHIT: the countdown has past the period
    /// COUNTDOWNOVER: the previous state was active, but now the time period is passed and the countdown display can be deactivated
    /// </summary>
    enum countdownStates { NOSTATE, COUNTINGDOWNTOSTART, COUNTINGDOWNTOEND, ENDHIT, COUNTDOWNOVER }

    /// <summary>
    /// Is the class countdown actie
    /// </summary>
    public bool countdownActive;
    /// <summary>
    /// The object (canvas) that the countdown is being displayed in
    /// </summary>
    public GameObject CountdownObj;
    /// <summary>
    /// The object that holds the textmeshpro days numbers
    /// </summary>
    public GameObject CountdownDays;
    /// <summary>
    /// The object that holds the textmeshpro hour numbers
    /// </summary>
    public GameObject CountdownHours;
    /// <summary>
    /// The object that holds the textmeshpro minute numbers
    /// </summary>
    public GameObject CountdownMins;
    /// <summary>
    /// The object that holds the textmeshpro second numbers
    /// </summary>
    public GameObject CountdownSec;
    /// <summary>
    /// The object that holds the textmeshpro title string (what to show on start or end)
    /// </summary>
    public GameObject CountdownLabel;
    /// <summary>
    /// The ID of the tile or detail view
    /// </summary>
    private int _id;
    /// <summary>
    /// Should the countdown show at the start?  From the prior availability period
    /// </summary>
    private bool _useCountdownStart;
    /// <summary>
    /// Should the countdown show at the end?  From the later availability period
    /// </summary>
    private bool _useCountdownEnd;
    /// <summary>
    /// From the platform settings JSON, should we oly see the countdown once
    /// </summary>
    private bool _oneTimeView;
    /// <summary>
    /// From the platform settings JSON, if we already saw the countdown once
    /// </summary>
    private bool _oneTimeViewed;
    /// <summary>
    /// Should we destroy this object when the countdown is active?
    /// </summary>
    private bool _destroyable;
    /// <summary>
    /// Start availability string
    /// </summary>
    private string _availableDateStart = String.Empty;
    /// <summary>
    /// End availability string
    /// </summary>
    private string _availableDateEnd = String.Empty;
    /// <summary>
    /// At start, the countdown text
    /// </summary>
    private string _countdownTextStart = String.Empty;
    /// <summary>
    /// At end, the countdown text
    /// </summary>
    private string _countdownTextEnd = String.Empty;
    /// <summary>
    /// After end, the countdown text
    /// </summary>
    private string _countdownTextAfter = string.Empty;
    /// <summary>
    /// Current setting of the state
    /// </summary>
    private countdownStates _state;
    /// <summary>
    /// Setter of the countdown state, contains delegate triggers
    /// </summary>
    private countdownStates state
    {
        get { return _state; }
        set
        {
            // Assigning the current state fires nothing. Events fire before _state changes, so
            // handlers still read the old state.
            if (_state == value) return;
            switch (value)
            {
                case countdownStates.COUNTINGDOWNTOSTART:
                    if (OnCountdownStarted != null) OnCountdownStarted();
                    break;
                case countdownStates.COUNTINGDOWNTOEND:
                // COUNTDOWNOVER also raises OnCountdownStartEnded. NOSTATE raises nothing.
                case countdownStates.COUNTDOWNOVER:
                    if (OnCountdownStartEnded != null) OnCountdownStartEnded();
                    break;
                case countdownStates.ENDHIT:
                    if (OnCountdownEndEnded != null) OnCountdownEndEnded();
                    break;
            }
            _state = value;
        }
    }

    void Update()
    {
        if (!countdownActive) return;

        DateTime availableDateStart;
        // Both dates are parsed every frame in the current culture. An empty or unparseable string
        // counts as no date, and times are compared in local time.
        bool hasAvailableStart = DateTime.TryParse(_availableDateStart, out availableDateStart);

        DateTime availableDateEnd;
        bool hasAvailableEnd = DateTime.TryParse(_availableDateEnd, out availableDateEnd);

        /**************************  COUNTING DOWN TO START *******************/
        if (hasAvailableStart && DateTime.Compare(DateTime.Now, availableDateStart) < 0 && !(_oneTimeView && _oneTimeViewed))
        {
            // The start check comes first, so no end countdown shows before the start date. A
            // viewed one-time video skips both countdowns.
            state = countdownStates.COUNTINGDOWNTOSTART;

            /*************** if true, show the "COUNTDOWN TO START" ( valid date is greater than now date )*********/
            if (_useCountdownStart) {
                CountdownObj.SetActive(true);

                // A start 2d 3h 4m 5s ahead shows "02" "03" "04" "05". Padding is a minimum, so
                // 120 days shows "120".
                TimeSpan span = availableDateStart.Subtract(DateTime.Now);
                CountdownDays.GetComponent<TextMeshProUGUI>().text = string.Format("{0:00}", span.Days);
                CountdownHours.GetComponent<TextMeshProUGUI>().text = string.Format("{0:00}", span.Hours);
                CountdownMins.GetComponent<TextMeshProUGUI>().text = string.Format("{0:00}", span.Minutes);
                CountdownSec.GetComponent<TextMeshProUGUI>().text = string.Format("{0:00}", span.Seconds);
                CountdownLabel.GetComponent<TextMeshProUGUI>().text = _countdownTextStart;

            }/************** if false, then hide */
            else
            {
                // Hidden, but the state is still set above, so its event still fires.
                CountdownObj.SetActive(false);
                CountdownLabel.GetComponent<TextMeshProUGUI>().text = String.Empty;
            }
        }
        /********************* COUNTING DOWN TO END *********************/
        else if (hasAvailableEnd && DateTime.Compare(DateTime.Now, availableDateEnd) < 0 && !(_oneTimeView && _oneTimeViewed))
        {
            state = countdownStates.COUNTINGDOWNTOEND;
            /******************** if true, show the "COUNTDOWN TO END" ( valid date is greater than now date ) */
            if (_useCountdownEnd) { 
                CountdownObj.SetActive(true);
                TimeSpan span = availableDateEnd.Subtract(DateTime.Now);
                CountdownDays.GetComponent<TextMeshProUGUI>().text = string.Format("{0:00}", span.Days);
                CountdownHours.GetComponent<TextMeshProUGUI>().text = string.Format("{0:00}", span.Hours);
                CountdownMins.GetComponent<TextMeshProUGUI>().text = string.Format("{0:00}", span.Minutes);
                CountdownSec.GetComponent<TextMeshProUGUI>().text = string.Format("{0:00}", span.Seconds);
                CountdownLabel.GetComponent<TextMeshProUGUI>().text = _countdownTextEnd;
            }else
            {
                CountdownObj.SetActive(false);
                CountdownLabel.GetComponent<TextMeshProUGUI>().text = String.Empty;
            }
        }
        /************************* END HIT OR COUNTDOWN OVER *********************/
        else if ((hasAvailableEnd && DateTime.Compare(DateTime.Now, availableDateEnd) > 0) || _oneTimeView && _oneTimeViewed)
        {
            // Returns early so the after-text and hiding are applied only once.
            if (state == countdownStates.ENDHIT) { return; }
            state = countdownStates.ENDHIT;
            CountdownLabel.GetComponent<TextMeshProUGUI>().text = _countdownTextAfter;
            CountdownObj.SetActive(false);
        }
        else
        {
            // Reached when no date parsed, when the start has passed with no end date, or at the
            // exact end instant.
            state = countdownStates.COUNTDOWNOVER;
            //destroy the original cacovas object;
            if (_destroyable)
            {
                // Destroys this component's whole GameObject, which is the default since
                // destroyable defaults to true.
                Destroy(gameObject);
            }else
            {
                // assume we keep the object, but disable and label
                EndCountdown();
            }
        }
    }


    /// <summary>
    /// Turn off the display
    /// </summary>
    public void EndCountdown()
    {
        // Stops Update from doing anything. CountdownLabel is assumed set whenever CountdownObj
        // is.
        countdownActive = false;
        if (CountdownObj != null)
        {
            CountdownObj.SetActive(false);
            CountdownLabel.GetComponent<TextMeshProUGUI>().text = String.Empty;
        }
    }

    /// <summary>
    /// Start the countdown and configure the UX
    /// </summary>
    /// <param name="data"></param>
    public void StartCountdown(BRIDAVIK_VIDEODATA data, bool destroyable = true)
    {
        // Assigned directly, bypassing the setter, so no event fires and the first state set in
        // Update raises its event again.
        _state = countdownStates.NOSTATE;

        _id = data.id;

        _oneTimeView = data.one_time_view;
        _oneTimeViewed = data.one_time_view_viewed;
        _useCountdownStart = data.use_countdown;
        _useCountdownEnd = data.use_countdown_end;
        _availableDateStart = data.available_date;
        _availableDateEnd = data.available_until_date;
        _countdownTextStart = data.countdown_text;
        _countdownTextEnd = data.countdown_end_text;
        _countdownTextAfter = data.countdown_after_text;

        countdownActive = true;
        _destroyable = destroyable;
        // Shown at once. The next Update may hide it again.
        CountdownObj.SetActive(true);
    }
}
