/*
 * The Android side of IHandlerProvider, registered with the Xamarin.Forms DependencyService by the
 * assembly attribute so shared code can resolve it. Nearly every member forwards unchanged to
 * Common, Settings or Alert. Only SaveToCalendar and closeApplication act on Android directly, and
 * both use the activity CrossCurrentActivity was given in MainActivity.OnCreate.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using MainNS;
using Xamarin.Forms;
using static Xamarin.Helpers.Common;

[assembly: Dependency(typeof(Xamarin.Helpers.HandlerProvider))]

namespace Xamarin.Helpers
{
	public class HandlerProvider : IHandlerProvider
	{
		public void AlertShow(string title, string message, string button = "Ok", Action yesFunc = null) { Alert.Show(title, message, button, yesFunc); }
		public void AlertConfirm(string title, string message, string yesButton = "Yes", string noButton = "No", Action yesFunc = null, Action noFunc = null) { Alert.Confirm(title, message, yesButton, noButton, yesFunc, noFunc); }
		
		public T NativeGet<T>(string key) { return Settings.NativeGet<T>(key); }
		public void NativeSet<T>(string key, T value) { Settings.NativeSet<T>(key, value); }

		/// <summary>
		/// The Forms Color converts implicitly to and from the System.Drawing.Color that
		/// Common.TryGetColor works in.
		/// </summary>
		public Color TryGetColor(string key, Color fallback) { return Common.TryGetColor(key, fallback); }
		
		public string AppName() { return Common.AppName(); }
		public string AppVersion() { return Common.AppVersion(); }
		public string AppPlatform() { return Common.AppPlatform(); }
		public async Task<bool> forgotLogin(string apiURL, string forgotURL) { return await Common.forgotLogin(apiURL, forgotURL); }
		public async Task<bool> checkSessionExpired(INavigation Navigation, string content) { return await Common.checkSessionExpired(Navigation, content); }
		
		public void getUserAgent(Action<string> callback) { Common.getUserAgent(callback); }
		public void openBrowser(string url) { Common.openBrowser(url); }
		public bool isFaceIdSupported() { return Common.isFaceIdSupported(); }
		public bool touchIDAvailable() { return Common.touchIDAvailable(); }
		public bool touchID(Action<bool> callback) { return Common.touchID(callback); }
		
		public void KeyChainSet(string key, string value) { Common.KeyChainSet(key, value); }
		public string KeyChainGet(string key) { return Common.KeyChainGet(key); }
		
		public void localNotification(string msgtitle, string msgbody, int badge = -1) { Common.localNotification(msgtitle, msgbody, badge); }
		public void setWebViewCookies(System.Net.CookieContainer cookieJar, string apiURL) { Common.setWebViewCookies(cookieJar, apiURL); }
		public int getArchitecture() { return Common.getArchitecture(); }
		public HttpClient setupHttpClient(string apiurl, string useragent, System.Net.CookieContainer cookieJar) { return Common.setupHttpClient(apiurl, useragent, cookieJar); }
		public string uniqueAppInstanceIdentifier() { return Common.uniqueAppInstanceIdentifier(); }
		public bool IsValidJson(string strInput) { return Common.IsValidJson(strInput); }
		public async System.Threading.Tasks.Task<bool> registerPush(string apiURL, string deviceid, string pushtoken) { return await Common.registerPush(apiURL, deviceid, pushtoken); }
		
		/// <summary>
		/// Opens the system calendar's insert-event screen prefilled from the event; nothing is
		/// saved until the user confirms there. Start and end go through GetDateTimeMS in the
		/// event's own timezone, so a start of 14:30 in "Europe/London" becomes the epoch
		/// milliseconds of 14:30 London time, with seconds dropped.
		/// </summary>
		public void SaveToCalendar(eventDataModel currentEventItem) 
		{
			Intent intent = new Intent(Intent.ActionInsert)
				.SetData(global::Android.Provider.CalendarContract.Events.ContentUri)
				.SetType("vnd.android.cursor.item/event");
			intent.PutExtra("title", currentEventItem.eventname);
			intent.PutExtra("description", currentEventItem.shortdescription);
			intent.PutExtra("eventLocation", currentEventItem.location);
			// DateTime's 1-based Month is passed as is; GetDateTimeMS makes the shift Calendar
			// needs.
			intent.PutExtra("beginTime", GetDateTimeMS(currentEventItem.timezone, currentEventItem.datestart.Year, currentEventItem.datestart.Month, currentEventItem.datestart.Day, currentEventItem.datestart.Hour, currentEventItem.datestart.Minute));
			intent.PutExtra("endTime", GetDateTimeMS(currentEventItem.timezone, currentEventItem.dateend.Year, currentEventItem.dateend.Month, currentEventItem.dateend.Day, currentEventItem.dateend.Hour, currentEventItem.dateend.Minute));
			// Both zone extras get the same id, so start and end share one timezone.
			intent.PutExtra("eventTimezone", currentEventItem.timezone);
			intent.PutExtra("eventEndTimezone", currentEventItem.timezone);
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
		}

		public void closeApplication() 
		{ 
			// FinishAffinity closes this activity and every activity below it in the task that
			// shares its affinity, leaving no screen open; the process itself is not killed.
			Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.FinishAffinity(); 
		}

		public void CrashLogger(System.Exception ex, string request) { Common.CrashLogger(ex, request);}
	}
}
