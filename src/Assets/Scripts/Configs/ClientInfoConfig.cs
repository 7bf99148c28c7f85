/*
 * Holds the client's version numbers, build type, cheat flag and server list, and filters the
 * server list for the current build. CheatsAllowed needs both the serialized flag and a Debug or
 * Staging build. GetServers walks the configured servers in order and keeps those whose type suits
 * the build: Debug keeps Editor and Staging servers, Staging keeps Staging servers, and Live keeps
 * Live servers.
 */
using System.Collections.Generic;

using UnityEngine;

namespace aldetor
{
    [System.Serializable]
    public class ServerInfo
    {
        public string Name;
        public ServerInfoType Type;
        public string URL;
    }

    [System.Serializable]
    public class ServerInfoList
    {
        public List<ServerInfo> servers;
    }

    [CreateAssetMenu(menuName = "AldeTor/ClientInfo")]
    public class ClientInfoConfig : ScriptableObject
    {
        public int version;
        public int serverVersion;
        public BuildType ClientBuildType;
        public bool cheatsAllowed;

        public enum BuildType
        {
            Debug, Staging, Live
        }

        public ServerInfoList serverList;

        public bool CheatsAllowed
        {
            get
            {
                // Example: cheatsAllowed set to true on a Live build still gives false.
                return cheatsAllowed && (ClientBuildType == BuildType.Debug || ClientBuildType == BuildType.Staging);
            }
        }

        /// <summary>
        /// Builds a new list on each call, keeping the configured order; a build with no matching
        /// servers gets an empty list.
        /// </summary>
        public List<ServerInfo> GetServers()
        {
            List<ServerInfo> servers = new List<ServerInfo>();

            bool editorShown = false;
            for(int i=0;i<serverList.servers.Count;i++)
            {
                ServerInfo info = serverList.servers[i];

                
                if (editorShown && info.Type == ServerInfoType.Editor)
                {
                    servers.Add(info);
                }

                
                // Debug builds get both editor and staging servers; the three build-type checks
                // exclude one another, so each of them adds an entry at most once.
                if(ClientBuildType == BuildType.Debug && ( info.Type == ServerInfoType.Editor || info.Type == ServerInfoType.Staging))
                {
                    servers.Add(info);
                }

                if(ClientBuildType == BuildType.Staging && info.Type == ServerInfoType.Staging)
                {
                    servers.Add(info);
                }


                if (ClientBuildType == BuildType.Live && info.Type == ServerInfoType.Live)
                {
                    servers.Add(info);
                }

            }


            return servers;
        }

    }
}
