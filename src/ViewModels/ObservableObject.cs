/*
 * Base for view models that notify WPF bindings of property changes. Setters call
 * RaisePropertyChangedEvent without arguments, and the compiler supplies the property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GuiInstaller.ViewModels;

public abstract class ObservableObject : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    protected void RaisePropertyChangedEvent([CallerMemberName] string caller = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(caller));
    }
}
