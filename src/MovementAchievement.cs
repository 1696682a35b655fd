/*
 * Distance achievement: while Active, it adds each movement event's distance to a running total
 * and completes once the total reaches the objective. As an InGame achievement its total is reset
 * at game start.
 */
using UnityEngine;

public class MovementAchievement : Achievement
{
    float distanceObjective;
    float distanceCount;
    int progression;

    public MovementAchievement(int _id, string _achievementName, int _distanceObjective, Achievement _previousAchievement = null) : base(_id, _achievementName, AchievementType.InGame, AchievementCategory.Gameplay, _previousAchievement)
    {
        this.distanceObjective = _distanceObjective;
        this.distanceCount = 0;

        EventManager.Instance.OnMovementEvent += UpdateDistanceObjective;
    }

    public override string GetAchievementObjective()
    {
        return string.Format("Run {0} meters in one game", this.distanceObjective);
    }

    protected override void InitAchievement()
    {
        this.distanceCount = 0;
    }


    private void UpdateDistanceObjective(float _distance)
    {
        if (this.state == AchievementState.Active)
        {
            // For example, with objective 500, steps of 200 and then 300 complete it on the second
            // step.
            this.distanceCount += _distance;
            AchievementProgression();
        }
    }

    protected override void UpdateProgression()
    {
        if (this.distanceCount >= this.distanceObjective)
            AchievementAchieved();
    }

    public override int GetProgression()
    {
        // For example, 250 of 500 gives 50.
        this.progression = CalculateProgression(this.distanceCount, this.distanceObjective);
        return this.progression;
    }
}
