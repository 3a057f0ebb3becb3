/*
 * Tests, sets and clears enum flag bits in a register value held as a decimal string in
 * CXMLData.value, parsing it to int and writing the new value back as decimal text.
 */
using System;

namespace VALSAVIK.CFiles
{
    public static class CBits
    {
        public static bool IsSet<T>(CXMLData data, T flag) where T : struct
        {
            if (!typeof(T).IsEnum) throw new ArgumentException("T must be an enumerated type");

            if (data == null) throw new ArgumentException("CXMLData data must be non zero.");

            int value = int.Parse(data.value);
            // Unboxing to int works only for enums whose underlying type is int, and other enums
            // throw InvalidCastException. A non-numeric value makes int.Parse throw
            // FormatException.
            int bits = (int)(object)flag;
            return (value & bits) != 0;
        }

        public static void Set<T>(ref CXMLData data, T flag) where T : struct
        {
            if (!typeof(T).IsEnum) throw new ArgumentException("T must be an enumerated type");

            if (data == null) throw new ArgumentException("CXMLData data must be non zero.");

            int value = int.Parse(data.value);
            int bits = (int)(object)flag;
            // For example, value "4" with flag 1 becomes "5", and Unset of flag 4 on "5" leaves
            // "1".
            data.value = (value | bits).ToString();
        }

        public static void Unset<T>(ref CXMLData data, T flag) where T : struct
        {
            if (!typeof(T).IsEnum) throw new ArgumentException("T must be an enumerated type");

            if (data == null) throw new ArgumentException("CXMLData data must be non zero.");

            int value = int.Parse(data.value);
            int bits = (int)(object)flag;
            data.value = (value & ~bits).ToString();
        }
    }
}
