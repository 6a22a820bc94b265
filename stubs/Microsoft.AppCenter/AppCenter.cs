// Stand-in for Microsoft.AppCenter: nothing is sent anywhere; tracked errors go to the device log.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Started { get; private set; }

        /// <summary>
        /// Unlike AppCenter, which starts the listed services, this only sets Started.
        /// </summary>
        public static void Start(string appSecret, params Type[] services) { Started = true; }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics { }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.WriteLine($"[log] error: {exception.GetType().Name}: {exception.Message}" +
                (properties == null ? "" : " (" + string.Join(", ", properties) + ")"));
        }
    }
}
