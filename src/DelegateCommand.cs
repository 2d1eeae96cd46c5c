/*
 * Wraps a parameterless Action as an ICommand that is always executable; the command parameter is
 * ignored and CanExecuteChanged is never raised.
 */
using System;
using System.Windows.Input;

namespace GuiInstaller
{
	public class DelegateCommand : ICommand
	{
		private Action _action;

		public DelegateCommand(Action action)
		{
			_action = action;
		}
		public void Execute(object parameter)
		{
			_action.Invoke();
		}

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public event EventHandler CanExecuteChanged;
	}
}
