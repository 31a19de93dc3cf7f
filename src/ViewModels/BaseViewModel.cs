using System.ComponentModel;

namespace JournalApp.ViewModels
{
    /// <summary>
    /// Shared state of every view model. The view models raise their changes by hand after
    /// setting a property, so the properties are plain.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public BaseViewModel()
        {
            CanLoadMore = true;
        }

        public string Title { get; set; }

        public bool IsBusy { get; set; }

        public bool CanLoadMore { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
