/*
 * Encrypts strings with XXTEA under a fixed key. Text becomes UTF-8, is packed into little-endian
 * 32-bit words with its byte count appended, enciphered in place and returned as Base64. Decrypt
 * undoes each step and uses the appended count to drop the padding bytes, returning null when that
 * count can't fit.
 */
using System;
using System.Text;

/// <summary>
/// XXTEA block cipher with a built-in key; strings are encrypted to Base64 and back.
/// </summary>
public static class XXTea
{
    /// <summary>
    /// _Mx indexes key words 0 to 3, so the key must give at least 16 bytes.
    /// </summary>
    static readonly byte[] Key = Encoding.UTF8.GetBytes("car-battle-key16");
    const uint Delta = 0x9E3779B9;

    public static string Encrypt(string plain)
    {
        if (string.IsNullOrEmpty(plain))
        {
            return plain;
        }
        byte[] data = Encoding.UTF8.GetBytes(plain);
        // A 5-byte text gives 2 data words plus the length word, 3 in all; the length word keeps
        // every array at two words or more.
        uint[] v = _ToUInts(data, true);
        _Encrypt(v, _ToUInts(Key, false));
        return Convert.ToBase64String(_ToBytes(v, false));
    }

    /// <summary>
    /// Null when the text is not something Encrypt produced with this key.
    /// </summary>
    public static string Decrypt(string cipher)
    {
        if (string.IsNullOrEmpty(cipher))
        {
            return cipher;
        }
        byte[] data = Convert.FromBase64String(cipher);
        // Under 8 bytes is less than two words, and a length not divisible by 4 can't be whole
        // words.
        if (data.Length % 4 != 0 || data.Length < 8)
        {
            return null;
        }
        uint[] v = _ToUInts(data, false);
        _Decrypt(v, _ToUInts(Key, false));
        byte[] plain = _ToBytes(v, true);
        return plain == null ? null : Encoding.UTF8.GetString(plain);
    }

    static void _Encrypt(uint[] v, uint[] k)
    {
        int n = v.Length - 1;
        uint z = v[n], y, sum = 0, e;
        // Rounds are 6 + 52 / word count; 3 words give 6 + 17 = 23 rounds.
        int p, q = 6 + 52 / (n + 1);
        while (q-- > 0)
        {
            sum += Delta;
            e = sum >> 2 & 3;
            for (p = 0; p < n; p++)
            {
                y = v[p + 1];
                z = v[p] += _Mx(sum, y, z, p, e, k);
            }
            y = v[0];
            z = v[n] += _Mx(sum, y, z, p, e, k);
        }
    }

    static void _Decrypt(uint[] v, uint[] k)
    {
        int n = v.Length - 1;
        uint z, y = v[0], e;
        int p, q = 6 + 52 / (n + 1);
        // Starts from the sum encryption ended on, the long product q·Delta cut to 32 bits, and
        // subtracts Delta each round down to 0.
        uint sum = unchecked((uint)(q * Delta));
        while (sum != 0)
        {
            e = sum >> 2 & 3;
            for (p = n; p > 0; p--)
            {
                z = v[p - 1];
                y = v[p] -= _Mx(sum, y, z, p, e, k);
            }
            z = v[n];
            y = v[0] -= _Mx(sum, y, z, p, e, k);
            sum -= Delta;
        }
    }

    static uint _Mx(uint sum, uint y, uint z, int p, uint e, uint[] k)
    {
        return (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[(p & 3) ^ (int)e] ^ z);
    }

    /// <summary>
    /// Little-endian words; with includeLength the byte count is appended as a last word.
    /// </summary>
    static uint[] _ToUInts(byte[] data, bool includeLength)
    {
        int n = (data.Length + 3) / 4;
        uint[] result = new uint[includeLength ? n + 1 : n];
        for (int i = 0; i < data.Length; i++)
        {
            // Byte i goes into word i/4 at bit offset 8·(i mod 4), so byte 5 lands in bits 8 to 15
            // of word 1.
            result[i >> 2] |= (uint)data[i] << ((i & 3) << 3);
        }
        if (includeLength)
        {
            result[n] = (uint)data.Length;
        }
        return result;
    }

    static byte[] _ToBytes(uint[] data, bool includeLength)
    {
        int n = data.Length << 2;
        if (includeLength)
        {
            int m = (int)data[data.Length - 1];
            // The count must fit in the words before the length word: 3 words give n = 12, so m
            // may be 0 to 8; a count of 2^31 or more turns negative in the cast and fails too.
            if (m < 0 || m > n - 4)
            {
                return null;
            }
            n = m;
        }
        byte[] result = new byte[n];
        for (int i = 0; i < n; i++)
        {
            result[i] = (byte)(data[i >> 2] >> ((i & 3) << 3));
        }
        return result;
    }
}
