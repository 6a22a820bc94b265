using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Android;
using MainNS;
using Microsoft.AspNetCore.Builder;
using Plugin.Connectivity;
using Plugin.CurrentActivity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MainNS.Tests
{
    /// <summary>
    /// Each test starts the app afresh on the phone stand-in, against the API stand-in on a free loopback
    /// port, serving a copy of its data file.
    /// </summary>
    public abstract class PhoneTest
    {
        protected static readonly string DataFile = CopyData();
        protected static readonly WebApplication Api = ApiServer.Start("http://127.0.0.1:0", DataFile);
        protected static readonly string ApiUrl = Api.Urls.First();
        protected static readonly Phone Phone = Boot();
        protected const string Harbor = "b2c5a7e0-4d1f-4c8e-9a3b-7f61d2e8c901";
        readonly int mark;
        readonly int received;

        static string CopyData()
        {
            string file = Path.Combine(Path.GetTempPath(), $"api-data-{Guid.NewGuid():N}.json");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/ApiServer/data.json"), file);
            return file;
        }

        static Phone Boot()
        {
            var phone = new Phone(typeof(MainNS.Droid.MainActivity).Assembly);
            App.APIURL = ApiUrl;
            return phone;
        }

        protected PhoneTest()
        {
            Phone.WaitIdle();
            if (CrossCurrentActivity.Current.Activity != null)
                Phone.Close(CrossCurrentActivity.Current.Activity);
            AndroidHUD.AndHUD.Shared.Dismiss();
            CrossConnectivity.Current.IsConnected = true;
            App.APIURL = ApiUrl;
            App.IsLoggedIn = false;
            App.remoteNotification = new Xamarin.Helpers.RemoteNotifications.RemoteNotification();
            Phone.Launch();
            Phone.WaitIdle();
            mark = Phone.Log().Length;
            received = ApiServer.Received.Count;
        }

        /// <summary>Carries out the commands and gives the screen after them.</summary>
        protected static string Do(params string[] commands)
        {
            foreach (var command in commands)
                Phone.Execute(command);
            return Phone.Screen();
        }

        /// <summary>What the phone has shown since the test began: HUD, dialogs, hand-offs, notifications.</summary>
        protected string Shown => Phone.Log().Substring(mark);

        /// <summary>What the phone has shown, once it has shown the text or ten seconds have passed.</summary>
        protected string ShownOnce(string text)
        {
            for (int i = 0; i < 100 && !Shown.Contains(text); i++)
                System.Threading.Thread.Sleep(100);
            return Shown;
        }

        /// <summary>The requests that the API has answered since the test began.</summary>
        protected string[] Received => ApiServer.Received.Skip(received).ToArray();

        /// <summary>Waits up to ten seconds for the screen to show the text, and gives the screen.</summary>
        protected static string WaitFor(string text)
        {
            string screen = Phone.Screen();
            for (int i = 0; i < 100 && !screen.Contains(text); i++)
            {
                System.Threading.Thread.Sleep(100);
                Phone.WaitIdle();
                screen = Phone.Screen();
            }
            return screen;
        }

        /// <summary>Points the app's HTTP client at a loopback port where nothing listens, as when the server can't be reached.</summary>
        protected static void ServerUnreachable()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            App.httpclient = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") };
        }

        protected static string Open(string name) => Do("type 1 " + name, "tap SEARCH", "tap " + name);

        protected static string Login(string username, string password) =>
            Do($"type Username {username}", $"type Password {password}", "tap Log In");
    }
}
