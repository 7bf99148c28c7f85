/*
 * Builds a session-bound POST with no body to /user/{userId}/achievements/{achievementId}/unlock.
 */
using aldetor.server;

namespace aldetor.server.command
{
    public class UnlockAchievementCommand: IServerCommand
    {
        private string userId;
        private string achievementId;

        public UnlockAchievementCommand(string _userId)
        {
            userId = _userId;
        }

        public void SetAchievement(AchievementConfig _achievement)
        {
            // Copies only the achievement's Id. SetAchievement must run before GetUrl, or the id
            // segment is empty because a null string concatenates as empty text.
            achievementId = _achievement.Id;
        }

        public bool requiresSessionId()
        {
            return true;
        }

        public bool isPost()
        {
            return true;
        }

        public string GetUrl()
        {
            return "/user/" + userId + "/achievements/" + achievementId + "/unlock";
        }

        public string GetPayload()
        {
            return null;
        }
    }
}
