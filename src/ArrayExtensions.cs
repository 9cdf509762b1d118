using UnityEngine;

public static class ArrayExtensions
{
    public static void Shuffle<T>(T[] items) where T : class
    {
        int count = items.Length;
        
        // Swaps count random pairs; x may equal y, leaving that step without effect.
        for (int i = 0; i < count; i++)
        {
            int x = NMRandom.Int(count);
            int y = NMRandom.Int(count);
            
            T temp = items[x];
            items[x] = items[y];
            items[y] = temp;
        }
    }
}
