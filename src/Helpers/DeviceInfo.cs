/*
 * Keeps the latest screen width and height in one static instance, so any code can ask whether the
 * layout is portrait.
 */
using Xamarin.Forms;

namespace JournalApp.Helpers
{
	public class DeviceInfo
    {
        protected static DeviceInfo _instance;

        private double width;
        private double height;

        static DeviceInfo()
        {
            _instance = new DeviceInfo();
        }

        protected DeviceInfo() { }


        public static bool IsOrientationPortrait()
        {
            // A square screen counts as not portrait. So does the state before SetSize is first
            // called, when both values are zero.
            return _instance.height  > _instance.width;
        }

        public static void SetSize(double width, double height)
        {
            _instance.width = width;
            _instance.height  = height;
        }

    }
}
