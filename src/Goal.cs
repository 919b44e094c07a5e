/*
 * Pairs a race goal kind with a numeric target and turns it into a localized sentence for the
 * player. GetDescription fetches a template from the language manager singleton and replaces its
 * %val% placeholder with the target. Race-time goals show the target as a mm:ss.cc time, other
 * handled goals as the plain number, and goal kinds without a case yield an empty string.
 */
using System;
using UnityEngine;
/// <summary>
/// Store the goal challenge and its value
/// </summary>
[Serializable]
public class Goal
{

    public RaceGoal goal;

    /// <summary>
    /// Target for the chosen goal, read as seconds for RaceTime and inserted unchanged for every
    /// other handled goal.
    /// </summary>
    public float value;

    public string GetDescription()
    {
        var lm = lwLangManager.GetInstance();

        switch (goal)
        {
            case RaceGoal.Ranking:
                return lm.GetString("str_menu_GRanking").Replace("%val%", value.ToString());
            case RaceGoal.RaceTime:

                // convert seconds to a mm:ss.cc time string
                int cent = (int)Mathf.Floor(value * 100) % 100;
                // Example: value 83.456 gives cent = floor(8345.6) % 100 = 45, secs = 83, then
                // mins = 1 and secs = 23, so the string is "01:23.45".
                int secs = (int)Mathf.Floor(value);
                int mins = secs / 60;
                secs = secs % 60;

                string t = string.Format("{0:00}:{1:00}.{2:00}", mins, secs, cent);

                return lm.GetString("str_menu_GRaceTime").Replace("%val%", t);

            case RaceGoal.MaxCrashCount:
                return lm.GetString("str_menu_GMaxCrash").Replace("%val%", value.ToString());
            case RaceGoal.TotalDriftCash:
                return lm.GetString("str_menu_GTotDrift").Replace("%val%", value.ToString());
            case RaceGoal.TotalJumpCash:
                return lm.GetString("str_menu_GTotJump").Replace("%val%", value.ToString());
            case RaceGoal.TotalTruckCount:
                return lm.GetString("str_menu_GTotTruck").Replace("%val%", value.ToString());
            case RaceGoal.TotalSmokeCash:
                return lm.GetString("str_menu_GTotSmoke").Replace("%val%", value.ToString());
            case RaceGoal.TotalStickCash:
                return lm.GetString("str_menu_GTotStick").Replace("%val%", value.ToString());
            case RaceGoal.TotalDodgeCash:
                return lm.GetString("str_menu_GTotDodge").Replace("%val%", value.ToString());
            case RaceGoal.SingleDriftCash:
                return lm.GetString("str_menu_GSinDrift").Replace("%val%", value.ToString());
            case RaceGoal.SingleJumpCash:
                return lm.GetString("str_menu_GSinJump").Replace("%val%", value.ToString());
            case RaceGoal.TotalCash:
                return lm.GetString("str_menu_GTotCash").Replace("%val%", value.ToString());

            case RaceGoal.PoliceWithoutCrash:
                return lm.GetString("str_menu_GPolice").Replace("%val%", value.ToString());


            default:
                return string.Empty;
        }
    }
}
