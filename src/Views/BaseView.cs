using Xamarin.Forms;

namespace JournalApp.Views
{
    /// <summary>
    /// Base page that takes its title and icon from the binding context.
    /// </summary>
    public class BaseView : ContentPage
    {
      
        public BaseView()
        {
            // Adding a silent binding means the value will "stick"
            this.SetBinding(TitleProperty, new Binding("Title"));
            // The bindings have no source object, so they resolve against whatever BindingContext
            // is set later.
            this.SetBinding(IconProperty, new Binding("Icon"));
        }
    }
}
