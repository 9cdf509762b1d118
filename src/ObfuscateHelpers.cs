/*
 * Small string helpers: CreateCheck turns text into a 64-character hex string from a reordered
 * SHA-256 hash, and Encode and Decode convert between ASCII text and Base64.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public static class ObfuscateHelpers
{
    /// <summary>
    /// Mixes the integer's bits; the masked 31-bit value divided by 2^30 lies in [0, 2), so the
    /// result is in [0, 1].
    /// </summary>
    private static float random(int x)
    {
        x = (x << 13) ^ x;
        return Mathf.Abs(1.0f - (float)((x * (x * x * 15731 + 789221) + 1376312589) & 0x7fffffff) / (float)1073741824);
    }

    public static string CreateCheck(string text)
    {
        SHA256 encoder = new SHA256Managed();

        string result = string.Empty;

        //Compute Hash
        byte[] data = encoder.ComputeHash(Encoding.UTF8.GetBytes(text), 0, Encoding.UTF8.GetByteCount(text));

        // Swaps each pair of bytes when the mix of their current values is below 0.5; it depends
        // only on the hash, so equal text always gives the same string, holding the 32 hash bytes
        // in a new order.
        for (int i = 0; i < data.Length; i++)
        {
            for (int j = 0; j < data.Length; j++)
            {
                if (random(data[i] + data[j]) < 0.5f)
                {
                    byte temp = data[i];
                    data[i] = data[j];
                    data[j] = temp;
                }
            }
        }

        foreach (byte b in data)
        {
            result += b.ToString("x2");
        }

        return result;
    }

    /// <summary>
    /// Characters outside ASCII become '?', so Decode returns the original only for ASCII text.
    /// </summary>
    public static string Encode(string toEncode)
    {
        byte[] toEncodeAsBytes
          = System.Text.ASCIIEncoding.ASCII.GetBytes(toEncode);
        string returnValue
          = System.Convert.ToBase64String(toEncodeAsBytes);
        return returnValue;
    }

    public static string Decode(string encodedData)
    {
        byte[] encodedDataAsBytes
            = System.Convert.FromBase64String(encodedData);

        string returnValue =
           System.Text.ASCIIEncoding.ASCII.GetString(encodedDataAsBytes);
        return returnValue;
    }
}
