// Stand-in for FishNet (networking library): the networked object a NetworkBehaviour belongs to.
namespace FishNet.Object
{
    public class NetworkObject
    {
        /// <summary>True while this client is connected to a server.</summary>
        public bool IsClient => InstanceFinder.ClientManager.Started;
    }
}
