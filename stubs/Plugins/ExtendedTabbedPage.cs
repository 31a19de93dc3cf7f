// Stand-in for XLabs.Forms' ExtendedTabbedPage, which no registry serves here: a TabbedPage that
// holds the tint colours its platform renderer would paint.
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
    public class ExtendedTabbedPage : TabbedPage
    {
        public Color TintColor { get; set; }

        public Color BarTintColor { get; set; }
    }
}
