/*
 * Scrolls a ticker of localized news lines across the menu, one label at a time, from
 * startPosition toward endPosition. LanguageChanged rebuilds the list of strings: a first-launch
 * line, one line for each passed mission and, in Stormfront mode, an extra line at the front. It
 * runs in Awake and again on every language change. Update counts a timer down; LaunchNextNews
 * then spawns a label, tweens it with HOTween and sets the timer from the label's width, and
 * TweenCompleted destroys the oldest label.
 */
using UnityEngine;
using Fragment.RescueMobile.Localization;
using Fragment.RescueMobile.Tracking;
using System.Collections.Generic;
using System;
using System.Globalization;
using Holoville.HOTween;

namespace Fragment.RescueMobile.GUI {
    public class NewsRotator : MonoBehaviour {
        public GameObject textPrefab;
        public Transform startPosition;
        public Transform endPosition;
        int currentNewsIndex = -1;

        List<string> news = new List<string>();
        List<GameObject> aliveNews = new List<GameObject>();

        /// <summary>
        /// The first news line appears after 2 seconds; after that LaunchNextNews resets the timer.
        /// </summary>
        float nextPossibleNews = 2.0f;

        void Awake() {
            FlurryTracker.Init();
            HOTween.Init( );
            LanguageChanged();
            LanguageChanger.languageChanged += LanguageChanged;
        }

        void OnDestroy() {
            LanguageChanger.languageChanged -= LanguageChanged;
        }

        public static string DateFormat() {
            return Language.Get("LANGUAGE_DATE_FORMAT", "Menus");
        }

        void LanguageChanged() {
            news.Clear();
            // The first-run date is stored once as an OLE Automation date string and reused on
            // later launches.
            string firstLaunch = PlayerPrefs.GetString("firstRunDate", string.Empty);
            if(firstLaunch == string.Empty) {
                FlurryTracker.LogEvent("First_Time_Start", false);
                firstLaunch = DateTime.Now.ToOADate().ToString();
                PlayerPrefs.SetString("firstRunDate", firstLaunch);
                PlayerPrefs.Save();
            }
            DateTime firstLaunchDate = DateTime.Now;
            // Parsing replaces a comma with a dot and uses the invariant culture, so a value saved
            // under a culture with a comma decimal separator still reads; if that fails, the
            // string is parsed as an ordinary date.
            try {
                firstLaunchDate = DateTime.FromOADate(double.Parse(firstLaunch.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture));
            } catch(Exception) {
                firstLaunchDate = DateTime.Parse(firstLaunch);
            }
            news.Add(string.Format(Language.Get("NEWS_ROTATOR_FIRST_LAUNCH", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)), firstLaunchDate.ToString(DateFormat())));

            // The loop scans mission indices from startRange through 33, and Stormfront mode
            // starts at 25.
            int startRange = 0;
            if(MenuRotator.GetCurrentGameMode() == MenuRotator.GameMode.Stormfront) {
                startRange = 25;
            }
            for(int i = startRange; i < 34; ++i) {
                var mission = MissionObjective.GetMissionInfo((MissionObjective.Missions) i);
                if(mission != null && mission.LevelPassed) {
                    // A passed mission with no stored date falls back to the current time.
                    string missionData = PlayerPrefs.GetString("Level_" + mission.mission.ToString() + "_passedDate", DateTime.Now.ToOADate().ToString());
                    DateTime passedTime = DateTime.Now;
                    try {
                        passedTime = DateTime.FromOADate(double.Parse(missionData.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture));
                    } catch(Exception) {
                        passedTime = DateTime.Parse(missionData);
                    }
                    string missionTitle = MissionObjective.GetNewsStickerForMission(mission.mission);
                    // Each passed mission is inserted at the front, so later missions come first
                    // and the first-launch line ends up last.
                    news.Insert(0, string.Format(missionTitle, passedTime.ToString(DateFormat())));
                }

            }

            if(MenuRotator.GetCurrentGameMode() == MenuRotator.GameMode.Stormfront) {
                news.Insert(0, string.Format(Language.Get("NEWS_ROTATOR_STORMY_1", LocalizationSheets.GetName(LocalizationSheets.Sheet.Missions)), firstLaunchDate.ToString(DateFormat())));
            }
        }

        void Update() {
            nextPossibleNews -= Time.deltaTime;
            if(nextPossibleNews < 0.0f) {
                LaunchNextNews();
            }
        }

        void LaunchNextNews() {
            GameObject news = NGUITools.AddChild(gameObject, textPrefab);
            aliveNews.Add(news);
            news.transform.localPosition = new Vector3(startPosition.localPosition.x, startPosition.localPosition.y, startPosition.localPosition.z);

            currentNewsIndex++;
            // Wraps around to the first line after the last one has been shown.
            if(currentNewsIndex >= this.news.Count) {
                currentNewsIndex = 0;
            }

            UILabel newsLabel = news.GetComponent<UILabel>();
            newsLabel.text = this.news[currentNewsIndex];
            Vector3 tempEndPos = new Vector3(endPosition.transform.localPosition.x, endPosition.transform.localPosition.y, endPosition.transform.localPosition.z);
            // Moving the target left by the label's width lets the whole text pass the end marker
            // before the tween ends.
            tempEndPos.x -= newsLabel.width;
            nextPossibleNews = 10.0f;
            news.GetComponent<UIWidget>().depth = 20;
            // Example: a label 400 units wide gives 400 / 100 + 1 = 5 seconds before the next
            // launch; at the tween speed of 100 units per second, that is the time the label needs
            // to move its own width, plus a one-second gap.
            nextPossibleNews = newsLabel.width / 100.0f;
            nextPossibleNews += 1.0f;
            HOTween.To(news.transform, 100.0f,
                    new TweenParms()
                        .Prop("localPosition", tempEndPos, false)
                        .OnComplete(TweenCompleted)
                        .Ease(EaseType.Linear)
                        .SpeedBased(true)
                    );
        }

        /// <summary>
        /// Every launch waits for the previous label's width plus one second, and all labels move
        /// at the same speed, so tweens finish in launch order and the oldest entry is the one that
        /// just finished.
        /// </summary>
        private void TweenCompleted() {
            if(aliveNews.Count > 0) {
                DestroyImmediate(aliveNews[0]);
                aliveNews.RemoveAt(0);
            }
        }
    }
}
