/*
 * Pins down Helper's name rules by example: the host is the text before the bracket, host
 * comparison ignores case, the comms name is the host plus ' (COMMS)', and only lower-case 'true'
 * parses as true.
 */
using Xunit;

namespace DradaVel.Tests
{
    public class HelperTests
    {
        [Fact]
        public void NameRulesForDiscoveryAndTiles()
        {
            Assert.Equal("HOST", Helper.trimNdiSourceName("HOST (Cam 1)"));
            // With nothing before the bracket the name comes back whole.
            Assert.Equal("(Cam)", Helper.trimNdiSourceName("(Cam)"));
            Assert.Equal("HOST", Helper.GetHostName("HOST (Cam 1)"));
            Assert.Equal("HOST (COMMS)", Helper.GetCommsSource("HOST (Cam1)"));
            Assert.True(Helper.IsMeldeFenComms("MeldeFen-1 (Comms)"));
            Assert.False(Helper.IsMeldeFenComms("MeldeFen-1 (HDMI)"));
            Assert.True(Helper.IsMeldeFen("STUDIO (SDI 1)"));
            Assert.False(Helper.IsMeldeFen("STUDIO (Program)"));
            Assert.True(Helper.IsSameHost("Host (A)", "HOST (B)"));
            Assert.False(Helper.IsSameHost("Host1 (A)", "Host2 (A)"));
            Assert.True(Helper.convertFromBooleanString("true"));
            Assert.False(Helper.convertFromBooleanString("True"));
        }
    }
}
