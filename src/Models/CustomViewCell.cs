/*
 * A ViewCell subclass that adds nothing beyond an empty constructor.
 */
using Xamarin.Forms;

namespace JournalApp.Models
{
	public class CustomViewCell : ViewCell
    {
        public CustomViewCell()
        {
        }
    }
}
