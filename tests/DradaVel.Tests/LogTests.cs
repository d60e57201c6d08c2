/*
 * Checks, in a fresh working directory, that the Dante log holds only its latest message and is
 * kept apart from the general log.
 */
using IxreTix;
using Xunit;

namespace DradaVel.Tests
{
    public class LogTests
    {
        [Fact]
        public void KeepsOnlyTheLatestMessageOfEachCategory()
        {
            Bus.FreshDirectory();
            MeldeFenLog.DanteLog("Desk A");
            MeldeFenLog.DanteLog("Desk B");
            MeldeFenLog.Log("started");

            Assert.Equal("Desk B", MeldeFenLog.Read_Dante().Trim());
            Assert.Equal("started", MeldeFenLog.Read().Trim());
        }
    }
}
