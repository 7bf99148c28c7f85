/*
 * Exposes build settings from the first client info config found under Resources "Config":
 * versions, server list and build type flags. Every getter dereferences that config, so each one
 * depends on such an asset having loaded.
 */
using UnityEngine;
using System.Collections.Generic;

namespace aldetor
{
	public class ClientInfoManager {
		private static ClientInfoManager instance;
		private ClientInfoConfig clientInfo;

		private ClientInfoManager(){
			ClientInfoConfig[]  clientInfos = Resources.LoadAll<ClientInfoConfig>("Config");
			if(clientInfos.Length > 0){
				clientInfo = clientInfos[0];
			}
		}

		public static ClientInfoManager Instance{
			get{
				if(instance == null){
					instance = new ClientInfoManager();
				}
				return instance;
			}
		}

		public int Version{
			get{
				return clientInfo.version;
			}
		}
		public List<ServerInfo> Servers{
			get{
				return clientInfo.GetServers();
			}
		}

		public int RequiredServerVersion{
			get{
				return clientInfo.serverVersion;
			}
		}

		public bool CheatsAllowed{
			get{
				// Cheats need both the config flag and a non-live build, so a live build never
				// allows them whatever the flag says.
				return clientInfo.CheatsAllowed && clientInfo.ClientBuildType != ClientInfoConfig.BuildType.Live;
			}
		}

		public bool IsLiveVersion{
			get{
				return clientInfo.ClientBuildType == ClientInfoConfig.BuildType.Live;
			}
		}

		public ServerInfo GetLiveServer(){
			List<ServerInfo> servers = clientInfo.GetServers();
			for(int i=0;i<servers.Count;++i){
				// Returns the first server typed Live, or null if the list has none.
				if(servers[i].Type == ServerInfoType.Live){
					return servers[i];
				}
			}
			return null;
		}
	}
}
