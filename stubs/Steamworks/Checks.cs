// Stand-in for Steamworks.Packsize and Steamworks.DllCheck (Steamworks.NET): the binary checks, which pass.
namespace Steamworks
{
    public static class Packsize
    {
        public static bool Test() { return true; }
    }

    public static class DllCheck
    {
        public static bool Test() { return true; }
    }
}
