// Stand-in for the Unity engine: legacy Network.player of the phone stand-in. Renders nothing.
namespace UnityEngine
{
    public struct NetworkPlayer
    {
        public string ipAddress => "127.0.0.1";
    }

    public static class Network
    {
        public static NetworkPlayer player => new NetworkPlayer();
    }
}
