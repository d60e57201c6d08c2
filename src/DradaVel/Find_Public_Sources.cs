/*
 * Watches the Public NDI group. On each change it records every discovered source as a host in
 * Sources, and links it as the video of any PublicSources row whose comms name it matches.
 * GetPublicSourceList must run first, because it prepares the database and creates the finder
 * whose Sources collection SourceChange reads.
 */
using System;
using System.Windows;
using NewTek.NDI;
using static DradaVel.Helper;
using NewTek;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace DradaVel
    {
        internal class Find_Public_Sources
    {


        static string[] ndiGroups = new string[1] { "Public" };
        DbCreator db = new DbCreator();
        ObservableCollection<Grp_Src> grps = new ObservableCollection<Grp_Src>();

        private Finder _findInstance;
        public Finder FindInstance => _findInstance;

        /// <summary>
        /// The database is prepared before subscribing, because SourceChange queries it on the
        /// first change.
        /// </summary>
        public Finder GetPublicSourceList()
        {

            db.createDbFile();

            db.createDbConnection();
            db.createTables();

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
            // Needs GetPublicSourceList to have run first; until then the finder is null.
            _findInstance.Dispose();
        }


        void SourceChange(object sender, NotifyCollectionChangedEventArgs e)
        {

            // This is the shared collection inside db, refilled on each call.
            grps = db.checkIfSourceTableContainsData("PublicSources");

            for (int i = 0; i < _findInstance.Sources.Count; i++)
            {

                var ipAddress = _findInstance.Sources[i].IpAddress;
                var name = _findInstance.Sources[i].Name;



                try
                {

                    string query = "INSERT into Sources(Host_name,ip_address) values('" + DbCreator.SqlText(name) + "','" + DbCreator.SqlText(ipAddress) + "')";

                    // For a host already in Sources, the insert hits the unique Host_name key and
                    // throws, and the empty catch treats that as already stored. A new host is
                    // stored on the first run, and the later runs throw into the same catch.
                    db.fillTable(query);
                }
                catch (Exception)
                {

                }


                if (grps.Count != 0)
                {

                    for (int j = 0; j < grps.Count; j++)
                    {

                        try
                        {


                            

                            // Matching checks containment after trimNdiSourceName is applied to
                            // both names, so one discovered source can link to several
                            // PublicSources rows.
                            if (trimNdiSourceName(name).Contains(trimNdiSourceName(grps[j].CommsSN)))

                            {
                                string query = "Update PublicSources set VideoSN = '" + DbCreator.SqlText(name) + "' , VideoIP = '" + DbCreator.SqlText(ipAddress) + "' , VideoEN = 'True' where CommsSN =   '" + DbCreator.SqlText(grps[j].CommsSN) + "'";

                                db.fillTable(query);

                            }
                        }
                        catch (Exception)
                        {

                        }




                    }

                }

                  


            }

            

        }


    }

        }
