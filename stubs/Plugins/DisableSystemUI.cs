// Stand-in for the DisableSystemUI Android plugin (hides the navigation bar): this device has none, so it does nothing.
public static class DisableSystemUI
{
    public static void DisableNavUI()
    {
    }
}
