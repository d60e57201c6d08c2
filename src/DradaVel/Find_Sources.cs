/*
 * Keeps PublicSources in step with the MeldeFen-Comms NDI group and offers direct inserts and
 * renames on that table. GetSourceList opens the database and starts the finder. Each change to
 * the finder's sources runs SourceChange, which writes rows from the live source list and the
 * hosts stored in Sources. srcInsert and Update write outside that event. IsNewSource and
 * HandleListAddition work only on in-memory pair and video lists, which GetSourceList creates, so
 * they depend on it having run.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using NewTek.NDI;
using static DradaVel.Helper;

namespace DradaVel
{
    /// <summary>
    /// Watches the MeldeFen-Comms NDI group and makes a PublicSources row for each comms source,
    /// linking the video source from Sources when names match.
    /// </summary>
    internal class Find_Sources
    {
        public class NDISource
        {
            public string itemText { get; set; }
            public string value { get; set; }
        }

        /// <summary>
        /// Only sources announced in this NDI group reach the finder.
        /// </summary>
        static string[] ndiGroups = new string[1] { "MeldeFen-Comms" };
        DbCreator db = new DbCreator();

        /// <summary>
        /// Replaced on each SourceChange by db's shared Sources list.
        /// </summary>
        List<Sources> Pubsources = new List<Sources>();

        public List<NDISource> myItemList { get; set; }

        private Finder _findInstance;
        private List<MeldeFenCommPair> _meldeFenCommPairs;
        private List<NdiVideoSource> mainView_ndiVideoSources;

        public Finder FindInstance => _findInstance;

        /// <summary>
        /// The database file, connection and tables must exist before the finder is subscribed,
        /// because SourceChange queries the database as soon as sources change.
        /// </summary>
        public Finder GetSourceList()
        {

           

            db.createDbFile();

              db.createDbConnection();
              db.createTables();

            _meldeFenCommPairs = new List<MeldeFenCommPair>();
            mainView_ndiVideoSources = new List<NdiVideoSource>();

            _findInstance = new Finder(true, ndiGroups);
            _findInstance.Sources.CollectionChanged += SourceChange;

            return _findInstance;


        }

        
        public bool IsAlive()
        {
            return _findInstance != null;
        }

        public void DisposeFinder()
        {
            // Throws a NullReferenceException if GetSourceList has not run, because the finder is
            // still null.
            _findInstance.Dispose();
        }

        
        void SourceChange(object sender, NotifyCollectionChangedEventArgs e)
        {

            // Video hosts found by the public finder. Each comms source first gets its row with no
            // video (the unique CommsSN key turns the insert away once the row exists); a matching
            // host then links its video.
            Pubsources = db.checkIfTableContainsData("Sources");

            for (int i = 0; i < _findInstance.Sources.Count; i++)
            {

                var ipAddress = _findInstance.Sources[i].IpAddress;
                var name = _findInstance.Sources[i].Name;


                try
                {
                    // New rows start as comms-only. VideoSN and VideoIP hold the text null,
                    // VideoEN and all six group flags are False, CommsRN is the name plus _return,
                    // CommsRS is True and MixMinus is False.
                    string query = "INSERT into PublicSources(CommsSN,CommsIP,CommsEN,VideoSN,VideoIP,VideoEN,GrpID_0,GrpID_1,GrpID_2,GrpID_3,GrpID_4,GrpID_5,CommsRN,CommsRS,MixMinus) values('" + DbCreator.SqlText(name) + "','" + DbCreator.SqlText(ipAddress) + "','" + true.ToString() + "','null','null','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + DbCreator.SqlText(name) + "_return','" + true.ToString() + "','" + false.ToString() + "')";

                    db.fillTable(query);
                }
                catch (Exception)
                {

                }

                // For each saved host, a matching name links the video; any other host tries the
                // insert again, which the unique CommsSN key rejects once the row exists.
                for (int j = 0; j < Pubsources.Count; j++)
                {

                    try
                    {



                        if (trimNdiSourceName(name).Contains(trimNdiSourceName(Pubsources[j].Name)))
                        {
                            // The update is keyed by the comms name, so a later matching host
                            // overwrites an earlier link; when two stored hosts both match, the
                            // one later in Sources wins.
                            string query = "Update PublicSources set VideoSN = '" + DbCreator.SqlText(Pubsources[j].Name) + "' , VideoIP = '" + DbCreator.SqlText(Pubsources[j].IpAddress) + "' , VideoEN = 'True' where CommsSN =   '" + DbCreator.SqlText(name) + "'";


                            db.fillTable(query);

                        }
                        else
                        {
                            string query = "INSERT into PublicSources(CommsSN,CommsIP,CommsEN,VideoSN,VideoIP,VideoEN,GrpID_0,GrpID_1,GrpID_2,GrpID_3,GrpID_4,GrpID_5,CommsRN,CommsRS,MixMinus) values('" + DbCreator.SqlText(name) + "','" + DbCreator.SqlText(ipAddress) + "','" + true.ToString() + "','null','null','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + DbCreator.SqlText(name) + "_return','" + true.ToString() + "','" + false.ToString() + "')";
                              db.fillTable(query);
                        }



                    }
                    catch (Exception)
                    {

                    }




                }



               
            }

        }

        /// <summary>
        /// Gives a comms name to the row whose CommsSN is the text null, the row srcInsert writes
        /// for a video-only source. CommsSN is unique, so there is at most one such row. Renaming
        /// it to a name that is already stored throws out of this method.
        /// </summary>
        public void Update(string meldeFenSource, string meldeFenCommsSource) {

            string query = "Update PublicSources set CommsSN = '" + DbCreator.SqlText(meldeFenCommsSource) + "' where CommsSN = ('null')";

            db.fillTable(query);
        }

        /// <summary>
        /// IsMeldeFenComms decides the row shape. A comms source fills the comms columns and leaves
        /// the video columns as the text null. Any other source fills the video columns and sets
        /// CommsSN to null. Only name and ipAddress reach the query. Since CommsSN is unique, a
        /// second video-only row, or a comms name already stored, is rejected and dropped by the
        /// empty catch.
        /// </summary>
        public void srcInsert(string srcName, string ipAddress, string name, string computerName)
        {

            
            try
            {
                if (IsMeldeFenComms(name))
                {
                    string query = "INSERT into PublicSources(CommsSN,CommsIP,CommsEN,VideoSN,VideoIP,VideoEN,GrpID_0,GrpID_1,GrpID_2,GrpID_3,GrpID_4,GrpID_5,CommsRN,CommsRS,MixMinus) values('" + DbCreator.SqlText(name) + "','" + DbCreator.SqlText(ipAddress) + "','" + true.ToString() + "','null','null','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + DbCreator.SqlText(name) + "_return','" + true.ToString() + "','" + false.ToString() + "')";
                    db.fillPublic(query);

                }
                else
                {

                    // CommsRN is still built from name, so a video-only row gets the video source
                    // name plus _return.
                    string query = "INSERT into PublicSources(CommsSN,CommsIP,CommsEN,VideoSN,VideoIP,VideoEN,GrpID_0,GrpID_1,GrpID_2,GrpID_3,GrpID_4,GrpID_5,CommsRN,CommsRS,MixMinus) values('null','null','" + false.ToString()+ "','" + DbCreator.SqlText(name) + "','" + DbCreator.SqlText(ipAddress) + "','" + true.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + false.ToString() + "','" + DbCreator.SqlText(name) + "_return','" + true.ToString() + "','" + false.ToString() + "')";
                    db.fillPublic(query);

                }

            }
            catch (Exception)
            {

            }


        }

        /// <summary>
        /// Returns false when the name exactly equals either side of any stored pair or any entry
        /// in mainView_ndiVideoSources. This comparison is case-sensitive, unlike the lookup in
        /// HandleListAddition.
        /// </summary>
        private bool IsNewSource(string sourceName)
        {
            List<MeldeFenCommPair> meldeFenCommSources = _meldeFenCommPairs.Cast<MeldeFenCommPair>()
                .Where(pair => (pair.meldeFenSource != null && pair.meldeFenSource.sourceName.Equals(sourceName)) || (pair.meldeFenCommsSource != null && pair.meldeFenCommsSource.sourceName.Equals(sourceName))).ToList();

            List<NdiVideoSource> ndi_videoSources = mainView_ndiVideoSources
                .Where(s => s.sourceName.Equals(sourceName)).ToList();

            if (meldeFenCommSources.Count != 0 || ndi_videoSources.Count != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lowercases the host part from Helper.GetHostName and looks for a pair with either side
        /// containing it, ignoring case. On a hit, it fills the first pair that lacks this source's
        /// side and shares its host. With no hit, it starts a new pair holding only this source.
        /// </summary>
        private MeldeFenCommPair HandleListAddition(string ndiSourceName)
        {
            var modNdiSourceName = Helper.GetHostName(ndiSourceName).ToLower();
            var source = new NdiVideoSource() { sourceName = ndiSourceName };


            // This lookup only picks the branch; the loop below searches every pair again from the
            // start.
            MeldeFenCommPair meldeFenCommsSrc = _meldeFenCommPairs.Cast<MeldeFenCommPair>()
                .Where(pair => (pair.meldeFenSource != null && pair.meldeFenSource.sourceName.ToLower().Contains(modNdiSourceName)) || (pair.meldeFenCommsSource != null && pair.meldeFenCommsSource.sourceName.ToLower().Contains(modNdiSourceName))).FirstOrDefault();

            if (meldeFenCommsSrc != null)
            {
                foreach (MeldeFenCommPair pair in _meldeFenCommPairs)
                {
                    if (pair.meldeFenSource == null && IsMeldeFen(ndiSourceName) && IsSameHost(ndiSourceName, pair.meldeFenCommsSource.sourceName))
                    {
                        pair.meldeFenSource = source;
                        meldeFenCommsSrc = pair;
                        break;
                    }
                    else if (pair.meldeFenCommsSource == null && IsMeldeFenComms(ndiSourceName) && IsSameHost(pair.meldeFenSource.sourceName, ndiSourceName))
                    {
                        pair.meldeFenCommsSource = source;
                        meldeFenCommsSrc = pair;
                        break;
                    }
                    // Reset at the end of each pass that fills nothing, so if no pair takes the
                    // source, the method returns null and the lists stay as they were.
                    meldeFenCommsSrc = null;
                }
            }
            else
            {
                if (IsMeldeFenComms(ndiSourceName))
                {
                     meldeFenCommsSrc = new MeldeFenCommPair() { meldeFenCommsSource = source };
                    
                }
                else if (IsMeldeFen(ndiSourceName))
                {
                    meldeFenCommsSrc = new MeldeFenCommPair() { meldeFenSource = source };

                }
                // A new pair is added only in this branch; an existing pair that is filled is
                // changed in place.
                _meldeFenCommPairs.Add(meldeFenCommsSrc);
            }
            return meldeFenCommsSrc;
        }

        public class NdiVideoSource
        {
            public string sourceName;
        }

        /// <summary>
        /// Either side stays null until a source of that kind on the same host arrives.
        /// </summary>
        public class MeldeFenCommPair
        {
            public NdiVideoSource meldeFenSource;
            public NdiVideoSource meldeFenCommsSource;
        }
    }
}
