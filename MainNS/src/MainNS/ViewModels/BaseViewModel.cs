/*
 * Base class for the view models: it keeps a title and a busy flag and raises PropertyChanged
 * through SetProperty, which sends no notification when the new value equals the old one. Setting
 * IsBusy also drives the shared progress HUD, so subclasses use the flag both to block a second
 * load and to show a wait indicator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace MainNS.ViewModels {

	[Xamarin.Forms.Internals.PreserveAttribute (AllMembers = true)]
	[DataContract]
	public class BaseViewModel : INotifyPropertyChanged
	{
		string title = string.Empty;
		public string Title {
			get { return title; }
			set { SetProperty (ref title, value); }
		}

		bool isBusy;
		public bool IsBusy {
			get { return isBusy; }
			// The HUD call runs on every assignment, even when SetProperty found no change, so
			// setting false twice calls Dismiss twice.
			set { SetProperty (ref isBusy, value);
				if (value) {
					App.HUD.DisplayProgress("");
				} else {
					App.HUD.Dismiss();
				}
			}
		}

		protected bool SetProperty<T>(ref T backingStore, T value, 
			[CallerMemberName]string propertyName = "",
			Action onChanged = null)
		{
			if (EqualityComparer<T>.Default.Equals(backingStore, value))
				return false;

			backingStore = value;
			// onChanged runs before subscribers are notified, so handlers already see its effects.
			onChanged?.Invoke();
			NotifyPropertyChanged(propertyName);
			return true;
		}

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;
		protected void NotifyPropertyChanged ([CallerMemberName] string propertyName = null)
		{
			var changed = PropertyChanged;
			if (changed == null)
				return;

			changed.Invoke (this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
