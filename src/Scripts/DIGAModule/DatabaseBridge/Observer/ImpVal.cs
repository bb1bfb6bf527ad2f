/// <summary>
/// Carries one impression notification: the object's name, its exposure seconds and its impression
/// count.
/// </summary>
[System.Serializable]
public class ImpVal 
{
    private string name;
    public int impressions;
    public float secondsofexposure;
    public void SetName(string value)
    {
        name = value;
    }
    public string GetName()
    {
        return name;
    }
}
public enum NotificationType
{
    IMPRESSIONS
}
