// Plain stand-in for the client of the separate splash-screen program, which is not part of this
// project: it shows no splash screen.
using System.Drawing;

namespace SplashScreenClientLib
{
    public static class SplashScreenClient
    {
        public static void Init()
        {
        }

        public static void Start(Point clLocation)
        {
        }

        public static void Stop()
        {
        }
    }
}
