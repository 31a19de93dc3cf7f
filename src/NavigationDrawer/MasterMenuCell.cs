/*
 * A menu row with no icon. It shows only a 16-point dark grey label bound to the item's Title, in
 * a horizontal stack with 15 units of padding on the left and 5 on the other sides. Bound items
 * therefore need a Title but no Icon.
 */
using Xamarin.Forms;

namespace JournalApp.NavigationDrawer
{
    public class MasterMenuCell : ViewCell
    {
        public MasterMenuCell()
        {
            // Label to display the Settings Title:
            var nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 16,
                TextColor = Color.FromHex("333333")
            };
            nameLabel.SetBinding(Label.TextProperty, "Title");

            //An Stacklayout to store out Label
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Padding = new Thickness(15, 5, 5, 5),
                Children = { 
                    nameLabel, 
                }
            };
            View = layout;
        }
    }
}
