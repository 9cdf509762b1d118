/// <summary>
/// Wraps an int in a class so several holders share one mutable value.
/// </summary>
public class BoxedInt
{
    public int value;

    public BoxedInt(int value)
    {
        this.value = value;
    }
}
