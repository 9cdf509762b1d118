/// <summary>
/// Wraps a long in a class so several holders share one mutable value.
/// </summary>
public class BoxedLong
{
    public long value;

    public BoxedLong(long value)
    {
        this.value = value;
    }
}
