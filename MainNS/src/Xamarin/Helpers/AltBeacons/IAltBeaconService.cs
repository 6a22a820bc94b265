/*
 * Beacon service contract: start or stop monitoring and ranging, switch background mode, and raise
 * events on list changes.
 */
using System;

namespace Xamarin.Helpers.AltBeacons
{
    public interface IAltBeaconService
    {
        void InitializeService();
        void StartMonitoring();
        void StartRanging();
        void StopMonitoring();
        void Backgrounded(bool mode);
        event EventHandler<ListChangedEventArgs> ListChanged;
        event EventHandler DataClearing;
    }
}
