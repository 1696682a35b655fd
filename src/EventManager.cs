/*
 * Singleton hub of C# events for game flow, achievements and gameplay statistics. Publishers call
 * the matching CallOn method, which invokes the event only when it has subscribers. Achievements
 * subscribe in their constructors, so Instance must be set before any of them is built.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
    public static EventManager Instance;

    //GameScene events
    public delegate void GameEvents();

    public event GameEvents OnGameLaunchEvent;
    public event GameEvents OnGameStartEvent;
    public event GameEvents OnGameEndEvent;
    public event GameEvents OnGameQuitEvent;

    // Achievemnt System Events
    public delegate void AchievementState(Achievement _achievement);
    public event AchievementState OnNewAchievementUnlockedEvent;
    public event AchievementState OnAchievementAchievedEvent;

    public delegate void AchievementEvents();
    public event AchievementEvents OnUpdateAchievementDisplay;

    public event AchievementEvents OnRockHitExplosionEvent;

    public delegate void AchievementEventsFloat(float _f);
    public event AchievementEventsFloat OnMovementEvent;

    private void Awake()
    {
        // The first instance wins; later ones do not replace it.
        if (Instance == null)
            Instance = this;
    }

    // Game Scene Call

    public void CallOnGameLaunch()
    {
        // Invoking an event with no handlers would throw a NullReferenceException, hence the null
        // check in every CallOn method.
        if (OnGameLaunchEvent != null)
            OnGameLaunchEvent();
    }

    public void CallOnGameStart()
    {
        if (OnGameStartEvent != null)
            OnGameStartEvent();
    }

    public void CallOnGameEnd()
    {
        if (OnGameEndEvent != null)
            OnGameEndEvent();
    }

    public void CallOnGameQuitEvent()
    {
        if (OnGameQuitEvent != null)
            OnGameQuitEvent();
    }

    // Achievement Calls

    public void CallOnNewAchievementUnlocked(Achievement _achievement)
    {
        if (OnNewAchievementUnlockedEvent != null)
            OnNewAchievementUnlockedEvent(_achievement);
    }

    public void CallOnAchievementAchieved(Achievement _achievement)
    {
        // Handlers run synchronously, so successors unlock before the caller continues.
        if (OnAchievementAchievedEvent != null)
            OnAchievementAchievedEvent(_achievement);
    }

    public void CallOnUpdateAchievementDisplay()
    {
        if (OnUpdateAchievementDisplay != null)
            OnUpdateAchievementDisplay();
    }

    // GamePlay Statistics Calls

    public void CallOnRockHitExplosion()
    {
        if (OnRockHitExplosionEvent != null)
            OnRockHitExplosionEvent();
    }

    public void CallOnMovement(float _distance)
    {
        // Movement achievements add _distance to their totals as-is, so each call should carry the
        // step moved since the last call.
        if (OnMovementEvent != null)
            OnMovementEvent(_distance);
    }
}
