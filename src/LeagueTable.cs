/// <summary>
/// League table parsed from JSON by Json_Test; no member of it is read yet.
/// </summary>
[System.Serializable]
public class LeagueTable
{
}
