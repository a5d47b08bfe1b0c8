// Stand-in for SocialConnector, the plug-in that opens the phone's share sheet: it prints what
// would be shared.
namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text) => UnityHost.Engine.Print("share: " + text);
    }
}
