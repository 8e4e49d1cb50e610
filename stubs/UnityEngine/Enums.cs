// Stand-in for the Unity engine: enums of the core (members the scripts and the stand-ins use). Renders nothing.
namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { Chinese = 6, English = 10 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public enum KeyCode { None = 0, Escape = 27 }
}
