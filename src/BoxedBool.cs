/// <summary>
/// Wraps a bool in a class so several holders share one mutable value.
/// </summary>
public class BoxedBool
{
    public bool value;

    public BoxedBool(bool value)
    {
        this.value = value;
    }
}
