/*
 * A list row that shows an image bound to the item's Icon property. Beside it sits a 26-point,
 * near-black label bound to Title. Both are placed in a horizontal stack with 15 units of padding
 * and 10 units of spacing.
 */
using Xamarin.Forms;

namespace JournalApp
{
    class FancyListCell : ViewCell
    {
        public FancyListCell()
        {
            var image = new Image()
            {
                HorizontalOptions = LayoutOptions.Start,
            };
            image.SetBinding(Image.SourceProperty, new Binding("Icon"));
            // Width and height are set together, so every icon gets the same 50 by 50 slot and
            // rows line up.
            image.WidthRequest = image.HeightRequest = 50;

            var nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 26,
                TextColor = Color.FromHex("111111")
                };
            nameLabel.SetBinding(Label.TextProperty, "Title");

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Padding = 15,
                Children = { 
                    image,
                    nameLabel, 
                }
            };
            View = layout;

        }
    }
}
