/*
 * Drives the discovery classes against the in-process NDI bus: each test saves any rows it needs,
 * starts a finder, then creates senders and reads the database straight away. The reads need no
 * wait because the stub's send_create raises SendersChanged on the calling thread, so the finder's
 * list changes before Bus.Sender returns. Each finally destroys the senders and the finder, as the
 * bus outlives the test.
 */
using System.Linq;
using NewTek;
using Xunit;

namespace DradaVel.Tests
{
    public class DiscoveryTests
    {
        [Fact]
        public void CommsSourceGetsOneRowWithNoVideo()
        {
            Bus.FreshDirectory();
            var find = new Find_Sources();
            find.GetSourceList();
            var comms = Bus.Sender("talk", "MeldeFen-Comms");
            // The 'Public' sender must add no row, since Single expects exactly one.
            var other = Bus.Sender("cam", "Public");
            try
            {
                var row = DatabaseTests.Open().checkIfSourceTableContainsData("PublicSources").Single();
                string name = Bus.Host + " (talk)";
                // A new comms row starts enabled, without video, with mix-minus off and in no
                // group.
                Assert.Equal(new[] { name, "True", "null", "False", "False" }, new[] { row.CommsSN, row.CommsEN, row.VideoSN, row.VideoEN, row.MixMinus });
                Assert.All(new[] { row.GrpID_0, row.GrpID_1, row.GrpID_2, row.GrpID_3, row.GrpID_4, row.GrpID_5 }, flag => Assert.Equal("False", flag));
            }
            finally
            {
                NDIlib.send_destroy(comms);
                NDIlib.send_destroy(other);
                find.DisposeFinder();
            }
        }

        [Fact]
        public void CommsSourceOfTheOnlySavedHostCarriesItsVideo()
        {
            var db = DatabaseTests.OpenFresh();
            string video = Bus.Host + " (cam)";
            // The only saved video host is the same machine as the comms sender, so the new comms
            // row is expected to take this video and its address.
            db.fillTableSources("INSERT into Sources(Host_name,ip_address) values('" + video + "','localhost')");
            var find = new Find_Sources();
            find.GetSourceList();
            var comms = Bus.Sender("talk", "MeldeFen-Comms");
            try
            {
                var row = db.checkIfSourceTableContainsData("PublicSources").Single();
                Assert.Equal(new[] { Bus.Host + " (talk)", video, "localhost", "True" }, new[] { row.CommsSN, row.VideoSN, row.VideoIP, row.VideoEN });
            }
            finally
            {
                NDIlib.send_destroy(comms);
                find.DisposeFinder();
            }
        }

        [Fact]
        public void VideoSourceIsSavedOnceAndLinkedToItsCommsRow()
        {
            var db = DatabaseTests.OpenFresh();
            string comms = Bus.Host + " (talk)";
            db.fillPublic("INSERT into PublicSources(CommsSN,CommsIP,CommsEN,VideoSN,VideoIP,VideoEN,GrpID_0,GrpID_1,GrpID_2,GrpID_3,GrpID_4,GrpID_5,CommsRN,CommsRS,MixMinus) values('"
                + comms + "','localhost','True','null','null','False','False','False','False','False','False','False','r','True','False')");
            var find = new Find_Public_Sources();
            find.GetPublicSourceList();
            // No groups means the stub puts this sender in 'public'; 'cam 2' joins the same group
            // in lower case, which Finder matches ignoring case.
            var cam = Bus.Sender("cam", null);
            var talkOnly = Bus.Sender("talk", "MeldeFen-Comms");
            var again = Bus.Sender("cam 2", "public");
            try
            {
                string video = Bus.Host + " (cam)";
                Assert.Single(db.checkIfTableContainsData("Sources").Where(s => s.Name == video));
                Assert.DoesNotContain(db.checkIfTableContainsData("Sources"), s => s.Name == comms);
                var row = db.checkIfSourceTableContainsData("PublicSources").Single();
                // Both cams are on the same host, so either may become the video; only the prefix
                // is fixed.
                Assert.StartsWith(Bus.Host + " (cam", row.VideoSN);
                Assert.Equal(new[] { "localhost", "True" }, new[] { row.VideoIP, row.VideoEN });
            }
            finally
            {
                NDIlib.send_destroy(cam);
                NDIlib.send_destroy(talkOnly);
                NDIlib.send_destroy(again);
                find.DisposeFinder();
            }
        }
    }
}
