/// <summary>
/// Achievement states Disable, Inactive, Active and Achieved, numbered 0 to 3.
/// </summary>
public enum AchievementState
{
    Disable,
    Inactive,
    Active,
    Achieved
}
