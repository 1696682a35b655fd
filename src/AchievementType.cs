/// <summary>
/// Two achievement kinds, Global and InGame, numbered 0 and 1.
/// </summary>
public enum AchievementType
{
    Global,
    InGame
}
