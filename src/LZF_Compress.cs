using System;

public static class LZF_Compress
{
    private const int HLOG = 14;
    private const uint MAX_LIT = 1 << 5;
    private const int MAX_OFF = 1 << 13;
    private const int MAX_REF = (1 << 8) + (1 << 3);

    /// <summary>
    /// Writes the stream LZF_Decompress reads. The buffer is sized for the worst case, one control
    /// byte per 32 literals, so a single pass always fits; the result is trimmed to its length.
    /// </summary>
    public static byte[] Compress(byte[] inputBytes)
    {
        byte[] outputBytes = new byte[inputBytes.Length + inputBytes.Length / 32 + 2];
        int compressedLength = lzf_compress(inputBytes, ref outputBytes);

        byte[] cropped = new byte[compressedLength];
        Buffer.BlockCopy(outputBytes, 0, cropped, 0, compressedLength);
        return cropped;
    }

    /// <summary>
    /// Greedy matcher: each position looks up the last position with the same three bytes. A run
    /// of literals keeps a control byte in front of it, which is dropped again if the run stays
    /// empty.
    /// </summary>
    public static int lzf_compress(byte[] input, ref byte[] output)
    {
        int input_length = input.Length;
        int[] hashTable = new int[1 << HLOG];

        int ip = 0;
        int op = 1;
        int litStart = 0;
        uint lit = 0;
        while (ip < input_length)
        {
            int reference = -1;
            if (ip + 2 < input_length)
            {
                uint hash = ((uint)(input[ip] << 16 | input[ip + 1] << 8 | input[ip + 2]) * 2654435761u) >> (32 - HLOG);
                reference = hashTable[hash] - 1;
                hashTable[hash] = ip + 1;
            }

            // A back reference needs three matching bytes within MAX_OFF of the current position.
            int off = ip - reference - 1;
            if (reference >= 0 && off < MAX_OFF && input[reference] == input[ip]
                && input[reference + 1] == input[ip + 1] && input[reference + 2] == input[ip + 2])
            {
                int maxLen = Math.Min(MAX_REF, input_length - ip);
                int len = 3;
                while (len < maxLen && input[reference + len] == input[ip + len])
                    len++;

                // Close the literal run, or take back its unused control byte.
                if (lit > 0)
                    output[litStart] = (byte)(lit - 1);
                else
                    op--;

                // The top three bits hold the length minus 2, with 7 meaning an extra length byte.
                ip += len;
                len -= 2;
                if (len < 7)
                {
                    output[op++] = (byte)((off >> 8) + (len << 5));
                }
                else
                {
                    output[op++] = (byte)((off >> 8) + (7 << 5));
                    output[op++] = (byte)(len - 7);
                }
                output[op++] = (byte)off;

                lit = 0;
                litStart = op++;
            }
            else
            {
                output[op++] = input[ip++];
                if (++lit == MAX_LIT)
                {
                    output[litStart] = (byte)(MAX_LIT - 1);
                    lit = 0;
                    litStart = op++;
                }
            }
        }

        if (lit > 0)
            output[litStart] = (byte)(lit - 1);
        else
            op--;

        return op;
    }
}
