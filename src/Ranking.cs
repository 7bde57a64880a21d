/// <summary>
/// One ranking row, as ConnectManager2 parses it: score and name.
/// </summary>
public class Ranking
{
    public float Score;
    public string Name;
}
