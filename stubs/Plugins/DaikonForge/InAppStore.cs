// Stand-in for the DaikonForge in-app billing plug-in's namespace: the scripts import it and call nothing of it.
namespace DaikonForge.InApp
{
    public static class InAppStore
    {
    }
}
