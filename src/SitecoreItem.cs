/*
 * Base for stored items. ItemId is the SQLite primary key and Name is a plain text field.
 */
using SQLite;


namespace JournalApp
{
    [Table("item")]		
	public class SitecoreItem 
    {
        public SitecoreItem()
		{
		}

        [PrimaryKey, Unique]
        public string ItemId
        { get; set; }

        public string Name
        { get; set; }
    }
}
