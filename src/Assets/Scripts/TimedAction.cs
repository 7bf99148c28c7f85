/*
 * Runs callbacks once accumulated time passes their timestamps. AddAction registers a timestamp
 * and callback, and each Increase adds a time step, then fires and drops every entry whose time
 * has been reached.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace aldetor {

	public class TimedAction {

		private List<TimedActionEntry> actions = new List<TimedActionEntry>();
		private float elapsedTime;

		public TimedAction() {
		}

		public bool EndReached {
			get {
				return actions.Count == 0;
			}
		}

		public void AddAction(float _timestamp, Action _action) {
			actions.Add(new TimedActionEntry {
				time = _timestamp,
				action = _action
			});
		}

		public void Increase(float _dt, bool ignoreActions = false) {
			elapsedTime += _dt;
			if (actions.Count > 0) {
				// Walking backwards lets RemoveAt run inside the loop without skipping entries.
				for (int i = actions.Count - 1; i >= 0; i--) {
					if (actions[i].time <= elapsedTime) {
						Action a = actions[i].action;
						actions.RemoveAt(i);
						// With ignoreActions, due entries are still removed and only their
						// callbacks are skipped.
						if (!ignoreActions) { 
							a();
						}
					}
				}
			}
		}
	}
}
