/*
 * Base class for achievements that step through the states Disable, Inactive, Active and Achieved,
 * driven by EventManager events. The constructor subscribes the subclass's InitAchievement to game
 * launch (Global) or game start (InGame) to reset progress. It also listens for achieved events,
 * so finishing its predecessor unlocks it. Subclasses feed progress through
 * AchievementProgression, which only acts while Active, and call AchievementAchieved when their
 * goal is met. EventManager.Instance must already be set when any achievement is constructed.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class Achievement
{
    protected int id;
    protected string name;
    protected AchievementState state;
    protected AchievementType type;
    protected AchievementCategory category;
    protected Achievement previousAchievement;
    
    public Achievement(int _id, string _name, AchievementType _achievementType, AchievementCategory _achievementCategory, Achievement _previousAchievement = null)
    {
        this.id = _id;
        this.name = _name;
        this.state = AchievementState.Disable;
        this.type = _achievementType;
        this.category = _achievementCategory;
        this.previousAchievement = _previousAchievement;

        // With no predecessor the achievement starts Inactive and can be picked at once; chained
        // ones stay Disable until their predecessor is achieved.
        if (this.previousAchievement == null)
            this.state = AchievementState.Inactive;

        if (this.type == AchievementType.Global)
            EventManager.Instance.OnGameLaunchEvent += InitAchievement;

        if (this.type == AchievementType.InGame)    
            EventManager.Instance.OnGameStartEvent += InitAchievement;

        EventManager.Instance.OnAchievementAchievedEvent += InactiveAchievement;
    }

    public int ID
    { get { return this.id; } }

    public string Name
    { get { return this.name; } }

    public AchievementState State
    { get { return this.state; } }

    public AchievementType Type
    { get { return this.type; } }

    public AchievementCategory Category
    { get { return this.category; } }

    private void InactiveAchievement(Achievement _previousAchievement)
    {
        // Compares references, so only the direct successor unlocks, and only from Disable, so
        // Active or Achieved states are never undone.
        if (_previousAchievement == this.previousAchievement && this.state == AchievementState.Disable)
            this.state = AchievementState.Inactive;
    }

    public void ActiveAchievement ()
    {
        if (this.state == AchievementState.Inactive)
            this.state = AchievementState.Active;
    }

    public abstract string GetAchievementObjective();

    protected virtual void AchievementProgression()
    {
        if (this.state == AchievementState.Active)
        {
            UpdateProgression();
            EventManager.Instance.CallOnUpdateAchievementDisplay();
        }
    }

    protected abstract void InitAchievement();
    protected abstract void UpdateProgression();

    public abstract int GetProgression();

    protected virtual void AchievementAchieved()
    {
        // The state is set and the achieved event broadcast before the refresh, so the successor
        // is already Inactive and RefreshAchievements sees this one as Achieved when it decides
        // whether to rotate the set.
        this.state = AchievementState.Achieved;
        EventManager.Instance.CallOnAchievementAchieved(this);

        AchievementManager.Instance.RefreshAchievements();
        Debug.Log(this.name + " done !");
    }

    protected int CalculateProgression(float _a, float _b)
    {
        // Truncates to a whole percent, e.g. 1 of 3 gives 33.33 and then 33; counts past the
        // objective give more than 100.
        return (int) ((_a / _b) * 100);
    }
}
