/// <summary>
/// An empty serializable class with no members.
/// </summary>
[System.Serializable]
public class AxisInfo
{
}
