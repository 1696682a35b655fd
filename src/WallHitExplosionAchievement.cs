/*
 * Counts rock-hit explosions and completes when the count reaches explosionObjective. The
 * explosion event routes through AchievementProgression, so hits are counted only while the
 * achievement is Active. As an InGame achievement its count is reset at game start.
 */
using System;
using UnityEngine;

[Serializable]
public class WallHitExplosionAchievement : Achievement
{
    int explosionObjective;
    int explosionCount;
    int progression;

    public WallHitExplosionAchievement(int _id, string _achievementName, int _numberOfExplosion,Achievement _previousAchievement = null) :  base(_id, _achievementName, AchievementType.InGame, AchievementCategory.Gameplay, _previousAchievement)
    {
        this.explosionObjective = _numberOfExplosion;
        this.explosionCount = 0;

        EventManager.Instance.OnRockHitExplosionEvent += AchievementProgression;
    }

    public override string GetAchievementObjective()
    {
       return string.Format("Explode {0} times in one game", this.explosionObjective);
    }

    protected override void InitAchievement()
    {
        this.explosionCount = 0;
    }

    protected override void UpdateProgression()
    {
        // The count is incremented before the comparison, so an objective of 2 completes on the
        // second explosion.
        this.explosionCount++;

        if (this.explosionCount >= this.explosionObjective)
            AchievementAchieved();
    }

    public override int GetProgression()
    {
        this.progression = CalculateProgression(this.explosionCount, this.explosionObjective);
        return this.progression;
    }
}
