// Stand-in for the phone's launcher: points MobileConfig's links at the server given as the first
// argument (keeping their paths), starts the activity marked MainLauncher, and runs the main thread
// until the app closes. Usage: dotnet run --project stubs/Device -- http://127.0.0.1:5080
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using teldera.Libraries;
using Xamarin.Forms.Platform.Android;

if (args.Length > 0)
{
    string OnServer(string link) => new Uri(new Uri(args[0]), new Uri(link).PathAndQuery).ToString();
    MobileConfig.LoginAPILink = OnServer(MobileConfig.LoginAPILink);
    MobileConfig.AppLink = OnServer(MobileConfig.AppLink);
    MobileConfig.PhotoLink = OnServer(MobileConfig.PhotoLink);
}

var launcher = typeof(teldera.Droid.MainActivity).Assembly.GetTypes()
    .Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
Application.Context.StartActivity(new Intent(Application.Context, launcher));
Screen.ReadCommands(Console.In);
Looper.Loop();
