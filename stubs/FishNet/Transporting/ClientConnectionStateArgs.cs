// Stand-in for FishNet (networking library): what ClientManager.OnClientConnectionState reports.
namespace FishNet.Transporting
{
    public struct ClientConnectionStateArgs
    {
        public LocalConnectionState ConnectionState;

        public ClientConnectionStateArgs(LocalConnectionState connectionState)
        {
            ConnectionState = connectionState;
        }
    }
}
