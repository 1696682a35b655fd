/*
 * Like the distance achievement, but any rock-hit explosion resets the total to zero, so the
 * objective must be covered in one hit-free stretch. The total is also reset at game start.
 */
using UnityEngine;

public class MovementNoExplosionAchievement : Achievement
{
    float distanceObjective;
    float distanceCount;
    int progression;

    public MovementNoExplosionAchievement(int _id, string _achievementName, int _distanceObjective, Achievement _previousAchievement = null) : base(_id, _achievementName, AchievementType.InGame, AchievementCategory.Gameplay, _previousAchievement)
    {
        this.distanceObjective = _distanceObjective;
        this.distanceCount = 0;

        EventManager.Instance.OnMovementEvent += UpdateDistanceObjective;
        // The reset runs on every explosion, whatever the state.
        EventManager.Instance.OnRockHitExplosionEvent += InitAchievement;
    }

    public override string GetAchievementObjective()
    {
        return string.Format("Run {0} meters in one game without hitting a block", this.distanceObjective);
    }

    protected override void InitAchievement()
    {
        this.distanceCount = 0;
    }


    private void UpdateDistanceObjective(float _distance)
    {
        if (this.state == AchievementState.Active)
        {
            this.distanceCount += _distance;
            AchievementProgression();
        }
    }

    protected override void UpdateProgression()
    {
        // With objective 1000, running 600, then an explosion, then 500 leaves 500 and the
        // achievement does not complete.
        if (this.distanceCount >= this.distanceObjective)
            AchievementAchieved();
    }

    public override int GetProgression()
    {
        this.progression = CalculateProgression(this.distanceCount, this.distanceObjective);
        return this.progression;
    }
}
