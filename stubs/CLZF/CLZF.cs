// Stand-in for the CLZF class (LZF compression, static CLZF): a compressor and decompressor of the LZF format
// written here. Stream format: a control byte c < 32 is followed by c+1 literal bytes; otherwise the top 3 bits of c
// are the match length - 2 (7 = an extra length byte follows and is added) and the low 5 bits with the next byte
// are the distance back - 1 (up to 8192) from which length bytes are copied.
using System;
using System.Text;

public static class CLZF
{
    private const int HashBits = 14;
    private const int MaxLiteral = 32;
    private const int MaxOffset = 1 << 13;
    private const int MaxMatch = (1 << 8) + (1 << 3);   // 264

    public static byte[] CompressStringToBytes(string text)
    {
        return Compress(Encoding.UTF8.GetBytes(text));
    }

    public static string DecompressBytesToString(byte[] compressed)
    {
        return Encoding.UTF8.GetString(Decompress(compressed));
    }

    public static byte[] Compress(byte[] input)
    {
        int length = input.Length;
        var output = new byte[length + length / 16 + 16];
        var table = new int[1 << HashBits];
        for (int i = 0; i < table.Length; i++) table[i] = -1;

        int ip = 0, op = 0;
        int literalStart = 0;   // first byte of the pending literal run

        while (ip + 2 < length)
        {
            uint triple = (uint)(input[ip] << 16 | input[ip + 1] << 8 | input[ip + 2]);
            int hash = (int)((triple * 2654435761u) >> (32 - HashBits));
            int reference = table[hash];
            table[hash] = ip;

            int distance = ip - reference - 1;
            if (reference >= 0 && distance < MaxOffset
                && input[reference] == input[ip] && input[reference + 1] == input[ip + 1] && input[reference + 2] == input[ip + 2])
            {
                int max = Math.Min(MaxMatch, length - ip);
                int len = 3;
                while (len < max && input[reference + len] == input[ip + len]) len++;

                op = FlushLiterals(input, literalStart, ip, output, op);

                int code = len - 2;
                if (code < 7)
                {
                    output[op++] = (byte)((code << 5) | (distance >> 8));
                }
                else
                {
                    output[op++] = (byte)((7 << 5) | (distance >> 8));
                    output[op++] = (byte)(code - 7);
                }
                output[op++] = (byte)distance;

                ip += len;
                literalStart = ip;
            }
            else
            {
                ip++;
            }
        }
        op = FlushLiterals(input, literalStart, length, output, op);

        var result = new byte[op];
        Buffer.BlockCopy(output, 0, result, 0, op);
        return result;
    }

    /// <summary>Writes input[from..to) as literal runs of at most 32 bytes; returns the new output position.</summary>
    private static int FlushLiterals(byte[] input, int from, int to, byte[] output, int op)
    {
        while (from < to)
        {
            int run = Math.Min(MaxLiteral, to - from);
            output[op++] = (byte)(run - 1);
            Buffer.BlockCopy(input, from, output, op, run);
            op += run;
            from += run;
        }
        return op;
    }

    public static byte[] Decompress(byte[] input)
    {
        var output = new byte[Math.Max(64, input.Length * 4)];
        int ip = 0, op = 0;
        while (ip < input.Length)
        {
            int control = input[ip++];
            if (control < MaxLiteral)
            {
                int run = control + 1;
                if (ip + run > input.Length) throw new FormatException("CLZF: literal run past the end of the data");
                output = Room(output, op + run);
                Buffer.BlockCopy(input, ip, output, op, run);
                ip += run;
                op += run;
            }
            else
            {
                int len = control >> 5;
                if (len == 7)
                {
                    if (ip >= input.Length) throw new FormatException("CLZF: truncated match length");
                    len += input[ip++];
                }
                len += 2;
                if (ip >= input.Length) throw new FormatException("CLZF: truncated match distance");
                int reference = op - (((control & 0x1f) << 8) | input[ip++]) - 1;
                if (reference < 0) throw new FormatException("CLZF: match reaches before the start");
                output = Room(output, op + len);
                for (int i = 0; i < len; i++) output[op++] = output[reference++];   // byte by byte: copies may overlap
            }
        }
        var result = new byte[op];
        Buffer.BlockCopy(output, 0, result, 0, op);
        return result;
    }

    private static byte[] Room(byte[] buffer, int needed)
    {
        if (needed <= buffer.Length) return buffer;
        var bigger = new byte[Math.Max(needed, buffer.Length * 2)];
        Buffer.BlockCopy(buffer, 0, bigger, 0, buffer.Length);
        return bigger;
    }
}
