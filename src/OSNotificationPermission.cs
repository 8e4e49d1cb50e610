/// <summary>
/// Notification permission states; 0, the default value, is NotDetermined.
/// </summary>
public enum OSNotificationPermission
{
    NotDetermined = 0,
    Denied = 1,
    Authorized = 2
}
