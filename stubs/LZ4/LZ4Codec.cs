// Stand-in for the LZ4 codec library's LZ4Codec (namespace LZ4): WrapHC / Unwrap hand on to K4os.Compression.LZ4's
// pickler (high-compression level on wrap), so wrapped bytes carry their own length and unwrap to the original.
using K4os.Compression.LZ4;

namespace LZ4
{
    public static class LZ4Codec
    {
        /// <summary>Compresses inputLength bytes from inputOffset at a high-compression level, with a size header.</summary>
        public static byte[] WrapHC(byte[] inputBuffer, int inputOffset, int inputLength)
        {
            return LZ4Pickler.Pickle(inputBuffer, inputOffset, inputLength, LZ4Level.L09_HC);
        }

        /// <summary>Restores the bytes given to WrapHC.</summary>
        public static byte[] Unwrap(byte[] inputBuffer, int inputOffset = 0)
        {
            return LZ4Pickler.Unpickle(inputBuffer, inputOffset, inputBuffer.Length - inputOffset);
        }
    }
}
