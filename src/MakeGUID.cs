/// <summary>
/// Each Make gives a new object holding a fresh random GUID string.
/// </summary>
public class MakeGUID
{
    public string guid = System.Guid.NewGuid().ToString();

    public static MakeGUID Make()
    {
        return new MakeGUID();
    }
}
