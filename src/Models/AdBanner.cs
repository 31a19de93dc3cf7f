/*
 * A bare View subclass with only an empty constructor.
 */
using Xamarin.Forms;

namespace JournalApp.Models
{
	public class AdBanner : View
    {
        public AdBanner()
        {

        }
    }
}
