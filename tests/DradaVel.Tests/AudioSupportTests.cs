using FindSources;
using Xunit;

namespace DradaVel.Tests
{
    public class AudioSupportTests
    {
        [Fact]
        public void Converts24BitStereoToPlanarFloats()
        {
            // Two frames of left/right 24-bit little-endian samples: 0x400000, -1, 0, 0x7FFFFF.
            byte[] data = { 0x00, 0x00, 0x40, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0xFF, 0xFF, 0x7F };

            float[] planar = AudioSupport.convertAudioToInterleavedFloatData(2, 6, data, 2, 1.0f);

            float gain = 1.4125f;
            Assert.Equal(new[] { 0.5f * gain, 0f, -gain / 8388608f, 8388607f / 8388608f * gain }, planar);

            // One channel: the same bytes are four frames of a mono feed.
            Assert.Equal(new[] { 0.5f * gain, -gain / 8388608f, 0f, 8388607f / 8388608f * gain }, AudioSupport.convertAudioToInterleavedFloatData(4, 3, data, 1, 1.0f));
        }
    }
}
