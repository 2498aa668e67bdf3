// Stand-in for Lofelt Nice Vibrations (Lofelt.NiceVibrations): the game only imports the namespace; no haptics here.
namespace Lofelt.NiceVibrations
{
    internal static class NiceVibrationsNamespace { }
}
