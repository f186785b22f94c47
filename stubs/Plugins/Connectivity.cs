// Stand-in for Xam.Plugin.Connectivity: the phone's network state, which the phone stand-in
// switches.
namespace Plugin.Connectivity
{
    public class Connectivity
    {
        public bool IsConnected { get; set; } = true;
    }

    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }
}
