// Stand-in for Xamarin.CommunityToolkit's XCT initialiser, which is not to be had here. On a phone
// Init only makes sure the toolkit's assembly is loaded; here there is nothing to load.
namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init()
        {
        }
    }
}
