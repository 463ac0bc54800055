/*
 * Computes the 32-bit FNV-1a hash of a string, one UTF-16 char at a time, returning 0 for null.
 */
namespace Hashing
{
    internal sealed class FnvHasher
    {
        internal static uint Fnv1aHash(string value)
        {
            uint hashedValue = 0u;
            
            if (value != null)
            {
                // FNV offset basis, which an empty string returns unchanged.
                hashedValue = 2166136261u;
                for (int index = 0; index < value.Length; index++)
                {
                    // XOR first, then multiply: the "1a" order; the product wraps modulo 2^32 when
                    // unchecked.
                    hashedValue = ((uint)value[index] ^ hashedValue) * 16777619u;
                }
            }
            return hashedValue;
        }
    }
}
