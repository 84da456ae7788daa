/*
 * Lets derived classes tell subscribed listeners, such as data bindings, that one of their
 * properties changed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace DorteLor {
	public class NotificationBase : INotifyPropertyChanged {
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Called from a property setter without an argument, the compiler passes that property's
		/// name.
		/// </summary>
		public void DoNotification( [CallerMemberName]string propName = "" ) {
			PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propName ) );
		}
	}
}
