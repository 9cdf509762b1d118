/// <summary>
/// Wraps a float in a class so several holders share one mutable value.
/// </summary>
public class BoxedFloat
{
    public float value;

    public BoxedFloat(float value)
    {
        this.value = value;
    }
}
