// Stands in for Telerik UI for WPF's AnimationManager (not served on NuGet), kept in Telerik.Windows.Controls.Animation,
// the namespace the project's reports view imports for it: holds the speed ratio the code sets. The stand-in
// controls play no animations of their own, so nothing reads it.
namespace Telerik.Windows.Controls.Animation
{
    public static class AnimationManager
    {
        public static double AnimationSpeedRatio { get; set; } = 1.0;
    }
}
