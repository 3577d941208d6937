// Stand-in for the Tapstream attribution SDK: it reports to no one.
public static class Tapstream
{
    public class Config
    {
    }

    public static void Create(string accountName, string developerSecret, Config config) { }
}
