/*
 * Holds a notification's integer Id and string Data payload as public fields.
 */
namespace Assets.SimpleAndroidNotifications.Data
{
    public class NotificationCallback
    {
        public int Id;

        public string Data;
    }
}
