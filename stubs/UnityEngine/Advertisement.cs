// Stand-in for the engine's ads service: it shows no ad, it prints the zone it shows.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show(string zone) => Console.WriteLine("Advertisement: " + zone);
    }
}
