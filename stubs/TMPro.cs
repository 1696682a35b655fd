// Stand-in for TextMeshPro's namespace (not the package): AchievementWindow imports it and calls nothing of it.
namespace TMPro { }
