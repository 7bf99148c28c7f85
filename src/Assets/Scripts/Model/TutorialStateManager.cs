/*
 * Mirrors a key/value tutorial state, treating each TutorialStateResponse as the complete state.
 * Keys the response carries are added or updated, keys it lacks are dropped, and
 * TutorialStateChanged is raised once if anything differed. SetString writes locally and queues a
 * SetTutorialStateCommand without raising the event. SetBool and GetBool store flags as the
 * strings "true" and "false".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using aldetor;
using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;

namespace aldetor
{
	public class TutorialStateManager
	{
		private static TutorialStateManager instance;
		private Dictionary<string, string> state = new Dictionary<string, string>();
		
		private TutorialStateManager()
		{
			ServerQueue.Instance.AddHandler<TutorialStateResponse>(onTutorialStateResponse);
		}
		
		public static TutorialStateManager Instance {
			get {
				if(TutorialStateManager.instance == null) {
					TutorialStateManager.instance = new TutorialStateManager();
				}
				return TutorialStateManager.instance;
			}
		}

		public event Action TutorialStateChanged;
		
		private void onTutorialStateResponse(IServerResponse _serverResponse)
		{
			var response = _serverResponse as TutorialStateResponse;
			if(response != null) {
				var localChange = false;

				var updatedKeys = new List<string>();
				
				for(var i = 0; i < response.state.Count; i++) {
					var stateData = response.state[i];
					if(!this.state.ContainsKey(stateData.key)) {
						localChange = true;
						this.state.Add(stateData.key, stateData.value);
					}
					else if(this.state[stateData.key] != stateData.value) {
						localChange = true;
						this.state[stateData.key] = stateData.value;
					}

					// When a key appears twice in one response, its values are applied in order,
					// so the last value wins.
					updatedKeys.Add(stateData.key);
				}

				// Keys are collected first and removed afterwards because removing from a
				// Dictionary while enumerating it throws.
				var removedKeys = new List<string>();
				foreach(var kvp in this.state) { 
					if(!updatedKeys.Contains(kvp.Key)) {
						localChange = true;
						removedKeys.Add(kvp.Key);
					}
				}

				for(var i=0; i<removedKeys.Count; i++)
					this.state.Remove(removedKeys[i]);

				if(localChange && this.TutorialStateChanged != null)
					this.TutorialStateChanged();
			}
		}

		public void SetString(string _key, string _val)
		{
			if(!this.state.ContainsKey(_key))
				this.state.Add(_key, _val);
			else 
				this.state[_key] = _val;

			var command = new SetTutorialStateCommand(LocalDataManager.Instance.GetUserId());
			command.SetData(_key, _val);
			ServerQueue.Instance.QueueCommand(command, null);
		}

		public string GetString(string _key)
		{
			if(this.state.ContainsKey(_key))
				return this.state[_key];
			// Unknown keys give null rather than throwing.
			return null;
		}

		public void SetBool(string _key, bool _val)
		{
			if(_val)
				this.SetString(_key, "true");
			else
				this.SetString(_key, "false");
		}

		public bool GetBool(string _key)
		{
			var val = this.GetString(_key);
			// Any value other than exactly "true", including a missing key, reads as false.
			if(val != null && val.Equals("true"))
				return true;
			return false;
		}
	}
}
