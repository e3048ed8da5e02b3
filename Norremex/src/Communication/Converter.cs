using System;

namespace Norremex.Communication
{
    /// <summary>
    /// Converts payload values to and from bytes in machine byte order, which is little-endian on
    /// every machine the app runs on: two bytes a short, four a float.
    /// </summary>
    internal static class Converter
    {
        public static byte[] ShortArrayToByteArray(short[] values)
        {
            byte[] bytes = new byte[values.Length * 2];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// A trailing odd byte is dropped.
        /// </summary>
        public static short[] ByteArrayToShortArray(byte[] bytes)
        {
            short[] values = new short[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, values, 0, values.Length * 2);
            return values;
        }

        public static byte[] FloatArrayToByteArray(float[] values)
        {
            byte[] bytes = new byte[values.Length * 4];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            return bytes;
        }
    }
}
