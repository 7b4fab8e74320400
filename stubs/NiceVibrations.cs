// Stand-in for MoreMountains NiceVibrations: the haptic types the game names.
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Failure, LightImpact, MediumImpact }
}
