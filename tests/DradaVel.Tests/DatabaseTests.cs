/*
 * Exercises DbCreator on a fresh SQLite file: rows go in as raw INSERT text built on the
 * PublicSources column list, and the reads check stored text flags, group lookups, the video
 * lookup and that unique keys reject a repeated comms source or host with an SQLiteException.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace DradaVel.Tests
{
    public class DatabaseTests
    {
        const string Columns = "INSERT into PublicSources(CommsSN,CommsIP,CommsEN,VideoSN,VideoIP,VideoEN,GrpID_0,GrpID_1,GrpID_2,GrpID_3,GrpID_4,GrpID_5,CommsRN,CommsRS,MixMinus) values";

        /// <summary>
        /// Shared with DiscoveryTests; the fresh directory comes first because the file is expected
        /// at DB\BDCommsPro.db under the current directory, so each test starts empty.
        /// </summary>
        internal static DbCreator OpenFresh()
        {
            Bus.FreshDirectory();
            return Open();
        }

        /// <summary>
        /// Reopens the database already in the current directory, so DiscoveryTests can read rows
        /// the finder code wrote there.
        /// </summary>
        internal static DbCreator Open()
        {
            var db = new DbCreator();
            db.createDbFile();
            db.createDbConnection();
            db.createTables();
            return db;
        }

        [Fact]
        public void SavesSourcesAndGroupMembership()
        {
            var db = OpenFresh();
            Assert.True(File.Exists(Environment.CurrentDirectory + "\\DB\\BDCommsPro.db"));

            db.fillPublic(Columns + "('A (COMMS)','10.0.0.1','True','A (Cam)','10.0.0.2','True','False','False','True','False','False','False','A (COMMS)_return','True','True')");
            // A comms row with no video stores the text 'null', which Video_Src hands back as is;
            // a comms name with no row gives C# null instead.
            db.fillPublic(Columns + "('B (COMMS)','10.0.0.3','True','null','null','False','True','False','False','False','False','False','B (COMMS)_return','True','False')");

            var a = db.checkIfSourceTableContainsData("PublicSources").Single(r => r.CommsSN == "A (COMMS)");
            Assert.Equal(new[] { "10.0.0.1", "True", "A (Cam)", "10.0.0.2", "True", "True", "True" }, new[] { a.CommsIP, a.CommsEN, a.VideoSN, a.VideoIP, a.VideoEN, a.GrpID_2, a.MixMinus });
            // Only rows whose named column holds 'True' are expected: A for GrpID_2, B for
            // GrpID_0.
            Assert.Equal(new[] { "A (COMMS)" }, db.checkIfReceiveGroup("GrpID_2").Select(r => r.CommsSN));
            Assert.Equal(new[] { "B (COMMS)" }, db.checkIfReceiveGroup("GrpID_0").Select(r => r.CommsSN));
            Assert.Equal("A (Cam)", db.Video_Src("A (COMMS)"));
            Assert.Equal("null", db.Video_Src("B (COMMS)"));
            Assert.Null(db.Video_Src("C (COMMS)"));
        }

        [Fact]
        public void UniqueKeysKeepOneRowPerSourceAndHostAndTheClashIsThrown()
        {
            var db = OpenFresh();
            string row = Columns + "('A (COMMS)','1','True','null','null','False','False','False','False','False','False','False','r','True','False')";
            db.fillPublic(row);
            // The same comms source inserted again, here through fillTable, must raise the SQLite
            // error rather than add a row.
            Assert.Throws<System.Data.SQLite.SQLiteException>(() => db.fillTable(row));
            db.fillTableSources("INSERT into Sources(Host_name,ip_address) values('A (Cam)','1')");
            Assert.Throws<System.Data.SQLite.SQLiteException>(() => db.fillTableSources("INSERT into Sources(Host_name,ip_address) values('A (Cam)','2')"));

            // After both clashes the first rows stand: one PublicSources row, and the host keeps
            // ip_address '1'.
            Assert.Single(db.checkIfSourceTableContainsData("PublicSources"));
            Assert.Equal("1", db.checkIfTableContainsData("Sources").Single().IpAddress);
        }
    }
}
