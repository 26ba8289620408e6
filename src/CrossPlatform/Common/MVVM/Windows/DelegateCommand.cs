using System;
using System.Windows.Input;

namespace DYMO.CrossPlatform.Common.MVVM
{
	/// <summary>
	/// A command that runs an action, enabled while the optional check returns true. WPF asks
	/// the check again whenever CommandManager suggests a requery.
	/// </summary>
	public class DelegateCommand : ICommand
	{
		private readonly Action _execute;
		private readonly Func<bool> _canExecute;

		public DelegateCommand(Action execute)
			: this(execute, null)
		{
		}

		public DelegateCommand(Action execute, Func<bool> canExecute)
		{
			_execute = execute;
			_canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public bool CanExecute(object parameter)
		{
			return _canExecute == null || _canExecute();
		}

		public void Execute(object parameter)
		{
			_execute();
		}
	}

	/// <summary>
	/// A command that runs an action on its command parameter.
	/// </summary>
	public class DelegateCommand<T> : ICommand
	{
		private readonly Action<T> _execute;

		public DelegateCommand(Action<T> execute)
		{
			_execute = execute;
		}

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public void Execute(object parameter)
		{
			_execute((T)parameter);
		}
	}
}
