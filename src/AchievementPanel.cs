using Sydelio.Common;

/// <summary>
/// The achievement screen opened from the menu.
/// </summary>
public class AchievementPanel : MonoFrame
{
}
