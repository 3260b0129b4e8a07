// Stand-in for FishNet (networking library): the state of this side's connection.
namespace FishNet.Transporting
{
    public enum LocalConnectionState
    {
        Stopped,
        Starting,
        Started,
        Stopping
    }
}
