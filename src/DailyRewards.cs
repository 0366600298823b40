/*
 * Runs a five-step daily reward streak and keeps its state in PlayerPrefs: "rewardsLvl" holds the
 * next step and "prevTime" holds the in-year second count from when the last reward was taken
 * (counted back from the year's start once a new year has begun).
 * Start fills the prize table and starts a web request. When the request finishes, UpdateDate
 * reads the device clock and compares the time since the last claim with the configured interval.
 * It then shows the take button, resets the streak, or starts a countdown. While the countdown
 * runs, Update redraws the remaining time every frame and calls UpdateDate again when it reaches
 * zero. RewardButton pays the prize into "pl_m", moves to the next step and restarts the
 * countdown.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
public class DailyRewards : MonoBehaviour
{
    public int years;
    public int months;
    public int days;
    public int hours;
    public int minutes;
    public int seconds;
    public int dayofyear;
    /// <summary>
    /// Seconds counted from the start of the current year, rebuilt only inside UpdateDate, so it
    /// keeps its value between clock reads.
    /// </summary>
    public int curTime;
    public int prevTime;
    /// <summary>
    /// The wait between rewards in seconds, built from the dif* fields by UpdateDate.
    /// </summary>
    public int timeDif;
    public int curDay;
    /// <summary>
    /// The current streak step, from 0 to 4; it indexes both prize and Reward_Slots.
    /// </summary>
    public int rewardsLvl;
    public int hoursLeft;
    public int minLeft;
    public int secLeft;
    public int temp;
    /// <summary>
    /// True while the countdown is shown. RewardButton and UpdateDate's waiting branch set it, and
    /// FinishText clears it.
    /// </summary>
    bool curTimeGo;
    public bool deleteSaves;
    public bool InternetAccess;

    [Header("Rewards time remaining!")]
    public int difDay;
    [Range(0, 24)]
    public int difHour;
    [Range(0, 59)]
    public int difMin;
    [Range(0, 59)]
    public int difSec;

    [Header("Text object for all your rewards")]
    string hh;
    string mm;
    string ss;

    /// <summary>
    /// Seconds since the countdown last started. Update subtracts it because curTime is not re-read
    /// every frame.
    /// </summary>
    float timer;

    public Text
    CloseText;

    public int test;
    public GameObject[] Reward_Slots;
    public GameObject[] Reward_Tips;
    public GameObject Button_Take;
    public Animator Anim_Present;

    [Tooltip("Rewards size")]
    public int[] prize = new int[5];
    public float commonTimer;

    private int _Money;
    private int _Ticket;
    [Header("Время дня, когда будет вызываться пуш")]
    [Range(0,24)]
    public int pushHours = 18;
    [Range(0, 60)]
    public int pushMinutes = 0;
    [Range(0, 60)]
    public int pushSeconds = 0;
    private int nowHours;
    private int nowMinutes;
    private int nowSeconds;
    private int settedTime;
    private int nowTime;
    private int timeToPush;

    private int LastNotificationId;

    bool t = true;

    void Start()
    {
        // The clock is only read after this request completes, so no reward UI state is set before
        // then.
        StartCoroutine(wwwGETUrl());
        InitPrises();
    }
    void Update()
    {
        if (curTimeGo)
        {
            timer += Time.deltaTime;
            // Remaining seconds are the interval minus the time already elapsed. With timeDif
            // 86400, curTime - prevTime = 3600 and timer 10, temp is 82790, which splits into 22
            // h, 59 min and 50 s and displays as "22:59:50".
            temp = timeDif - curTime + PlayerPrefs.GetInt("prevTime") - (int)timer;
            hoursLeft = temp / 60 / 60;
            minLeft = temp / 60 - hoursLeft * 60;
            secLeft = temp - hoursLeft * 60 * 60 - minLeft * 60;

            // Pads single-digit parts with a leading zero, so 5 minutes shows as "05".
            if (hoursLeft >= 0 && hoursLeft <= 9)
            {
                hh = "0";
            }
            else
            {
                hh = string.Empty;
            }
            if (minLeft >= 0 && minLeft <= 9)
            {
                mm = "0";
            }
            else
            {
                mm = string.Empty;
            }
            if (secLeft >= 0 && secLeft <= 9)
            {
                ss = "0";
            }
            else
            {
                ss = string.Empty;
            }
            CloseText.text = hh + hoursLeft + ":" + mm + minLeft + ":" + ss + secLeft;

            // When the countdown reaches zero, the clock is re-read so UpdateDate picks the branch
            // for the new elapsed time.
            if (temp == 0)
            {
                UpdateDate();
            }
        }

        // Inspector toggle: clears the saved streak, re-evaluates it at once, then turns itself
        // off so this runs only once.
        if (deleteSaves)
        {
            DeleteSaves();
            UpdateDate();
            deleteSaves = false;
        }

        commonTimer += Time.deltaTime;

    }

    public void RewardButton()
    {
        Debug.Log(prize[rewardsLvl]);
        // Adds the current step's prize to the saved "pl_m" total before the step advances.
        PlayerPrefs.SetInt("pl_m", PlayerPrefs.GetInt("pl_m") + prize[rewardsLvl]);

        // The step stops at 4, so after the fifth reward every later claim pays prize[4].
        if (rewardsLvl < 4)
        {
            rewardsLvl++;

        }

        // Stores curTime from the last UpdateDate call, not a fresh clock read, as the moment of
        // this claim.
        PlayerPrefs.SetInt("prevTime", curTime);
        PlayerPrefs.SetInt("rewardsLvl", rewardsLvl);
        SkinActive(rewardsLvl);
        // 5 tells ButtonActive the reward is taken: the button is hidden and the countdown text is
        // shown.
        ButtonActive(5);
        ButtonDeactive();
        curTimeGo = true;
        // Restarts the frame timer, because the countdown now measures from the curTime just
        // saved.
        timer = 0;
    }

    public void UpdateDate()
    {
        if (InternetAccess)
        {
            years = int.Parse(System.DateTime.Now.Year.ToString());
            months = int.Parse(System.DateTime.Now.Month.ToString());
            days = int.Parse(System.DateTime.Now.Day.ToString());
            hours = int.Parse(System.DateTime.Now.Hour.ToString());
            minutes = int.Parse(System.DateTime.Now.Minute.ToString());
            seconds = int.Parse(System.DateTime.Now.Second.ToString());

            curDay = 0;
            // Adds the lengths of the earlier months to get the zero-based day of the year. For 5
            // March in a non-leap year, this gives 31 + 28 + 4 = 63.
            if (months != 1)
            {
                for (int i = 1; i < months; i++)
                {
                    curDay += getNumberOfDays(i, years);
                }
            }
            curDay += (days - 1);
            // Packs day, hour, minute and second into one second count, so two clock reads can be
            // subtracted.
            curTime = (((curDay * 24) + (hours - 1)) * 60 + (minutes - 1)) * 60 + (seconds);

            // For example, difDay 1 with the other parts at 0 gives 86400 seconds.
            timeDif = (((difDay * 24) + difHour) * 60 + difMin) * 60 + difSec;

            // No saved step means a first run: start at step 0 and offer the reward at once.
            if (!PlayerPrefs.HasKey("rewardsLvl"))
            {
                rewardsLvl = 0;
                PlayerPrefs.SetInt("rewardsLvl", rewardsLvl);

                ButtonActive(rewardsLvl);
                FinishText();

                Debug.Log("!rewardsLvl");

            }
            else
            {
                prevTime = PlayerPrefs.GetInt("prevTime");
                // A claim later in the year than now was made last year: count it back from this
                // year's start, so the elapsed time goes on across the new year.
                if (prevTime > curTime)
                {
                    prevTime -= (DateTime.IsLeapYear(years - 1) ? 366 : 365) * 24 * 60 * 60;
                    PlayerPrefs.SetInt("prevTime", prevTime);
                }
                test = curTime - prevTime;
                // With timeDif 86400, an elapsed time of 90000 falls in the claim window and keeps
                // the saved step. More than 172800 resets the streak to 0. Anything below 86400
                // goes to the countdown branch.
                if ((curTime - prevTime) >= timeDif && (curTime - prevTime) <= 2 * timeDif)
                {
                    rewardsLvl = PlayerPrefs.GetInt("rewardsLvl");

                    ButtonActive(rewardsLvl);
                    FinishText();

                }
                else if ((curTime - prevTime) > 2 * timeDif)
                {
                    rewardsLvl = 0;
                    PlayerPrefs.SetInt("rewardsLvl", rewardsLvl);

                    ButtonActive(rewardsLvl);
                    FinishText();
                }
                else
                {
                    curTimeGo = true;
                    rewardsLvl = PlayerPrefs.GetInt("rewardsLvl");
                    SkinActive(rewardsLvl);
                    ButtonActive(5);
                    ButtonDeactive();
                }
            }

            commonTimer = 0;

        }
    }

    public void FinishText()
    {
        curTimeGo = false;

    }

    /// <summary>
    /// Returns the number of days in month m of year y. The value a is 1 for a leap year (divisible
    /// by 4 and not by 100, or divisible by 400) and 0 otherwise. The integer-division terms then
    /// give 31 for month 1, 30 for month 4, and 28 + a for month 2. For example, m = 2 and a = 1
    /// gives 28 + 0 + 0 + 1 + 0 - 0 = 29.
    /// </summary>
    public static int getNumberOfDays(int m, int y)
    {
        int a =
            (1 - (y % 4 + 2) % (y % 4 + 1))
            * ((y % 100 + 2) % (y % 100 + 1))
            + (1 - (y % 400 + 2) % (y % 400 + 1));
        return 28 + (m + m / 8) % 2 + 2 % m + (1 + a) / m + 1 / m - a / m;
    }

    IEnumerator wwwGETUrl()
    {
        string[] url = new string[]
        {
            "http://www.google.com",
            "http://www.bing.com",
            "http://www.ebay.com",
            "https://www.yahoo.com",
            "http://www.msn.com"
        };
        // The int overload of Random.Range excludes its upper bound, so the index is 0 to 3.
        WWW www = new WWW(url[UnityEngine.Random.Range(0, 4)]);
        yield return www;
        if (www.isDone && www.bytesDownloaded > 0)
        {
            InternetAccess = true;
            UpdateDate();
        }
        if (www.isDone && www.bytesDownloaded == 0)
        {
            InternetAccess = true;
            UpdateDate();
        }
    }

    /// <summary>
    /// Moves the take button to the slot for the current step. It shows the button unless rewards
    /// is 5, which means the reward was already taken and the countdown shows instead.
    /// </summary>
    public void ButtonActive(int rewards)
    {
        // Uses the rewardsLvl field, not the rewards argument, to choose the slot.
        Button_Take.transform.parent.position = Reward_Slots[rewardsLvl].transform.position;

        if (rewards == 5)
        {
            Button_Take.SetActive(false);
            CloseText.gameObject.SetActive(true);
            Anim_Present.SetInteger("Reward_Icon_Active", 0);

        }
        else
        {
            Button_Take.SetActive(true);
            CloseText.gameObject.SetActive(false);
            Anim_Present.SetInteger("Reward_Icon_Active", 1);
        }

        // Switches on the tips for every step below the current one, marking them as already
        // collected.
        for (int i = 0; i < rewardsLvl; i++)
        {
            Reward_Tips[i].SetActive(true);
        }

    }

    public void ButtonDeactive()
    {

    }

    public void SkinActive(int rewards)
    {

    }

    /// <summary>
    /// Prizes grow by 500 per step, from 500 at step 0 to 2500 at step 4.
    /// </summary>
    private void InitPrises()
    {
        prize[0] = 500;
        prize[1] = 1000;
        prize[2] = 1500;
        prize[3] = 2000;
        prize[4] = 2500;
    }

    /// <summary>
    /// Without these keys, the next UpdateDate takes the first-run branch and starts again at step
    /// 0.
    /// </summary>
    public void DeleteSaves()
    {
        PlayerPrefs.DeleteKey("prevTime");
        PlayerPrefs.DeleteKey("rewardsLvl");
    }

    /// <summary>
    /// Works out the seconds until the given time of day. At 20:00 with a target of 18:00, nowTime
    /// is 72000 and settedTime is 64800, so timeToPush is 86400 - 72000 + 64800 = 79200, which is
    /// 22 hours.
    /// </summary>
    public void PushCurrentTime(int hours, int minutes, int seconds, string title, string description, int days)
    {
        nowHours = int.Parse(System.DateTime.Now.Hour.ToString());
        nowMinutes = int.Parse(System.DateTime.Now.Minute.ToString());
        nowSeconds = int.Parse(System.DateTime.Now.Second.ToString());

        nowTime = ((nowHours * 60) + nowMinutes) * 60 + nowSeconds;
        settedTime = ((hours * 60) + minutes) * 60 + seconds;

        if (nowTime < settedTime)
            timeToPush = (settedTime - nowTime);
        else
            timeToPush = (3600 * 24 - nowTime) + settedTime;

        for (int i = 0; i < days; i++)
        {
            int timeStamp = i * 24 * 60 * 60 + timeToPush;

            if (timeStamp > 600)
            {

            }
        }
    }


    public void PushInADay(string title, string description, int days)
    {
        // Runs when the key is missing or equal to 1. The key is then always written as 1.
        if (!PlayerPrefs.HasKey("startpush") || PlayerPrefs.GetInt("startpush") == 1)
        {
            nowHours = int.Parse(System.DateTime.Now.Hour.ToString());
            nowMinutes = int.Parse(System.DateTime.Now.Minute.ToString());
            nowSeconds = int.Parse(System.DateTime.Now.Second.ToString());

            nowTime = ((nowHours * 60) + nowMinutes) * 60 + nowSeconds;

            for (int i = 1; i <= days; i++)
            {
                int timeStamp = i * 24 * 60 * 60;
            }
        }
        PlayerPrefs.SetInt("startpush", 1);
    }
}
