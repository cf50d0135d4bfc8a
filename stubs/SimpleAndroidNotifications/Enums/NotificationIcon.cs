// Stand-in for the Simple Android Notifications plugin's Assets.SimpleAndroidNotifications.Enums.NotificationIcon (only the icon the game uses).
namespace Assets.SimpleAndroidNotifications.Enums
{
    public enum NotificationIcon
    {
        Bell,
    }
}
