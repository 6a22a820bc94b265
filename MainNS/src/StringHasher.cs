internal sealed class StringHasher
{
    /// <summary>
    /// Computes the 32-bit FNV-1a hash of a string.
    /// </summary>
    internal static uint ComputeStringHash(string s)
    {
        uint hash = 0;

        // A null string hashes to 0.
        if (s != null)
        {
            hash = 2166136261;

            for (int i = 0; i < s.Length; i++)
            {
                // Relies on unchecked wrap-around modulo 2^32; checked arithmetic would throw
                // OverflowException.
                hash = (s[i] ^ hash) * 16777619;
            }
        }

        return hash;
    }
}
