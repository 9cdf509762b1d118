namespace Zensano
{
    // What a coin shows besides its Futile sprite: nothing, a 2D UI object or a 3D model.
    public enum CoinObjectType
    {
        None,
        Sprite,
        Model
    }
}
