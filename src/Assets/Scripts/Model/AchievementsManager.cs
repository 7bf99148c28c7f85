/*
 * Tracks which achievements are unlocked and pushes achievement progress and leaderboard scores to
 * the social platform. Leaderboard and achievement configs load once from Resources "Config". The
 * constructor hooks hangar, mission and statistics updates so each change re-evaluates every
 * achievement's conditions; statistics changes also re-report every generic leaderboard. A passing
 * condition unlocks on Android only: the platform gets 100% progress, an unlock command is queued
 * to the server, and the id joins the local list that server responses overwrite.
 */
using System.Collections.Generic;
using UnityEngine;
using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;

namespace aldetor
{
    public class AchievementsManager
    {
        private static AchievementsManager instance;
        private LeaderboardConfig[] leaderboardConfigs;
        private AchievementConfig[] achievementConfigs;
        
        /// <summary>
        /// Starts empty and is replaced wholesale by each server achievements response. It
        /// therefore holds what the server last sent plus any unlocks made since.
        /// </summary>
        private List<string> unlockedAchievements = new List<string>();

        private AchievementsManager()
        {
            leaderboardConfigs = Resources.LoadAll<LeaderboardConfig>("Config");
            achievementConfigs = Resources.LoadAll<AchievementConfig>("Config");
            
            // The handlers are attached once, in the singleton constructor, and nothing here ever
            // detaches them.
            ServerQueue.Instance.AddHandler<AchievementsResponse>(onAchievementsReceived);
            HangarManager.Instance.HangarUpdated += onHangarUpdated;
            MissionManager.Instance.MissionsUpdated += onMissionsUpdated;
            StatisticsManager.Instance.StatisticsUpdated += onStatisticsUpdated;
        }

        public static AchievementsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AchievementsManager();
                }
                return instance;
            }
        }

        void onStatisticsUpdated()
        {
            processGenericLeaderboards();
            processAchievements();
        }

        void onMissionsUpdated()
        {
            processAchievements();
        }

        void onAchievementsReceived(IServerResponse _serverResponse)
        {
            // A response of any other type becomes null through the as-cast and leaves the list
            // untouched.
            AchievementsResponse response = _serverResponse as AchievementsResponse;
            if (response != null)
            {
                unlockedAchievements = response.unlocked;
            }
        }

        public bool IsAchievementUnlocked(string _id)
        {
            return unlockedAchievements.Contains(_id);
        }

        void onHangarUpdated()
        {
            processAchievements();
        }

        public void processAchievements()
        {
            if (achievementConfigs != null)
            {
                for (int i = 0; i < achievementConfigs.Length; ++i)
                {
                    // Every achievement is re-evaluated on each pass, including unlocked ones.
                    // unlockAchievement filters those out, so repeated passes do not send
                    // duplicates.
                    if (achievementConfigs[i].conditions.Evaluate())
                    {
                        unlockAchievement(achievementConfigs[i]);
                    }
                }
            }
        }

        public void processGenericLeaderboards()
        {
            if (leaderboardConfigs != null)
            {
                for (int i = 0; i < leaderboardConfigs.Length; ++i)
                {
                    LeaderboardConfig config = leaderboardConfigs[i];
                    // The value is read on every platform but reported only on Android. The report
                    // callback ignores success or failure.
                    long val = config.GetValue();
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        Social.ReportScore(val, config.GoogleLeaderboardId, (bool _success) =>
                        {
                    });
                    }
                }
            }
        }

        public void submitLeaderboardScore(string _missionId, int _score)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                submitScore_Android(_missionId, _score);
            }
        }

        public void submitScore_Android(string _missionId, int _score)
        {
            MissionConfig mission = MissionManager.Instance.GetById(_missionId);
            // An unknown mission id, or a mission whose Google Play leaderboard id is null or
            // empty, is skipped silently.
            if (mission != null && mission.GoolgePlayLeaderboardId != null && !mission.GoolgePlayLeaderboardId.Equals(string.Empty))
            {
                Social.ReportScore(_score, mission.GoolgePlayLeaderboardId, (bool _success) =>
                {
            });
            }
        }

        private void unlockAchievement_internal(AchievementConfig _achievement)
        {
            UnlockAchievementCommand cmd = new UnlockAchievementCommand(LocalDataManager.Instance.GetUserId());
            cmd.SetAchievement(_achievement);
            ServerQueue.Instance.QueueCommand(cmd, null);
            // Adding the id locally right after queueing stops later passes from queuing the same
            // unlock again before the server replies.
            unlockedAchievements.Add(_achievement.Id);
        }

        void unlockAchievement(AchievementConfig _achievement)
        {
            // On other platforms nothing is unlocked at all. On Android, an id already in the
            // local list is skipped.
            if (Application.platform == RuntimePlatform.Android && !IsAchievementUnlocked(_achievement.Id))
            {
                Social.ReportProgress(_achievement.GooglePlayId, 100.0, (bool _success) =>
                {
                });

                unlockAchievement_internal(_achievement);
            }
        }
    }
}
