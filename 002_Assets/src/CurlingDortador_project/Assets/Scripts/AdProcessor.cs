/*
 * Keeps daily limits and unlock state for rewarded videos and interstitials, storing counters and
 * dates as strings in preferences. CheckWatchingAvailable resets day counters when the stored date
 * is not today, sends the gaps and counts to the server, and fills the availability flags and
 * daily caps from its key=value reply. ShowVideo and ShowInterstitial count each showing and clear
 * the matching flag once its cap is reached. A finished video sets is_blocked, which is restored
 * from preferences when the class loads and which settings code reads to lock options.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class AdProcessor
{
    /// <summary>
    /// True until a rewarded video has been watched to the end; persisted as "no"/"yes" under
    /// is_ad_video_watched.
    /// </summary>
    static public bool is_blocked = true;

    static public bool is_watching_available = false;
    static public bool is_interstitial_available = false;

    /// <summary>
    /// Daily caps supplied by the server reply; they stay 0 until a reply sets them, so a ShowVideo
    /// call before that immediately clears the availability flag.
    /// </summary>
    static public int max_video_on_day = 0;
    static public int max_video_settings_on_day = 0;
    static public int max_video_tournament_on_day = 0;
    static public int max_interstitial_on_day = 0;

    static public CultureInfo current_culture = CultureInfo.InvariantCulture;

    /// <summary>
    /// Holds only the callback of the latest ShowVideo call, and each call replaces it.
    /// </summary>
    static public Action<bool> onVideoWatched = null;

    /// <summary>
    /// Restores the lock from the stored flag; any value other than "no" counts as unlocked.
    /// </summary>
    static AdProcessor()
    {
        var is_ad_video_watched = BaseFunctions.GetStringFromPreferences("is_ad_video_watched", "no");
        is_blocked = (is_ad_video_watched == "no");
    }

    /// <summary>
    /// Re-locks, persists the lock and asks the server again whether videos may be shown.
    /// </summary>
    static public void Block()
    {
        is_blocked = true;
        BaseFunctions.SetStringToPreferences("is_ad_video_watched", "no");
        CheckWatchingAvailable();
    }

    static public void CheckWatchingAvailable()
    {
        var last_video_date = BaseFunctions.GetStringFromPreferences("last_video_date", "01.01.2015");
        DateTime reference_lvd = DateTime.ParseExact(last_video_date, "dd.MM.yyyy", current_culture);
        // The stored date parses to midnight, so truncating gives 0 exactly on the same calendar
        // day. For example, today's date read at 18:00 gives 0.75, truncated to 0; yesterday's
        // date read at 09:00 gives 1.375, truncated to 1.
        int videos_days = (int)((DateTime.Now - reference_lvd).TotalDays);
        // The stored count is kept only for today; on any other day it is treated as 0 and the
        // stored counters are reset below, including the per-menu ones that IsWatchingAvailable
        // reads.
        int last_day_videos = videos_days == 0 ? int.Parse(BaseFunctions.GetStringFromPreferences("last_day_videos", "0")) : 0;
        if (videos_days != 0)
        {
            BaseFunctions.SetStringToPreferences("last_day_videos", "0");
            BaseFunctions.SetStringToPreferences("last_day_videos_settings", "0");
            BaseFunctions.SetStringToPreferences("last_day_videos_tournament", "0");
        }

        var last_inter_date = BaseFunctions.GetStringFromPreferences("last_interstitial_date", "01.01.2015");
        DateTime reference_lid = DateTime.ParseExact(last_inter_date, "dd.MM.yyyy", current_culture);
        int inters_days = (int)((DateTime.Now - reference_lid).TotalDays);
        int last_day_inters = (inters_days == 0 ? int.Parse(BaseFunctions.GetStringFromPreferences("last_day_inters", "0")) : 0);
        if (inters_days != 0)
        {
            BaseFunctions.SetStringToPreferences("last_day_inters", "0");
        }
        
        // The server receives the day gaps and today's counts as strings and decides availability
        // from them.
        Dictionary<string, string> kvp = new Dictionary<string, string>();
        kvp["vid_days"] = "" + videos_days;
        kvp["inter_days"] = "" + inters_days;
        kvp["c_videos"] = "" + last_day_videos;
        kvp["c_inters"] = "" + last_day_inters;

        CurlingServerFunctions.GetAdWatchingAvailable(kvp, (string response) =>
        {
            // The reply is expected as "key=value;key=value"; pieces without exactly one '=' are
            // skipped and unknown keys are ignored, and keys absent from the reply leave their
            // fields unchanged.
            string[] separated_by_points = response.Split(new char[] { ';' });
            for (int i = 0; i < separated_by_points.Length; i++)
            {
                string[] separated_by_and = separated_by_points[i].Split(new char[] { '=' });
                if (separated_by_and.Length != 2)
                {
                    continue;
                }

                string key = separated_by_and[0];
                string value = separated_by_and[1];

                switch (key)
                {
                    case "is_video_available":
                        is_watching_available = (value == "1");
                        break;
                    case "is_inter_available":
                        is_interstitial_available = (value == "1");
                        break;
                    case "max_video_on_day":
                        // TryParse writes 0 into the cap when the value is not an integer.
                        int.TryParse(value, out max_video_on_day);
                        break;
                    case "max_video_settings_on_day":
                        int.TryParse(value, out max_video_settings_on_day);
                        break;
                    case "max_video_tournament_on_day":
                        int.TryParse(value, out max_video_tournament_on_day);
                        break;
                    case "max_interstitial_on_day":
                        int.TryParse(value, out max_interstitial_on_day);
                        break;
                    default: break;
                }
            }
        });
    }

    /// <summary>
    /// Per-menu caps apply only in the settings and team-choice menus; elsewhere only the server
    /// flag and the SDK's readiness decide.
    /// </summary>
    static public bool IsWatchingAvailable()
    {
        string menu_name = ActualMenuName();
        if (menu_name != string.Empty)
        {
            int lddc = int.Parse(BaseFunctions.GetStringFromPreferences("last_day_videos_" + menu_name, "0"));
            Debug.Log("menu_name: " + menu_name + "; videos: " + lddc);
            if (menu_name == "settings" && lddc >= max_video_settings_on_day)
            {
                return false;
            }

            if (menu_name == "tournament" && lddc >= max_video_tournament_on_day)
            {
                return false;
            }
        }

        // In the editor the SDK readiness check is skipped, so only the server flag matters.
        return is_watching_available && (Application.isEditor || AppodealComponent.isVideoReady());
    }

    static private string ActualMenuName()
    {
        string menu_name = string.Empty;
        if (InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.SettingsMenu)
        {
            menu_name = "settings";
        }
        if (InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.ChooseTeamSingleMenu)
        {
            menu_name = "tournament";
        }
        return menu_name;
    }

    static public void ShowVideo(Action<bool> _delegate)
    {
        // The count is raised before the video plays, so a video closed early still uses up one of
        // the day's showings.
        var last_day_videos = int.Parse(BaseFunctions.GetStringFromPreferences("last_day_videos", "0"));
        last_day_videos += 1;

        BaseFunctions.SetStringToPreferences("last_day_videos", "" + last_day_videos);
        BaseFunctions.SetStringToPreferences("last_video_date", DateTime.Now.ToString("dd.MM.yyyy", current_culture));

        // For example, with a cap of 3 the third call stores 3 and clears the flag.
        if (last_day_videos >= max_video_on_day)
        {
            is_watching_available = false;
        }

        // The per-menu counter is raised in the same way, under the key that IsWatchingAvailable
        // compares with its menu cap.
        string menu_name = ActualMenuName();
        var last_day_videos_by_menu = int.Parse(BaseFunctions.GetStringFromPreferences("last_day_videos_" + menu_name, "0"));
        last_day_videos_by_menu += 1;
        BaseFunctions.SetStringToPreferences("last_day_videos_" + menu_name, "" + last_day_videos_by_menu);

        Debug.Log("Show Ad Video " + last_day_videos +"/" + (int)max_video_on_day + " at menu " + menu_name + " " + last_day_videos_by_menu+"/"+(int)max_video_settings_on_day+"/"+(int)max_video_tournament_on_day);

        onVideoWatched = _delegate;
        // In the editor no ad is shown and the video counts as fully watched.
        if (Application.isEditor)
        {
            OnVideoFinished(true);
        }
        else
        {
            // Sound is muted while the ad plays and set back to full volume when it ends, not to
            // the earlier level.
            AudioListener.volume = 0;
            AppodealComponent.ShowVideo((bool isWatched) => {
                AudioListener.volume = 1;
                OnVideoFinished(isWatched);
            });
        }
    }

    static private void OnVideoFinished(bool is_watched)
    {
        // A fully watched video unlocks and an interrupted one locks again, and the result
        // survives restarts through preferences.
        is_blocked = !is_watched;
        BaseFunctions.SetStringToPreferences("is_ad_video_watched", (is_blocked) ? "no" : "yes");
        if (onVideoWatched != null)
        {
            onVideoWatched.Invoke(is_watched);
        }
    }

    static public bool IsInterstitialAvailable()
    {
        return is_interstitial_available && (Application.isEditor || AppodealComponent.isInterstitialReady());
    }

    /// <summary>
    /// Mirrors the video counting: increments before showing, stores today's date and clears the
    /// flag when the day's cap is reached.
    /// </summary>
    static public void ShowInterstitial()
    {
        var last_day_inter = int.Parse(BaseFunctions.GetStringFromPreferences("last_day_inters", "0"));
        last_day_inter += 1;

        BaseFunctions.SetStringToPreferences("last_day_inters", "" + last_day_inter);
        BaseFunctions.SetStringToPreferences("last_interstitial_date", DateTime.Now.ToString("dd.MM.yyyy", current_culture));

        if (last_day_inter >= max_interstitial_on_day)
        {
            is_interstitial_available = false;
        }

        Debug.Log("Show Ad Interstitial " + last_day_inter +"/" + (int)max_interstitial_on_day);

        AppodealComponent.ShowInterstitial(() => {});
    }
}
