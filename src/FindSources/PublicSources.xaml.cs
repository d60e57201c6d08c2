/*
 * Pops up a list of source names stored in the "Sources" table at a point chosen by the owner
 * window, and hands a clicked name to that window before closing. The constructor prepares the
 * database file, the connection and the tables in that order, then turns each stored row into a
 * list entry through AddVideoSource.
 */
using IxreTix;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FindSources
{
    public partial class PublicSources : Window
    {
        private DradaVel.MainWindow m_mainWindow;
        private Point m_mousePoint;
        DradaVel.DbCreator db = new DradaVel.DbCreator();
        List<DradaVel.Sources> grps = new List<DradaVel.Sources>();
        public  List<NDISource> myItemList
        {
            set;
            get;
        }

        public PublicSources(DradaVel.MainWindow mainWindow, Point mousePoint)
        {
            InitializeComponent();
          

            m_mainWindow = mainWindow;
            m_mousePoint = mousePoint;
            // Making the main window the owner keeps this popup in front of it and closes the
            // popup along with it.
            this.Owner = m_mainWindow;


            db.createDbFile();
            db.createDbConnection();
            db.createTables();

            grps = db.checkIfTableContainsData("Sources");
            if (grps.Count == 0)
            {
                grps = db.checkIfTableContainsData("Sources");
            }
            else
            {
                foreach (DradaVel.Sources rec in grps)
                {
                    // This compares against the text "null", so rows stored with that word are
                    // skipped.
                    if (rec.Name != "null")
                    {
                        AddVideoSource(rec.Name);
                    }
                }

            }
        }

        private void SourcesListBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Placement comes from the point given at construction.
            this.Left = m_mousePoint.X;
            this.Top = m_mousePoint.Y;
        }


        // Call this to add a source
        public void AddVideoSource(string ndiSourceName)
        {
            // Each call replaces myItemList with a new one-element list and adds that list as a
            // single item, so myItemList only ever holds the latest source.
            myItemList = new List<NDISource>() {
                new NDISource() {
                    itemText=ndiSourceName,
                    value = ""
                }
            }; 
            this.lst.Items.Add(myItemList);
        }


        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            // The clicked TextBlock's text is the source name passed on to the main window.
            m_mainWindow.MainViewerSourceFromAnyThread(tb.Text);
            this.Close();
        }

        public class NDISource
        {
            public string itemText { set; get; }
            public string value { set; get; }
        }
    }
}
