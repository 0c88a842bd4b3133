// Stand-in for the device's own screens (browser, movie player, mail, share sheet...): it records and
// prints what the app asked the device to show.
using System;
using System.Collections.Generic;

namespace UnityEngine.Headless
{
    public static class Device
    {
        private static readonly List<string> _log = new List<string>();

        public static List<string> Log { get { return _log; } }

        public static void Show(string line)
        {
            lock (_log)
            {
                _log.Add(line);
            }
            Console.Out.WriteLine("[device] " + line);
        }
    }
}
