// The phone's launcher (a stand-in for the device): starts the API stand-in on a free loopback port,
// unless --api URL points the app elsewhere, sets App.APIURL to it, starts the activity marked
// MainLauncher, then reads commands from standard input and shows the screen after each.
using System;
using System.Linq;
using System.Reflection;
using Android;

public static class Launcher
{
    public static void Main(string[] args)
    {
        string api = args.SkipWhile(a => a != "--api").Skip(1).FirstOrDefault() ?? ApiServer.Start("http://127.0.0.1:0").Urls.First();
        var phone = new Phone(Assembly.Load("MainNS.Droid"));
        MainNS.App.APIURL = api;
        Console.WriteLine($"API: {api}\n{Phone.Help}");
        phone.Launch();
        phone.WaitIdle();
        Console.Write(phone.Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                phone.Execute(line);
                Console.Write(phone.Screen());
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.GetBaseException().Message);
            }
        }
    }
}
