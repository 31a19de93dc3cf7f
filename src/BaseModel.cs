/*
 * A plain model with a title, details text and integer Id.
 */
namespace JournalApp
{
	public class BaseModel
	{
        public BaseModel()
		{
		}

        public string Title { get; set; }
        public string Details { get; set; }
        public int Id { get; set; }

	}
}
