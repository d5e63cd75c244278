/*
 * Supplies INotifyPropertyChanged; when no name is passed, OnPropertyChanged uses the calling
 * member's name through CallerMemberName.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Monetization.ViewModels
{
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
