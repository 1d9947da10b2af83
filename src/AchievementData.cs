/// <summary>
/// Holds an achievement id and its float progress, both set by the constructor.
/// </summary>
public class AchievementData
{
    public string id;
    public float progress;

    public AchievementData(string id, float progress)
    {
        this.id = id;
        this.progress = progress;
    }
}
