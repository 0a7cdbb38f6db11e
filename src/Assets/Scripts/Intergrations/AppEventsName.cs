/// <summary>
/// Names of the app events sent to Facebook.
/// </summary>
public static class AppEventsName
{
    public const string WinGame = "WinGame";
    public const string LoseGame = "LoseGame";
    public const string ReplayGame = "ReplayGame";
    public const string StoreClick = "StoreClick";
    public const string IAPShow = "IAPShow";
    public const string BackToHome = "BackToHome";
    public const string PlayGame = "PlayGame";
    public const string StoreBuy = "StoreBuy";
}
