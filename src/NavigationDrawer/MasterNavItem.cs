/*
 * Menu entry model with an icon name, defaulting to the Issues menu type.
 */
using Newtonsoft.Json;

namespace JournalApp.NavigationDrawer
{
	public class MasterNavItem : BaseModel
	{
		public MasterNavItem ()
		{
			MenuType = MenuType.Issues;
		}

		public string Icon {
			get;
			set;
		}

		public MenuType MenuType { get; set;}
	}
}
