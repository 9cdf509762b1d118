/// <summary>
/// Wraps a double in a class so several holders share one mutable value.
/// </summary>
public class BoxedDouble
{
    public double value;

    public BoxedDouble(double value)
    {
        this.value = value;
    }
}
