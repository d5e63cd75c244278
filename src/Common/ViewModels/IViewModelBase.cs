using System.ComponentModel;

namespace Common.ViewModels
{
    /// <summary>
    /// A view model the views bind to; it reports its property changes.
    /// </summary>
    public interface IViewModelBase : INotifyPropertyChanged
    {
    }
}
