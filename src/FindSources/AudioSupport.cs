/*
 * Converts, mixes and dumps audio samples. Packed little-endian 24-bit PCM becomes scaled floats
 * grouped by channel. Float buffers are added into mix buffers, and groups of four bytes are
 * reinterpreted as 32-bit floats. The 24-bit decoders sign-extend bit 23 before dividing by 2^23,
 * so full scale lands near ±1 before gain is applied. The sum helpers add into the caller's
 * destination array rather than returning a new one. The write helpers append text or raw binary
 * to fixed files in the working directory.
 */
using System;
using System.IO;
using System.Text;

namespace FindSources
{
    public static class AudioSupport
    {
	    /// <summary>
	    /// Equals 2^23. −8388608 maps to −1.0 and 8388607 to just under 1.0.
	    /// </summary>
	    public static float divisor = 8388608.0F;
	    public static int val = 0;
	    /// <summary>
	    /// Assembles three bytes with byte 0 as the least significant. For example, bytes 01 00 80
	    /// give 0x800001; bit 23 is set, so the result is 0x000001 − 0x800000 = −8388607.
	    /// </summary>
	    unsafe private static int getLeS24(byte* ptrByte) 
	    {
            byte[] nByte = new byte[3];
            for (int i = 0; i < 3; i++)
            {
                nByte[i] = ptrByte[i];
            }
            //Have to cast to an int since bitshifting a single byte auto casts the result to an int
            int valueFromByte = nByte[2];
            valueFromByte = valueFromByte << 8;
            valueFromByte = valueFromByte | nByte[1];
            valueFromByte = valueFromByte << 8;
            valueFromByte = valueFromByte | nByte[0];

            //Native is in 2's compliment for 32 bits
            //Need to convert to data keeping the native 2's compliment for 24 bits
            int signBit = 1;            
            ulong valueFromByteU = (ulong)valueFromByte;
            int BitVal = (valueFromByte & (signBit << 23));
            int valueToSubU = 0x800000;
            // Bit 23 is the 24-bit sign bit. Clearing it and subtracting 2^23 gives the same value
            // a sign extension to 32 bits would.
            if (BitVal != 0)
            {
                valueFromByteU = valueFromByteU & (0x7fffff);
                valueFromByte = (int)valueFromByteU - valueToSubU;
            }
   
            return valueFromByte;
        }

        /// <summary>
        /// Gives the same result as getLeS24, but builds the unsigned value with Math.Pow
        /// arithmetic. For example, FF FF FF gives 16777215, which becomes 0x7FFFFF − 0x800000 =
        /// −1.
        /// </summary>
        unsafe private static int art24(byte* ptrByte)
        {
            byte[] nByte1 = new byte[3];
            for (int i = 0; i < 3; i++)
            {
                nByte1[i] = ptrByte[i];
            }

            int valueFromByte = Convert.ToInt32(nByte1[0] + nByte1[1] * Math.Pow(2, 8) + nByte1[2] * Math.Pow(2, 16));


            int signBit = 1;
            ulong valueFromByteU = (ulong)valueFromByte;
            int BitVal = (valueFromByte & (signBit << 23));
            int valueToSubU = 0x800000;

            if (BitVal != 0)
            {
                valueFromByteU = valueFromByteU & (0x7fffff);
                valueFromByte = (int)valueFromByteU - valueToSubU;
            }

            return valueFromByte;
        }

        //Function converts RAW audio data to uninterlevaed OR interlevaed float data (it is general)
        unsafe public static float[] convertAudioToInterleavedFloatData(int numAudioFrames, int m_numBytesPerAudioFrame, byte[] data,int NumChannels, float m_volume) 
        {
            // Sized at one float per 3-byte sample; 24 bytes give 8 floats.
            float[] m_audioDataInterleavedFromNDI = new float[data.Length/3];
	        try 
            {
		        // now we have to convert data from our interleaved 24-bit PCM byte data into float for sending out to speakers
		        byte[] m_audioDataInterleaved = data;
                unsafe
                {
                    int valueOut;
                    int m_audioDataInterleaved_Valid_counter = 0;

                    // Has no increment of its own; the inner loop advances i by one sample per
                    // channel.
                    for (int i = 0; i < numAudioFrames * m_numBytesPerAudioFrame;) //For interlevaed
                    {
                        // Channel c of this frame goes to c * numAudioFrames + frame.
                        for (int c = 0; c < NumChannels; c++)
                        {
                            fixed (Byte* b = &m_audioDataInterleaved[i])
                            {
                                valueOut = getLeS24(b);
                            }

                            // For 2 channels and 4 frames, frame 1 of channel 1 lands at index 1 +
                            // 1 × 4 = 5. Each sample is scaled by 1.4125 × m_volume after
                            // normalising.
                            m_audioDataInterleavedFromNDI[m_audioDataInterleaved_Valid_counter + c * numAudioFrames] = (valueOut / divisor) * (1.4125f * m_volume);

                            // The stride is one sample. For example, a 6-byte frame over 2
                            // channels steps by 3 bytes.
                            i += m_numBytesPerAudioFrame / NumChannels;
                        }
                        // Counts completed frames, which is the sample's position inside each
                        // channel block.
                        m_audioDataInterleaved_Valid_counter++;
                    }
                }
                return m_audioDataInterleavedFromNDI;
            }


	        catch(Exception)
            {
            }
            // Any exception, such as an index past the end of shorter data, yields null, so
            // callers must check for it.
            return null;
        }

        public static void sumViewsMixer(float[] destBuffer, int destSize, float[] sourceBuffer, int sourceSize)
        {
            // Adds only the shorter length. A 480-sample source into a 256-sample destination adds
            // 256 samples, and the rest of the source is ignored.
            int count = (sourceSize <= destSize) ? sourceSize : destSize;
            for (int i = 0; i < count; i++)
            {
                destBuffer[i] += sourceBuffer[i];

            }
        }
        
        /// <summary>
        /// Does no clamping. The caller must keep fdPos + count and fsPos + count within their
        /// arrays.
        /// </summary>
        public static void sumViewToMic(float[] destBuffer, int fdPos, float[] sourceBuffer, int fsPos, int count)
        {
            for (int i = 0; i < count; i++)
            {
                destBuffer[i+fdPos] += sourceBuffer[i+ fsPos];
            }
        }

        /// <summary>
        /// Same offset-based accumulate as sumViewToMic, with the same bounds rule for the caller.
        /// </summary>
        public static void sumForMixer(float[] destBuffer, int fdPos, float[] sourceBuffer, int fsPos, int count)
        {
            for (int i = 0; i < count; i++)
            {
                destBuffer[i + fdPos] += sourceBuffer[i + fsPos];
            }
        }
        
        public static float[] ByteToFloat(byte[] bBuff, int bBuffSize) 
        {
		    // Bytes beyond the last full group of four are ignored; 10 bytes give 2 floats.
		    float[] fBuff = new float[bBuffSize/4];
            int j = 0;
            for(int i=0; i < bBuffSize/4; i++)
            {
            	j = i*4;
			    fBuff[i] = bytesToFloat(bBuff[j ],bBuff[j+1],bBuff[j+2],bBuff[j+3]);
		    }
	        return fBuff;
	    }
	
	    /// <summary>
	    /// Stores the bytes in memory order with b1 at the lowest address. On a little-endian
	    /// machine this makes b1 the least significant byte of the float.
	    /// </summary>
	    unsafe public static float bytesToFloat(byte b1, byte b2, byte b3, byte b4)
	    {
            float bytesToFloatResult;
            ((byte*)&bytesToFloatResult)[3] = b4;
            ((byte*)&bytesToFloatResult)[2] = b3;
            ((byte*)&bytesToFloatResult)[1] = b2;
            ((byte*)&bytesToFloatResult)[0] = b1;
            return bytesToFloatResult;
	    }
	
        /// <summary>
        /// Writes each byte as decimal text followed by a tab, then one newline. The passed stream
        /// is disposed at the end, so the caller cannot reuse it.
        /// </summary>
        public static void WriteToFile(byte[] data, string fileName, FileStream fs)
        {
            using (fs)
            {

                for (int k = 0; k < data.Length; k++)
                {
                    // GetBytes never emits a byte-order mark; the true flag affects only
                    // GetPreamble.
                    byte[] title = new UTF8Encoding(true).GetBytes(data[k].ToString() + "\t");
                    fs.Write(title, 0, title.Length);
                }

                byte[] line = new UTF8Encoding(true).GetBytes("\n");
                fs.Write(line, 0, line.Length);

            }
        }

        /// <summary>
        /// Appends one line per call: the three source bytes, the decoded integer, then the float,
        /// each separated by a tab.
        /// </summary>
        unsafe public static void WriteToFile(byte* ptrByte, int artOutput, float value)
        {
            using (FileStream fs = new FileStream("BothDataAndFloat.txt", FileMode.Append))
            {
                if (fs.CanWrite)
                {

                    byte[] line = new UTF8Encoding(true).GetBytes("\n");
                    fs.Write(line, 0, line.Length);

                    byte[] nByte1 = new byte[3];
                    for (int i = 0; i < 3; i++)
                    {
                        nByte1[i] = ptrByte[i];
                        line = new UTF8Encoding(true).GetBytes(nByte1[i].ToString() + "\t");
                        fs.Write(line, 0, line.Length);

                    }
                    line = new UTF8Encoding(true).GetBytes(artOutput.ToString() + "\t");
                    fs.Write(line, 0, line.Length);
                    line = new UTF8Encoding(true).GetBytes(value.ToString());
                    fs.Write(line, 0, line.Length);
                }
            }
        }
        
        /// <summary>
        /// Appends the float's bit pattern as text, one value per line, despite the .bin name.
        /// </summary>
        public static void WriteFloatAsBinary(float value) 
        {
            using (FileStream fs = new FileStream("Float.bin", FileMode.Append))
            {
                if (fs.CanWrite)
                {
                    byte[] title = new UTF8Encoding(true).GetBytes(FloatToBinary(value) + "\n");
                    fs.Write(title, 0, title.Length);
                }
            }
        }
        
        /// <summary>
        /// Appends the raw 4-byte value, which BinaryWriter writes in little-endian order.
        /// </summary>
        public static void WriteFloat(float value)
        {
            using (var fs = new FileStream("FloatData.bin", FileMode.Append))
            using (var bw = new BinaryWriter(fs))
            {
                if (bw.BaseStream.CanWrite)
                {
                    bw.Write(value);
                }
            }
        }

        /// <summary>
        /// Inserting each bit at the front reverses the whole sequence, so little-endian bytes from
        /// GetBytes come out most significant bit first. For example, 1.0f becomes "0 01111111
        /// 00000000000000000000000".
        /// </summary>
        public static string FloatToBinary(float value) 
        {
            var sb = new StringBuilder();
            var bytes = BitConverter.GetBytes(value);
            foreach (var b in bytes)
            {
                for (var i = 0; i < 8; i++)
                {
                    sb.Insert(0, ((b >> i) & 1) == 1 ? "1" : "0");
                }
            }
            var str = sb.ToString();
            // Splits the 32 bits into the IEEE 754 sign (1), exponent (8) and mantissa (23)
            // fields.
            return str.Substring(0, 1) + " " + str.Substring(1, 8) + " " + str.Substring(9);
        }
    }
}
