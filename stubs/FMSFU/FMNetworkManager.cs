// Stand-in for the FMSFU network library's FMNetworkManager (not that library): the server part the
// control panel uses. Starting it binds a UDP socket on the listen port of this machine; closing it
// releases the port.
using System.Net;
using System.Net.Sockets;
using TORNETEC;
using UnityEngine;

namespace FMSFU
{
    public class FMNetworkManager : MonoBehaviour
    {
        public class FMServerSettings
        {
            public int ServerListenPort = 3333;
        }

        public FMServerSettings ServerSettings = new FMServerSettings();
        public bool Initialised;
        public FMNetworkType NetworkType;
        private UdpClient server;

        public void Action_InitAsServer()
        {
            server = new UdpClient(new IPEndPoint(IPAddress.Any, ServerSettings.ServerListenPort));
            NetworkType = FMNetworkType.Server;
            Initialised = true;
        }

        public void Action_Close()
        {
            if (server != null)
                server.Close();
            server = null;
            Initialised = false;
        }

        void OnDestroy() { Action_Close(); }
    }
}
