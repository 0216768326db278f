// Stand-in for the Unity Ads service: no ad is fetched or played; it says what the game asked of it.
namespace UnityEngine.Advertisements;

public static class Advertisement
{
    static string gameId;

    public static void Initialize(string gameId)
    {
        Advertisement.gameId = gameId;
        System.Console.WriteLine("[ads] initialised for game " + gameId);
    }

    public static void Show() => System.Console.WriteLine("[ads] an ad for game " + gameId + " would show now");
}
