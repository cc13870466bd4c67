namespace SolveTro.Utility
{
    /// <summary>
    /// Keys of the application resources, named as in BasicDevicesStyle.xaml.
    /// </summary>
    public enum ResourceKeyName
    {
        FontSmall,
        FontMedium
    }
}
