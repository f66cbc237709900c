// Stand-in for the vendor's licence server, which RegForm asks whether a registration key is
// valid. That answer can't be had here, so this stand-in refuses every key and the program runs
// unregistered.
namespace PzlPaint
{
    static class LicenseServer
    {
        public static bool Verify(string key)
        {
            return false;
        }
    }
}
