/// <summary>
/// Counts elapsed time and tells each time another interval has passed.
/// </summary>
public class IntervalSystem
{
    private float elapsed;
    private float interval;

    public IntervalSystem(float elapsed, float interval)
    {
        this.elapsed = elapsed;
        this.interval = interval;
    }

    public bool Increment(float deltaTime)
    {
        elapsed += deltaTime;
        if (elapsed < interval)
        {
            return false;
        }
        elapsed -= interval;
        return true;
    }
}
