/*
 * Builds a session-bound POST to /user/{userId}/markRating. Its JSON body holds a single answered
 * flag, which is set through SetAnswered and serialized by JsonUtility in GetPayload.
 */
using aldetor.server;
using UnityEngine;

namespace aldetor.server.command
{
    public class MarkRatingCommand : IServerCommand
    {
        [System.Serializable]
        public class Payload
        {
            /// <summary>
            /// Defaults to false, so a command sent without a call to SetAnswered reports an
            /// unanswered rating.
            /// </summary>
            public bool answered;
        }
        
        private string userId;
        private Payload payload = new Payload();

        public MarkRatingCommand(string _userId)
        {
            userId = _userId;
        }

        public void SetAnswered(bool _answered)
        {
            payload.answered = _answered;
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
            return "/user/" + userId + "/markRating";
        }

        public string GetPayload()
        {
            return JsonUtility.ToJson(payload);
        }
    }
}
