/*
 * Keeps an SQLite database of NDI hosts, comms/video pairings and comms group names in a DB folder
 * under the current directory. Callers must run createDbFile, then createDbConnection, then
 * createTables. The first sets the file path that the connection string uses. The second opens the
 * connection and the shared command that every reader method reuses. The third creates the tables
 * through executeQuery. Writes run one statement per transaction. Reads fill list fields and
 * return those same lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using static DradaVel.Helper;
namespace DradaVel {
	internal class DbCreator 
	{



        /// <summary>
        /// Built from the process's current directory, so starting the app from another folder
        /// gives it a different database.
        /// </summary>
        string dbPath = Environment.CurrentDirectory + "\\DB";

        SQLiteConnection dbConnection;
        SQLiteCommand command;
        string sqlCommandSource, sqlCommandPublicSource, sqlCommandGroup;

        string dbFilePath;

        /// <summary>
        /// The reader methods return these fields themselves, not copies, so a list kept from an
        /// earlier call is cleared and refilled by the next call to the same method.
        /// </summary>
        List<Sources> sources = new List<Sources>();
        ObservableCollection<Grp_Src> Grp_sources = new ObservableCollection<Grp_Src>();
        List<Comms_Grp> Grp_Names = new List<Comms_Grp>();
        List<Rec_Grp> Rec_Names = new List<Rec_Grp>();

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; for example,
        /// it's becomes it''s. A null value stays null.
        /// </summary>
        internal static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        public void createDbFile()
        {
            // The folder and file are created only when missing, so calling this again keeps
            // existing data.
            if (!String.IsNullOrEmpty(dbPath))
               if (! Directory.Exists(dbPath))
                {
                    Directory.CreateDirectory(dbPath);
                }

            dbFilePath = dbPath + "\\BDCommsPro.db";
            if (!File.Exists(dbFilePath))
            {
                SQLiteConnection.CreateFile(dbFilePath);

            }
        }

        public ObservableCollection<Grp_Src> GrpSources => Grp_sources;
        public string createDbConnection()
        {
            var connectionString = String.Format("Data Source={0};", dbFilePath);

            // dbFilePath is set only by createDbFile; if that has not run, the string becomes
            // "Data Source=;".
            dbConnection = new SQLiteConnection(connectionString);


            dbConnection.Open();
            // This one command serves every reader method. Each reader closes its data reader
            // before returning, so the command can run again.
            command = dbConnection.CreateCommand();
            return connectionString;
        }

        public void createTables()
        {
            // The unique keys are Sources.Host_name, PublicSources.CommsSN, and the full set of
            // six names in Comms_Group. An insert that repeats one of them throws, and the finder
            // classes catch that to mean the row already exists.
            sqlCommandSource = "CREATE TABLE IF NOT EXISTS Sources ( " +
                "ID INTEGER PRIMARY KEY AUTOINCREMENT, " +
                "Host_name TEXT NOT NULL, " +
                "ip_address TEXT NOT NULL, " +
                " unique (Host_name)); ";
            // Column indexes: 0 ID, 1 CommsSN, 2 CommsIP, 3 CommsEN, 4 VideoSN, 5 VideoIP, 6
            // VideoEN, 7 to 12 GrpID_0 to GrpID_5, 13 CommsRN, 14 CommsRS, 15 MixMinus. The
            // readers below pick columns by these numbers, and the inserts store the flags as the
            // text True or False.
            sqlCommandPublicSource =
                 "CREATE TABLE IF NOT EXISTS PublicSources ( " +
                "ID INTEGER PRIMARY KEY AUTOINCREMENT, " +
                "CommsSN TEXT NOT NULL, " +
                "CommsIP TEXT NOT NULL, " +
                "CommsEN BOOLEAN  NOT NULL, " +
                "VideoSN TEXT NOT NULL, " +
                "VideoIP TEXT NOT NULL, " +
                "VideoEN BOOLEAN  NOT NULL, " +
                "GrpID_0 BOOLEAN  NOT NULL, " +
                "GrpID_1 BOOLEAN  NOT NULL, " +
                "GrpID_2 BOOLEAN  NOT NULL, " +
                "GrpID_3 BOOLEAN  NOT NULL, " +
                "GrpID_4 BOOLEAN  NOT NULL, " +
                    "GrpID_5 BOOLEAN  NOT NULL, " +
                    "CommsRN TEXT NOT NULL, " +
                    "CommsRS TEXT NOT NULL, " +
                    "MixMinus BOOLEAN  NOT NULL, " +
                "unique (CommsSN)); ";

            sqlCommandGroup =
                "CREATE TABLE IF NOT EXISTS Comms_Group ( " +
                "ID INTEGER PRIMARY KEY AUTOINCREMENT, " +
                "GrpID_0 TEXT  NOT NULL, " +
                "GrpID_1 TEXT  NOT NULL, " +
                "GrpID_2 TEXT  NOT NULL, " +
                "GrpID_3 TEXT  NOT NULL, " +
                "GrpID_4 TEXT  NOT NULL, " +
                "GrpID_5 TEXT  NOT NULL, " +
                "unique (GrpID_0, GrpID_1, GrpID_2, GrpID_3, GrpID_4, GrpID_5)); ";

            executeQuery(sqlCommandSource);

            executeQuery(sqlCommandPublicSource);

            executeQuery(sqlCommandGroup);
        }

        /// <summary>
        /// Runs one statement in its own transaction, with its values as parameters. An error is
        /// thrown to the caller, and the transaction is then rolled back.
        /// </summary>
        public void executeQuery(string sqlCommand, params SQLiteParameter[] values)
        {
            using (var cmd = new SQLiteCommand(dbConnection))
            {
                using (var trans = dbConnection.BeginTransaction())
                {

                    cmd.CommandText = sqlCommand;
                    cmd.Parameters.AddRange(values);
                    cmd.ExecuteNonQuery();
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Assumes the PublicSources layout. It reads columns 1 to 12 and 15, skipping ID, CommsRN
        /// and CommsRS, so a Grp_Src carries no return name or return state.
        /// </summary>
        public ObservableCollection<Grp_Src> checkIfSourceTableContainsData(string tableName)
        {
            Grp_sources.Clear();
            command.CommandText = "SELECT * FROM " + tableName;
            SQLiteDataReader result = command.ExecuteReader();
            if (result.HasRows)
            {
                while (result.Read())
                {
                    Grp_Src s = new Grp_Src(result.GetString(1),
                        result.GetString(2),
                        result.GetString(3),
                        result.GetString(4),
                        result.GetString(5),
                        result.GetString(6),
                        result.GetString(7),
                        result.GetString(8),
                        result.GetString(9),
                        result.GetString(10), 
                        result.GetString(11), 
                        result.GetString(12),
                        result.GetString(15));
                    Grp_sources.Add(s);
                }

            }
            result.Close();
            result.Dispose();

            return Grp_sources;
        }

        /// <summary>
        /// GrpID is a column name placed straight into the SQL. A row matches when that column
        /// holds the text True, the form that bool.ToString gives and the inserts store. For
        /// example, GrpID_2 yields the CommsSN of every row whose GrpID_2 is True.
        /// </summary>
        public List<Rec_Grp> checkIfReceiveGroup(string GrpID)
        {
            Rec_Names.Clear();
            command.CommandText = "Select CommsSN from PublicSources where " + GrpID + " = '" + true.ToString() + "'";
            SQLiteDataReader result = command.ExecuteReader();
            if (result.HasRows)
            {
                while (result.Read())
                {
                    Rec_Grp r = new Rec_Grp(result.GetString(0));
                    Rec_Names.Add(r);
                }

            }
            result.Close();
            result.Dispose();

            return Rec_Names;

        }

        
        


        /// <summary>
        /// Returns null when no row matches. If several rows were read, the last would win, but the
        /// unique CommsSN key allows at most one.
        /// </summary>
        public string Video_Src(string comms_src) {

            string Returnvideo_src = null;
            command.CommandText = "Select VideoSN from PublicSources where CommsSN  = '"+ SqlText(comms_src) +"'";
            SQLiteDataReader result = command.ExecuteReader();
            if (result.HasRows)
            {
                while (result.Read())
                {
                   Returnvideo_src = result.GetString(0);
                }

            }
            result.Close();
            result.Dispose();
            return Returnvideo_src;
        }



        /// <summary>
        /// Assumes the Sources layout: column 1 is Host_name and column 2 is ip_address.
        /// </summary>
        public List<Sources> checkIfTableContainsData(string tableName)
        {
            sources.Clear();
            command.CommandText = "SELECT * FROM " + tableName;
            SQLiteDataReader result = command.ExecuteReader();
            if (result.HasRows)
            {
                while (result.Read())
                {
                    Sources s = new Sources(result.GetString(1),
                        result.GetString(2));
                    sources.Add(s);
                }

            }
            result.Close();
            result.Dispose();
            
            return sources;
        }

        /// <summary>
        /// Assumes the Comms_Group layout, where columns 1 to 6 are the six group names.
        /// </summary>
        public List<Comms_Grp> checkIfTableContainsName(string tableName)
        {
            Grp_Names.Clear();
            command.CommandText = "SELECT * FROM " + tableName;
           
            SQLiteDataReader result = command.ExecuteReader();
            if (result.HasRows)
            {
                while (result.Read())
                {
                    Comms_Grp s = new Comms_Grp(result.GetString(1),
                        result.GetString(2),
                        result.GetString(3),
                        result.GetString(4),
                        result.GetString(5),
                        result.GetString(6));
                    Grp_Names.Add(s);
                }

            }
            result.Close();
            result.Dispose();
           
            return Grp_Names;
        }

        /// <summary>
        /// Runs the same statement three times through executeQuery, each run in its own
        /// transaction; the three field names do not change what runs. An INSERT into a table with
        /// a unique key commits on the first run and throws on the second, so the caller gets an
        /// exception after the row is stored. An UPDATE simply repeats.
        /// </summary>
        public void fillTable(string query)
        {
          

            sqlCommandGroup = query;
            executeQuery(sqlCommandGroup);

            sqlCommandSource = query;
            executeQuery(sqlCommandSource);

            sqlCommandPublicSource = query;
            executeQuery(sqlCommandPublicSource);
        }

        /// <summary>
        /// Runs the statement once through executeQuery.
        /// </summary>
        public void fillTableSources(string query)
        {
            sqlCommandSource = query;
            executeQuery(sqlCommandSource);

        }

        public void fillPublic(string query)
        {
            sqlCommandPublicSource = query;
            executeQuery(sqlCommandPublicSource);

        }

       
    } 



}
