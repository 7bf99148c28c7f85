/*
 * Lists the servers known to ClientInfoManager as buttons. A click points ServerQueue at that
 * server and queues a version request behind a loading screen. The reply handler removes itself
 * and hides the loading screen. It then either reports the selected server through the optional
 * Config or pushes the not-supported overlay when the server version is below the required one.
 * Without a Config from Init, the accepted path does nothing beyond closing the loading screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;

namespace aldetor.ui {
	public class ServerSelectionOverlay : IScreen {

		public IScreen ServerNotSupportedOverlay;

		public Transform ButtonGroup;

		public GameObject ServerSelectionButton;
		public Button DeleteButton;

		private Config config;
		/// <summary>
		/// Holds the server from the most recent click, which onServerVersion reads later; a second
		/// click before the reply arrives replaces it.
		/// </summary>
		private ServerInfo selectedServer;

		void Start() {
			var servers = ClientInfoManager.Instance.Servers;

			for (int i = 0; i < servers.Count; i++) {
				// Declared inside the loop, so each listener lambda captures its own entry rather
				// than the shared loop index.
				var configEntry = servers[i];
				var buttonEntry = (GameObject) Instantiate(ServerSelectionButton, Vector3.zero, Quaternion.identity);
				buttonEntry.transform.SetParent(ButtonGroup, false);

				var buttonComponent = buttonEntry.GetComponent<Button>();
				var textComponent = buttonEntry.GetComponentInChildren<Text>();

				textComponent.text = configEntry.Name;
				buttonComponent.onClick.AddListener(() => { SelectServer(configEntry); });
			}


			DeleteButton.onClick.AddListener(onDeleteButton);
		}

		private void onDeleteButton() {
			LocalDataManager.Instance.DeleteAllData();
		}

		private void OnDeleteButton() {
			LocalDataManager.Instance.DeleteAllData();
		}

		void SelectServer(ServerInfo _server) {
			selectedServer = _server;

			ScreenController.Instance.ShowLoadingScreen("Checking Server Version", "Please wait ...");
			GetVersionCommand versionCommand = new GetVersionCommand();
			ServerQueue.Instance.SetServerURL(selectedServer.URL, selectedServer.Name);
			// The handler is registered before the command is queued so the reply cannot arrive
			// unobserved; onServerVersion unregisters it after the first response.
			ServerQueue.Instance.AddHandler<ServerVersionResponse>(onServerVersion);
			ServerQueue.Instance.QueueCommand(versionCommand, null);

		}

		private void onServerVersion(IServerResponse _serverResponse) {
			ScreenController.Instance.HideLoadingScreen();
			ServerQueue.Instance.RemoveHandler<ServerVersionResponse>(onServerVersion);

			var versionResponse = _serverResponse as ServerVersionResponse;
			if (versionResponse != null) {
				// A server whose version exactly equals the required one is accepted.
				if (versionResponse.version >= ClientInfoManager.Instance.RequiredServerVersion) {
					if (config != null) {
						if (config.autoClose) {
							ScreenController.Instance.PopOverlay();
						}

						if (config.ServerSelectedCallback != null) {
							config.ServerSelectedCallback(selectedServer);
						}
					}
				} else {
					SimpleOverlay.Config overlayConfig = new SimpleOverlay.Config() {
						AutoClose = true
					};
					ScreenController.Instance.PushOverlay(ServerNotSupportedOverlay, overlayConfig);
				}
			}
		}

		public override void Init(object _data) {
			if (_data is Config) {
				config = _data as Config;
			}
		}

		public override void Show() {
		}

		public override void FadeIn(Action _callback) {
			_callback();
		}

		public override void FadeOut(Action _callback) {
			_callback();
		}

		public override SerializableData Serialize() {
			return new SerializableData();
		}

		public override void Deserialize(SerializableData _data) {
		}

		public class Config {
			public Action<ServerInfo> ServerSelectedCallback;
			public bool autoClose;
		}
	}
}
