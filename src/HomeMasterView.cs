/*
 * Builds the navigation drawer's master page: a grey header with a logo, above a list of menu
 * items taken from the view model. Choosing an item records its menu type, then sets PageSelection
 * to the matching page. The PageSelection setter passes that menu type to whoever has assigned
 * PageSelectionChanged. The About, Contact Us, Advanced Release, Online Only and Issues pages are
 * made once and reused. Favorites and Search pages are made anew on each selection.
 */
using System;
using JournalApp.ViewModels;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using JournalApp.NavigationDrawer;
using JournalApp.Views;
using Xamarin;

namespace JournalApp
{
	public class HomeMasterView : BaseView
	{
		private Page pageSelection;
		/// <summary>
		/// The PageSelection setter calls this with the menu type current at that moment. It is
		/// still unassigned while the constructor runs, so the initial Issues selection made there
		/// notifies nobody.
		/// </summary>
		public Action<MenuType> PageSelectionChanged;

		private Page advancedrelease;
		private Page about;
		private Page contactus;
		private Page onlineonly;
		private Page issues;
		/// <summary>
		/// This is set before PageSelection is assigned in the item handler, so the callback
		/// receives the newly chosen type. It starts as Issues to match the page picked in the
		/// constructor.
		/// </summary>
		private MenuType menuType = MenuType.Issues;

		public HomeMasterView(HomeViewModel viewModel)
		{
			Icon = "hamburger.png";

			BindingContext = viewModel;

			var menulayout = new StackLayout{ Spacing =0};
			// Top Section to adjust for iOS extra top padding
			if (Device.OS == TargetPlatform.iOS) {
				var topView = new ContentView { Padding = new Thickness (5, 30, 5, 15), BackgroundColor = Color.FromHex ("#ebebeb") };
				Image logo = new Image { Source = ImageSource.FromFile ("drawer.png"), Scale =1 };
				topView.Content = logo;
				menulayout.Children.Add (topView);
			} else {
				var topView = new ContentView { Padding = new Thickness (0, 10, 1, 10), BackgroundColor = Color.FromHex ("#ebebeb") };
				Image logo = new Image { Source = ImageSource.FromFile ("drawer.png"), Scale =1 };
				topView.Content = logo;
				menulayout.Children.Add (topView);
			}

			ListView listView = new ListView();
			DataTemplate cellTemplate = null;

			// On Windows the FancyListCell template gets no Title binding, and the whole drawer
			// gets a lighter background.
			if (Device.OS == TargetPlatform.Windows) {
				cellTemplate = new DataTemplate (typeof(FancyListCell));
				BackgroundColor = Color.FromHex("f2f2f2");
			} else {
				cellTemplate = new DataTemplate (typeof(MasterMenuCell));
				cellTemplate.SetBinding (TextCell.TextProperty, "Title");
			}
			listView.ItemTemplate = cellTemplate;
			listView.SeparatorVisibility = SeparatorVisibility.Default;
			listView.SeparatorColor = Color.FromHex ("#ababab");
			listView.ItemsSource = viewModel.MenuItems;
			// This needs at least two menu items, because index 1 is highlighted as the initial
			// choice.
			listView.SelectedItem = viewModel.MenuItems [1];

			if (issues == null){
				issues = new IssuesPage ();
			}
			PageSelection = issues;

			listView.ItemSelected += (sender, args) => 
			{
				var item = listView.SelectedItem as MasterNavItem;
				menuType = item.MenuType;
				switch(item.MenuType)
				{
				case (MenuType.About):
					if (about == null){
						about = new AboutPage();
					}
					PageSelection = about;
					break;
				case (MenuType.ContactUs):
					if (contactus == null){
						contactus = new ContactUsPage();
					}
					PageSelection = contactus;
					break;
				case (MenuType.AdvancedRelease):
					if (advancedrelease == null){
						advancedrelease = new AdvancedReleasePage();
					}
					PageSelection = advancedrelease;
					break;
				case (MenuType.OnlineOnly):
					if (onlineonly == null){
						onlineonly = new OnlineOnlyPage();
					}
					PageSelection = onlineonly;
					break;
				case (MenuType.Issues):
					if (issues == null){
						issues = new IssuesPage();
					}
					PageSelection = issues;
					break;
				case (MenuType.Favorites):
					PageSelection = new FavoritesPage();
					break;
				case (MenuType.Search):
					PageSelection = new SearchPage();
					break;
				}
			};

			listView.SelectedItem = viewModel.MenuItems[1];

			menulayout.Children.Add (listView);

			this.Content = menulayout;
		}

		public Page PageSelection 
		{
			get { return pageSelection;}
			set 
			{ 
				this.pageSelection = value;

				if (PageSelectionChanged != null)
				{
					PageSelectionChanged(menuType);
				}
			}
		}
	}
}
