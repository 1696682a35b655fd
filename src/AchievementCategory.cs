/// <summary>
/// Achievement categories; Gameplay is the only one.
/// </summary>
public enum AchievementCategory
{
    Gameplay
}
