using UnityEngine;

public static class ArrayExtensions
{
    public static void Shuffle<T>(T[] items) where T : class
    {
        int count = items.Length;
        
        // Fisher-Yates: each place in turn takes an item picked from those not yet placed, which
        // may be the one already there.
        for (int i = 0; i < count; i++)
        {
            int x = i;
            int y = i + NMRandom.Int(count - i);
            
            T temp = items[x];
            items[x] = items[y];
            items[y] = temp;
        }
    }
}
