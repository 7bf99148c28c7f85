/*
 * Queues a client tracking event under the key "tutorial" that carries EventContext, then finishes
 * at once. It ignores the command context, and EventContext is the only value serialized.
 */
using System;
using UnityEngine;
using aldetor.server;
using aldetor.server.command;
using aldetor.util;

namespace aldetor
{
    public class SendTrackingEventCmd : ICommand
    {
        /// <summary>
        /// Payload wrapper for the tracking event; its single field holds EventContext.
        /// </summary>
        [Serializable]
        public class TutorialTrackingData
        {
            public string context;
        }
		
		public string EventContext;

        #region ICommand implementation
        public void SetContext (CommandContext _context)
        {
        }

        public event Action Finish;

        public void OnEnterState ()
        {
			TrackClientEventCommand<TutorialTrackingData> trackCommand = new TrackClientEventCommand<TutorialTrackingData>();

			TutorialTrackingData data = new TutorialTrackingData();
			data.context = EventContext;

			trackCommand.SetData("tutorial", data);
			// No callback is passed, so the command's completion does not depend on the queued
			// request.
			ServerQueue.Instance.QueueCommand(trackCommand, null);

			if(Finish != null)
				Finish();
        }

        public void OnExitState ()
        {
        }

        public void OnUpdate ()
        {
        }

        public void OnDrawGizmos (Transform _transform, bool selected)
        {
        }

        public SerializableCommand Serialize ()
        {
            SerializableCommand data = new SerializableCommand();
            data.type = CommandType.SendTrackingEvent;
			data.PushString(EventContext);

            return data;
        }

        public void Deserialize (SerializableCommand _data)
        {
			EventContext = _data.ReadString();
        }

        public ICommand Clone()
        {
            SendTrackingEventCmd clone = new SendTrackingEventCmd ();
			clone.EventContext = EventContext;
            return clone;
        }
        #endregion
    }
}
