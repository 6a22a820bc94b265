/*
 * Acts once on a pushed notification that is marked new. It either shows an alert and opens the
 * URL after OK, or opens the URL at once. It then swaps the caller's notification for a fresh
 * default, so the same notification is not handled twice. Opening a URL may first pop to the root
 * page, then passes the title, URL, link type and true to the callback.
 */
using System;

namespace Xamarin.Helpers
{

    public static class RemoteNotifications
    {
        /// <summary>
        /// A fresh instance has isnew false, so HandleNotification ignores it; gourltype defaults
        /// to external.
        /// </summary>
        public class RemoteNotification
        {
            public bool isnew { get; set; } = false;
            public string appid { get; set; } = "";

            public bool poproot { get; set; } = true;

            public string msgshort { get; set; } = "";
            public string msglong { get; set; } = "";
            public string msgtitle { get; set; } = "Notification";
            public bool msgshow { get; set; } = true;

            public string gourl { get; set; } = "";
            public string gourltype { get; set; } = "external";

            public bool securehintshown { get; set; } = false;
        }


        public static void HandleNotification(
            Xamarin.Forms.Page MainPage,
            ref RemoteNotifications.RemoteNotification remoteNotification,
            Action<string, string, string, bool> goUrlCallback
        )
        {
            Xamarin.Forms.INavigation nav = MainPage.Navigation;
            // A ref parameter cannot be used inside a lambda, so the callback reads this copy. The
            // copy still points to the handled object after the reset below rebinds the caller's variable.
            var localRN = remoteNotification;

            if (remoteNotification.isnew)
            {
                // A message to show is shown first; without one, the URL opens at once.
                if (remoteNotification.msgshow && !String.IsNullOrEmpty(remoteNotification.msgshort))
                {
                    MainNS.App.SharedCode.AlertShow(
                        remoteNotification.msgtitle,
                        remoteNotification.msgshort,
                        "OK",
                        () =>
                        {
                            if (!String.IsNullOrEmpty(localRN.gourl))
                            {
                                if (localRN.poproot)
                                {
                                    // The pop is not awaited, so the callback can run before the
                                    // pop has finished.
                                    nav.PopToRootAsync(true);
                                }
                                goUrlCallback(localRN.msgtitle, localRN.gourl ?? "", localRN.gourltype, true);
                            }
                        }
                    );
                }
                else if (!String.IsNullOrEmpty(remoteNotification.gourl))
                {
                    if (localRN.poproot)
                    {
                        nav.PopToRootAsync(true);
                    }
                    goUrlCallback(localRN.msgtitle, localRN.gourl ?? "", localRN.gourltype, true);
                }
                remoteNotification = new RemoteNotifications.RemoteNotification();
            }

        }
    }
}
