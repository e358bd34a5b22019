/*
 * Expands LZF-compressed bytes into an array of exactly the decompressed length. Decompress starts
 * with an output buffer twice the input size and calls lzf_decompress. That call returns 0 when
 * the buffer is too small, and the buffer is then doubled and decoding restarts.
 */
using System;
using UnityEngine;

public static class LZF_Decompress
{
    public static byte[] Decompress(byte[] inputBytes)
    {
        // create output buffer
        int outputBufferSize = inputBytes.Length * 2;
        byte[] outputBytes = new byte[outputBufferSize];
        int decompressedLength = lzf_decompress(inputBytes, ref outputBytes);
        // Each retry decodes the whole input again into a fresh, doubled buffer, and nothing from
        // the failed attempt is kept.
        while (decompressedLength == 0)
        {
            outputBufferSize *= 2;
            outputBytes = new byte[outputBufferSize];
            decompressedLength = lzf_decompress(inputBytes, ref outputBytes);
        }

        // The working buffer is usually larger than the data, so only the first decompressedLength
        // bytes are copied out.
        byte[] cropped = new byte[decompressedLength];
        Buffer.BlockCopy(outputBytes, 0, cropped, 0, decompressedLength);
        return cropped;
    }

		public static int lzf_decompress(byte[] input, ref byte[] output)
    {
        int input_length = input.Length;
        int output_length = output.Length;

        uint ip = 0;
        uint op = 0;
        do
        {
            uint ctrl = input[ip++];
            
            // A control byte below 32 starts a literal run of ctrl+1 bytes taken straight from the
            // input: 0 copies one byte and 31 copies 32.
            if (ctrl < (1 << 5))
            {
                ctrl++;
                if (op + ctrl > output_length)
                    return 0;

                do
                {
                    output[op++] = input[ip++];
                } while (--ctrl != 0);
            }
            else
            {
                // The top three bits give the length and the low five bits the high part of the
                // back distance. A length of 7 reads an extra length byte, and the next byte is
                // the distance's low part. For ctrl 0x45 and next byte 3, len is 2, reference is
                // op - 1280 - 1 - 3, and 4 bytes are copied.
                uint len = ctrl >> 5;
                int reference = (int)(op - ((ctrl & 0x1f) << 8) - 1);
                if (len == 7)
                    len += input[ip++];
                reference -= input[ip++];
                
                if (op + len + 2 > output_length)
                    return 0;
                
                // A reference before the output start is corrupt data; no larger buffer mends it.
                if (reference < 0)
                    throw new FormatException("LZF data refers before the start of the output");
                
                output[op++] = output[reference++];
                output[op++] = output[reference++];
                // Copying one byte at a time lets a match overlap the bytes it is producing, so a
                // short pattern repeats.
                do
                {
                    output[op++] = output[reference++];
                } while (--len != 0);
            }
        } while (ip < input_length);
        
        return (int)op;
    }
}
