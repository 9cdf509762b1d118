namespace Zensano
{
    // Repart: a looping AutoRunning jumps back to its start position after the last waypoint.
    public enum LoopMode
    {
        Repart
    }
}
