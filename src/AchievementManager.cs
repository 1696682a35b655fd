/*
 * Singleton that builds the achievement list on game launch and keeps up to numberOfAchievements
 * (3) of them active at a time. Achievements are chained through their predecessor argument.
 * RefreshAchievements runs after the build and after each AchievementAchieved. While any active
 * achievement is unfinished it only asks the display to update. When all are Achieved, it waits
 * one second and refills the set with the first Inactive achievements in list order, activating
 * each one and raising the unlocked event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
    public static AchievementManager Instance;

    /// <summary>
    /// Allocated in Start with one slot per active achievement.
    /// </summary>
    public string[] StringsActiveObjectives;

    List<Achievement> allAchievements = new List<Achievement>();
    List<Achievement> activeAchievements = new List<Achievement>();

    private int numberOfAchievements = 3;

    public List<Achievement> ActiveAchievements
    { get { return this.activeAchievements; } }

    public int NumberOfAchievements
    { get { return this.numberOfAchievements; } }

    private void Awake()
    {
        // The first instance wins; a later one leaves Instance as it is.
        if (Instance == null)
            Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        this.StringsActiveObjectives = new string[numberOfAchievements];
        // Relies on EventManager's Awake having set its Instance before this Start runs.
        EventManager.Instance.OnGameLaunchEvent += InitAchievements;
    }

    private void InitAchievements()
    {
        // gameplay achievement
        // same in game
        allAchievements.Add(new WallHitExplosionAchievement(0, "Easy Explosion Hit", 2));
        // Each entry passes the one before it as its predecessor, so only ids 0, 3 and 6 start
        // Inactive, and id 9 unlocks after id 5.
        allAchievements.Add(new WallHitExplosionAchievement(1, "Medium Explosion Hit", 3, allAchievements[0]));
        allAchievements.Add(new WallHitExplosionAchievement(2, "Hard Explosion Hit", 4, allAchievements[1]));
        // movement achievement
        allAchievements.Add(new MovementAchievement(3, "Easy Movement", 500));
        allAchievements.Add(new MovementAchievement(4, "Medium Movement", 1000, allAchievements[3]));
        allAchievements.Add(new MovementAchievement(5, "Hard Movement", 1500, allAchievements[4]));

        // play like a pro achievement
        // same in game
        allAchievements.Add(new MovementNoExplosionAchievement(6, "Easy No Explosion", 1000));
        allAchievements.Add(new MovementNoExplosionAchievement(7, "Medium No Explosion", 2000, allAchievements[6]));
        allAchievements.Add(new MovementNoExplosionAchievement(8, "Hard No Explosion", 3000, allAchievements[7]));
        // movement achievement
        allAchievements.Add(new MovementAchievement(9, "Very Hard Movement", 10000, allAchievements[5]));

        RefreshAchievements();
    }

    public void RefreshAchievements()
    {
        // A single unfinished active achievement stops the rotation. On the first call the list is
        // empty, so the code falls through to the refill.
        for (int i = 0; i < activeAchievements.Count; i++)
        {
            if (activeAchievements[i].State != AchievementState.Achieved)
            {
                EventManager.Instance.CallOnUpdateAchievementDisplay();
                return;
            }
        }
        StartCoroutine(WaitToRefresh());
    }

    private IEnumerator WaitToRefresh()
    {
        yield return new WaitForSeconds(1f);

        activeAchievements.Clear();

        int j = 0;
        // Scans in list order until 3 slots are filled. At launch this picks 0, 3 and 6; once all
        // three are achieved, their successors 1, 4 and 7 are picked.
        while (j < allAchievements.Count && activeAchievements.Count < numberOfAchievements)
        {
            if (allAchievements[j].State == AchievementState.Inactive)
            {
                // The Inactive check above guarantees that ActiveAchievement takes effect.
                allAchievements[j].ActiveAchievement();
                activeAchievements.Add(allAchievements[j]);
                EventManager.Instance.CallOnNewAchievementUnlocked(allAchievements[j]);
            }
            j++;
        }

        EventManager.Instance.CallOnUpdateAchievementDisplay();

    }
    
}
