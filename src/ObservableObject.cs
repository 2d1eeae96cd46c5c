using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GuiInstaller
{
	/// <summary>
	/// Base for bindable objects; properties raise change notifications through it.
	/// </summary>
	public abstract class ObservableObject : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the PropertyChange event for the property specified.
		/// </summary>
		/// <param name="caller">Porperty Name</param>
		protected void RaisePropertyChangedEvent([CallerMemberName] string caller = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(caller));
		}
	}
}
