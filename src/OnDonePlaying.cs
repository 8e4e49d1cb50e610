/// <summary>
/// Parameterless void delegate signature for a done-playing notification.
/// </summary>
public delegate void OnDonePlaying();
