// Stand-in for FishNet (networking library): where scripts find the client and server managers.
using FishNet.Managing.Client;
using FishNet.Managing.Server;

namespace FishNet
{
    public static class InstanceFinder
    {
        public static ClientManager ClientManager { get; } = new ClientManager();
        public static ServerManager ServerManager { get; } = new ServerManager();
    }
}
