/*
 * Carries a list of beacons, each with an Id and a Distance held as strings, as the data of a
 * list-change event.
 */
using System;
using System.Collections.Generic;

namespace Xamarin.Helpers.AltBeacons
{
    public class ListChangedEventArgs : EventArgs
    {
        public List<SharedBeacon> Data { get; protected set; }

        public ListChangedEventArgs(List<SharedBeacon> data)
        {
            Data = data;
        }
    }
    public class SharedBeacon
    {
        public string Id { get; set; }
        public string Distance { get; set; }
    }

}
