/*
 * Keeps up to six comms group slots in the columns GrpID_0 to GrpID_5 of Comms_Group, where the
 * text "null" marks an empty slot; PublicSources holds each source's "True" or "False" flag in
 * same-named columns. Adding fills the first empty slot, renaming overwrites the selected slot,
 * and deleting writes "null" back, sets that column to "False" for every source and tears down the
 * slot's group panels. Selected_Grp, set by clicking a group's TextBlock, picks the slot for
 * rename, delete and the lst filter. Other threads reach these methods through Dispatcher.Invoke
 * wrappers.
 */
using FindSources;
using Microsoft.Win32;
using Newtonsoft.Json;
using NewTek;
using NewTek.NDI;
using NewTek.NDI.WPF;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using Image = System.Windows.Controls.Image;

namespace DradaVel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal: Cam's
        /// Desk becomes Cam''s Desk. Null passes through as null, which concatenates as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds Grplst, GrplstOne and Grptwolst from Comms_Group: each is cleared, then every
        /// non-empty slot of every row is added to all three, in column order GrpID_0 to GrpID_5.
        /// </summary>
        public void RefreshList()
        {
            grpNameList = db.checkIfTableContainsName("Comms_Group");
            Grplst.Items.Clear();
            GrplstOne.Items.Clear();
            Grptwolst.Items.Clear();

            // If a GrpID value read from the table were null, Equals would throw
            // NullReferenceException.
            foreach (var item in grpNameList)
            {
                // The literal text "null" stored in a GrpID column marks an empty slot. Only that
                // exact text counts, so a name that merely contains it is listed.
                if(!item.GrpID_0.Equals("null"))
                {
                    // Each entry is a one-item list whose grpText is the upper-cased name and
                    // whose value is the column name, so the entry carries the slot it came from.
                    grpItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_0.ToUpper(), value = "GrpID_0"}
                    };
                    
                    this.Grplst.Items.Add(grpItemList);

                    grpOneItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_0.ToUpper(), value = "GrpID_0"}
                    };

                    this.GrplstOne.Items.Add(grpItemList);

                    grpTwoItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_0.ToUpper(), value = "GrpID_0"}
                    };

                    this.Grptwolst.Items.Add(grpItemList);

                }
                if (!item.GrpID_1.Equals("null"))
                {
                    grpItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_1.ToUpper(), value = "GrpID_1"}
                    };

                    this.Grplst.Items.Add(grpItemList);

                    grpOneItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_1.ToUpper(), value = "GrpID_1"}
                    };

                    this.GrplstOne.Items.Add(grpItemList);

                    grpTwoItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_1.ToUpper(), value = "GrpID_1"}
                    };

                    this.Grptwolst.Items.Add(grpItemList);
                }
                if (!item.GrpID_2.Equals("null"))
                {
                    grpItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_2.ToUpper(), value = "GrpID_2"}
                    };

                    this.Grplst.Items.Add(grpItemList);

                    grpOneItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_2.ToUpper(), value = "GrpID_2"}
                    };

                    this.GrplstOne.Items.Add(grpItemList);

                    grpTwoItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_2.ToUpper(), value = "GrpID_2"}
                    };

                    this.Grptwolst.Items.Add(grpItemList);

                }
                if (!item.GrpID_3.Equals("null"))
                {
                    grpItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_3.ToUpper(), value = "GrpID_3"}
                    };

                    this.Grplst.Items.Add(grpItemList);

                    grpOneItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_3.ToUpper(), value = "GrpID_3"}
                    };

                    this.GrplstOne.Items.Add(grpItemList);

                    grpTwoItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_3.ToUpper(), value = "GrpID_3"}
                    };

                    this.Grptwolst.Items.Add(grpItemList);

                }
                if (!item.GrpID_4.Equals("null"))
                {
                    grpItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_4.ToUpper(), value = "GrpID_4"}
                    };

                    this.Grplst.Items.Add(grpItemList);

                    grpOneItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_4.ToUpper(), value = "GrpID_4"}
                    };

                    this.GrplstOne.Items.Add(grpItemList);

                    grpTwoItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_4.ToUpper(), value = "GrpID_4"}
                    };

                    this.Grptwolst.Items.Add(grpItemList);

                }
                if (!item.GrpID_5.Equals("null"))
                {
                    grpItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_5.ToUpper(), value = "GrpID_5"}
                    };

                    this.Grplst.Items.Add(grpItemList);

                    grpOneItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_5.ToUpper(), value = "GrpID_5"}
                    };

                    this.GrplstOne.Items.Add(grpItemList);

                    grpTwoItemList = new List<GrpList>
                    {
                        new GrpList {grpText = item.GrpID_5.ToUpper(), value = "GrpID_5"}
                    };

                    this.Grptwolst.Items.Add(grpItemList);
                }
            }

        }

        /// <summary>
        /// Runs UpdateMainSource, the rename of the selected slot, on the UI thread;
        /// Dispatcher.Invoke blocks the calling thread until it has finished, and from the UI
        /// thread itself it runs directly.
        /// </summary>
        public void UpdateGroupNameFromAnyThread(string sourceName)
        {
            var UpdateMainSource = new UpdateMainSourceDelegate(this.UpdateMainSource);
            System.Windows.Application.Current.Dispatcher.Invoke(UpdateMainSource, sourceName);
        }
        /// <summary>
        /// Marshals Pub_Source onto the UI thread, so a source name obtained on another thread can
        /// retarget MainViewer and the header.
        /// </summary>
        public void MainViewerSourceFromAnyThread(string sourceName)
        {
            var Source = new SourceDelegate(this.Pub_Source);
            System.Windows.Application.Current.Dispatcher.Invoke(Source, sourceName);
        }
        /// <summary>
        /// Marshals Act_Code onto the UI thread, so the key passed here becomes the whole content
        /// of Lic_file.
        /// </summary>
        public void CommsGroupNameFromAnyThread(string LicenseKey)
        {
            var Source = new SourceDelegateLic(this.Act_Code);
            System.Windows.Application.Current.Dispatcher.Invoke(Source, LicenseKey);
        }

        /// <summary>
        /// Marshals Module_Name onto the UI thread, where the WPF controls it shows, hides and
        /// resizes must be touched.
        /// </summary>
        public void ActivationFromAnyThread(string module)
        {
            var moduleNameDelegate = new ActivationDelegateLic(this.Module_Name);
            System.Windows.Application.Current.Dispatcher.Invoke(moduleNameDelegate, module);
        }

        /// <summary>
        /// Stores the mode string, then shows the window and trims the layout for that mode.
        /// "Dante" shows everything as laid out; "Lite" and "Pro" collapse controls and fix widths.
        /// Any other value, including other casing such as "lite", only sets mode, so the window
        /// stays hidden. Nothing here makes a collapsed control visible again, so a later call
        /// cannot restore a fuller layout.
        /// </summary>
        private void Module_Name(string module)
        {
            mode = module;

            switch (module)
            {
                case "Dante":
                    this.Show();
                    break;

                // Lite collapses everything Pro collapses plus Grptwolst, btn2tk, btn3tk, uiu and
                // uiv.
                case "Lite":
                    this.Show();

                    //groups
                    Grptwolst.Visibility = System.Windows.Visibility.Collapsed;
                    Grp1IN.Visibility = System.Windows.Visibility.Collapsed;
                    dtone.Visibility = System.Windows.Visibility.Collapsed;
                    btGO_mute.Visibility = System.Windows.Visibility.Collapsed;
                    audiosliderGrpone.Visibility = System.Windows.Visibility.Collapsed;
                    Grp1Out.Visibility = System.Windows.Visibility.Collapsed;
                    Grp2IN.Visibility = System.Windows.Visibility.Collapsed;
                    dtgptwo.Visibility = System.Windows.Visibility.Collapsed;
                    btGrptwo_mute.Visibility = System.Windows.Visibility.Collapsed;
                    audiosliderGrptwo.Visibility = System.Windows.Visibility.Collapsed;
                    Grp2Out.Visibility = System.Windows.Visibility.Collapsed;

                    Init.Visibility = System.Windows.Visibility.Collapsed;
                    Interface.Visibility = System.Windows.Visibility.Collapsed;
                    Dante_Instance.Visibility = System.Windows.Visibility.Collapsed;
                    btn2tk.Visibility = System.Windows.Visibility.Collapsed;
                    btn3tk.Visibility = System.Windows.Visibility.Collapsed;

                    uij.Visibility = System.Windows.Visibility.Collapsed;
                    uir.Visibility = System.Windows.Visibility.Collapsed;
                    uis.Visibility = System.Windows.Visibility.Collapsed;
                    uit.Visibility = System.Windows.Visibility.Collapsed;
                    uiu.Visibility = System.Windows.Visibility.Collapsed;
                    uiv.Visibility = System.Windows.Visibility.Collapsed;
                    uiw.Visibility = System.Windows.Visibility.Collapsed;

                    // Fixed pixel widths; Lite gives the gplitewidth column 180 px where Pro gives
                    // 240.
                    scrollone.Width = 1670;
                    uih.Width = 270;
                    uii.Width = 270;
                    GrplstOne.Width = 275;
                    gplitewidth.Width = new GridLength(180, GridUnitType.Pixel);

                    break;
                // Pro keeps Grptwolst, btn2tk, btn3tk, uiu and uiv visible and also sets the
                // widths of scrolltwo, uix and Grptwolst.
                case "Pro":

                    this.Show();
                    //groups
                    Grp1IN.Visibility = System.Windows.Visibility.Collapsed;
                    dtone.Visibility = System.Windows.Visibility.Collapsed;
                    btGO_mute.Visibility = System.Windows.Visibility.Collapsed;
                    audiosliderGrpone.Visibility = System.Windows.Visibility.Collapsed;
                    Grp1Out.Visibility = System.Windows.Visibility.Collapsed;
                    Grp2IN.Visibility = System.Windows.Visibility.Collapsed;
                    dtgptwo.Visibility = System.Windows.Visibility.Collapsed;
                    btGrptwo_mute.Visibility = System.Windows.Visibility.Collapsed;
                    audiosliderGrptwo.Visibility = System.Windows.Visibility.Collapsed;
                    Grp2Out.Visibility = System.Windows.Visibility.Collapsed;

                    Init.Visibility = System.Windows.Visibility.Collapsed;
                    Interface.Visibility = System.Windows.Visibility.Collapsed;
                    Dante_Instance.Visibility = System.Windows.Visibility.Collapsed;

                    uij.Visibility = System.Windows.Visibility.Collapsed;
                    uir.Visibility = System.Windows.Visibility.Collapsed;
                    uis.Visibility = System.Windows.Visibility.Collapsed;
                    uit.Visibility = System.Windows.Visibility.Collapsed;
                    uiw.Visibility = System.Windows.Visibility.Collapsed;

                    scrollone.Width = 1670;
                    scrolltwo.Width = 1670;
                    uih.Width = 270;
                    uix.Width = 270;
                    GrplstOne.Width = 275;
                    Grptwolst.Width = 270;
                    gplitewidth.Width = new GridLength(240, GridUnitType.Pixel);

                    break;
            }
        }

        /// <summary>
        /// Replaces Lic_file with a file holding exactly LicenseKey. The old file is deleted first,
        /// so OpenOrCreate makes an empty file and the seek to the end lands at offset 0; without
        /// the delete, the key would be appended after the old content.
        /// </summary>
        private void Act_Code(string LicenseKey)
        {
            string filename = Lic_file;
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }


            FileStream fs = new FileStream(filename, FileMode.OpenOrCreate);
            // StreamWriter built on a stream without an encoding writes UTF-8 with no byte order
            // mark.
            StreamWriter lg = new StreamWriter(fs);
            lg.BaseStream.Seek(0, SeekOrigin.End);
            lg.Write(LicenseKey);
            lg.Flush();
            lg.Close();
            fs.Close();
        }
        /// <summary>
        /// Points MainViewer at the named source and labels the header with it; for "STUDIO1 (CAM)"
        /// the header reads "| STUDIO1", and an empty name gives just "| ".
        /// </summary>
        private void Pub_Source(string sourceName)
        {
             // Shows only the first 7 characters of the source name, or all of a shorter one.
             Header.Text = "| " + sourceName.Substring(0, Math.Min(7, sourceName.Length));
             MainViewer.ConnectedSource = new Source(sourceName);
        }

        /// <summary>
        /// Marshals SelectMainSource onto the UI thread, blocking the caller until the name has
        /// been stored and listed.
        /// </summary>
        public void SelectMainSourceFromAnyThread(string sourceName)
        {
            var UpdateMainSource = new SelectMainSourceDelegate(this.SelectMainSource);
            System.Windows.Application.Current.Dispatcher.Invoke(UpdateMainSource, sourceName);
        }

        /// <summary>
        /// Puts sourceName into the first empty slot, checking GrpID_0 to GrpID_5 in order, then
        /// adds it to the three group lists and rebuilds lst. Example: with GrpID_0 and GrpID_1
        /// named and GrpID_2 "null", the name goes into GrpID_2 and its entries carry value
        /// "GrpID_2". When all six are filled no branch matches, and nothing is stored or shown.
        /// </summary>
        private void SelectMainSource(string sourceName)
        {
            grpNameList = new List<Comms_Grp>();

            this.grpNameList = this.db.checkIfTableContainsName("Comms_Group");

            // PublicSources is read before the update, which touches only Comms_Group, so these
            // rows still hold the current flags for the rebuild of lst.
            this.grps = this.db.checkIfSourceTableContainsData("PublicSources");

            // An empty Comms_Group table leaves no row to update, so the name is dropped.
            if(grpNameList.Count > 0)
            {
                foreach (var source in grpNameList)
                {
                    if (source.GrpID_0.Equals("null"))
                    {
                        // The UPDATE has no WHERE clause, so the slot is set in every Comms_Group
                        // row; EscapeSql keeps quotes in the name from ending the literal.
                        string s = "Update Comms_Group set GrpID_0 = '" + EscapeSql(sourceName) + "'";

                        this.db.fillTable(s);

                        grpItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_0"}
                        };

                        // The name is added to the lists at once rather than by re-reading the
                        // table through RefreshList.
                        this.Grplst.Items.Add(grpItemList);

                        grpOneItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_0"}
                        };

                        this.GrplstOne.Items.Add(grpItemList);

                        grpTwoItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_0"}
                        };

                        this.Grptwolst.Items.Add(grpItemList);

                        // lst is cleared before UpdateList re-adds rows, otherwise each source
                        // would appear twice.
                        lst.Items.Clear();

                        foreach (var sourceone in this.grps)
                        {
                            UpdateList(sourceone.GrpID_0, sourceone.GrpID_1, sourceone.GrpID_2, sourceone.GrpID_3,
                                sourceone.GrpID_4, sourceone.GrpID_5, sourceone.CommsSN);
                        }
                    }
                    else if (!source.GrpID_0.Equals("null") && source.GrpID_1.Equals("null"))
                    {
                        // Reached when GrpID_0 is taken and GrpID_1 is empty; each later branch
                        // likewise requires every earlier slot to be taken.
                        string s = "Update Comms_Group set GrpID_1 = '" + EscapeSql(sourceName) + "'";

                        this.db.fillTable(s);

                        grpItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_1"}
                        };

                        this.Grplst.Items.Add(grpItemList);

                        grpOneItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_1"}
                        };

                        this.GrplstOne.Items.Add(grpItemList);

                        grpTwoItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_1"}
                        };

                        this.Grptwolst.Items.Add(grpItemList);
                        lst.Items.Clear();

                        foreach (var sourcetwo in this.grps)
                        {
                            UpdateList(sourcetwo.GrpID_0, sourcetwo.GrpID_1, sourcetwo.GrpID_2, sourcetwo.GrpID_3,
                                sourcetwo.GrpID_4, sourcetwo.GrpID_5, sourcetwo.CommsSN);
                        }
                    }
                    else if (!source.GrpID_0.Equals("null") && !source.GrpID_1.Equals("null") &&
                             source.GrpID_2.Equals("null"))
                    {
                        string s = "Update Comms_Group set GrpID_2 = '" + EscapeSql(sourceName) + "'";

                        this.db.fillTable(s);

                        grpItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_2"}
                        };

                        this.Grplst.Items.Add(grpItemList);

                        grpOneItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_2"}
                        };

                        this.GrplstOne.Items.Add(grpItemList);

                        grpTwoItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_2"}
                        };

                        this.Grptwolst.Items.Add(grpItemList);
                        lst.Items.Clear();

                        foreach (var sourcethree in this.grps)
                        {
                            UpdateList(sourcethree.GrpID_0, sourcethree.GrpID_1, sourcethree.GrpID_2, sourcethree.GrpID_3,
                                sourcethree.GrpID_4, sourcethree.GrpID_5, sourcethree.CommsSN);
                        }
                    }
                    else if (!source.GrpID_0.Equals("null") && !source.GrpID_1.Equals("null") &&
                             !source.GrpID_2.Equals("null") && source.GrpID_3.Equals("null"))
                    {
                        string s = "Update Comms_Group set GrpID_3 = '" + EscapeSql(sourceName) + "'";

                        this.db.fillTable(s);

                        grpItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_3"}
                        };

                        this.Grplst.Items.Add(grpItemList);

                        grpOneItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_3"}
                        };

                        this.GrplstOne.Items.Add(grpItemList);

                        grpTwoItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_3"}
                        };

                        this.Grptwolst.Items.Add(grpItemList);
                        lst.Items.Clear();

                        foreach (var sourcefour in this.grps)
                        {
                            UpdateList(sourcefour.GrpID_0, sourcefour.GrpID_1, sourcefour.GrpID_2, sourcefour.GrpID_3,
                                sourcefour.GrpID_4, sourcefour.GrpID_5, sourcefour.CommsSN);
                        }
                    }
                    else if (!source.GrpID_0.Equals("null") && !source.GrpID_1.Equals("null") &&
                             !source.GrpID_2.Equals("null") && !source.GrpID_3.Equals("null") &&
                             source.GrpID_4.Equals("null"))
                    {
                        string s = "Update Comms_Group set GrpID_4 = '" + EscapeSql(sourceName) + "'";

                        this.db.fillTable(s);

                        grpItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_4"}
                        };

                        this.Grplst.Items.Add(grpItemList);

                        grpOneItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_4"}
                        };

                        this.GrplstOne.Items.Add(grpItemList);

                        grpTwoItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_4"}
                        };

                        this.Grptwolst.Items.Add(grpItemList);

                        lst.Items.Clear();
                        foreach (var sourcefive in this.grps)
                        {
                            UpdateList(sourcefive.GrpID_0, sourcefive.GrpID_1, sourcefive.GrpID_2, sourcefive.GrpID_3,
                                sourcefive.GrpID_4, sourcefive.GrpID_5, sourcefive.CommsSN);
                        }
                    }
                    else if (!source.GrpID_0.Equals("null") && !source.GrpID_1.Equals("null") &&
                             !source.GrpID_2.Equals("null") && !source.GrpID_3.Equals("null") &&
                             !source.GrpID_4.Equals("null") && source.GrpID_5.Equals("null"))
                    {
                        // The last slot: once GrpID_5 is filled too, later calls find no empty
                        // slot.
                        string s = "Update Comms_Group set GrpID_5 = '" + EscapeSql(sourceName) + "'";

                        this.db.fillTable(s);

                        grpItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_5"}
                        };

                        this.Grplst.Items.Add(grpItemList);

                        grpOneItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_5"}
                        };

                        this.GrplstOne.Items.Add(grpItemList);

                        grpTwoItemList = new List<GrpList>
                        {
                            new GrpList {grpText = sourceName.ToUpper(), value = "GrpID_5"}
                        };

                        this.Grptwolst.Items.Add(grpItemList);

                        lst.Items.Clear();

                        foreach (var sourcesix in this.grps)
                        {
                            UpdateList(sourcesix.GrpID_0, sourcesix.GrpID_1, sourcesix.GrpID_2, sourcesix.GrpID_3,
                                sourcesix.GrpID_4, sourcesix.GrpID_5, sourcesix.CommsSN);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens a new AddGroup window on each press, passing TheMainWindow; Show does not wait for
        /// it to close, so each press opens another and the add field keeps only the newest.
        /// </summary>
        private void OnMouseDown(object sender , MouseButtonEventArgs e)
        {
            add = new AddGroup(TheMainWindow);
            add.Show();
        }
        /// <summary>
        /// Adds one PublicSources row to lst if it belongs in the current view. The view of slot k
        /// shows a source whose GrpID_k contains "True" or whose other five flags all contain
        /// "False", that is, members of slot k and sources in no group; with no selection the view
        /// is that of slot 0. The entry's value is the source's flag for the viewed slot.
        /// </summary>
        public void UpdateList(string GrpID_0, string GrpID_1, string GrpID_2, string GrpID_3, string GrpID_4, string GrpID_5,
            string CommsSN)
        {
                // Selected_Grp holds the Tag of the clicked group, a column name such as "GrpID_2".
                // Null means no group is selected yet.
                if (this.Selected_Grp == null)
                {
                    // Example: a source with GrpID_3 "True" and the rest "False" fails both tests
                    // here, so it is hidden in this view; with every flag "False" the second test
                    // passes and it is listed with value "False".
                    if (GrpID_0.Contains("True") || (GrpID_1.Contains("False") && GrpID_2.Contains("False") &&
                                                     GrpID_3.Contains("False") && GrpID_4.Contains("False") &&
                                                     GrpID_5.Contains("False")))
                    {

                        // itemText is the source's CommsSN; value carries its GrpID_0 flag text.
                        myItemList = new List<NDISource>
                        {
                            new NDISource {itemText = CommsSN, value = GrpID_0}
                        };
                        this.lst.Items.Add(myItemList);
                    }
                }
                else if (this.Selected_Grp.Contains("GrpID_0"))
                {
                    if (GrpID_0.Contains("True") || (GrpID_1.Contains("False") && GrpID_2.Contains("False") &&
                                                     GrpID_3.Contains("False") && GrpID_4.Contains("False") &&
                                                     GrpID_5.Contains("False")))
                    {
                        myItemList = new List<NDISource>
                        {
                            new NDISource {itemText = CommsSN, value = GrpID_0}
                        };
                        this.lst.Items.Add(myItemList);
                    }
                }
                else if (this.Selected_Grp.Contains("GrpID_1"))
                {
                    // Same test for slot 1: the viewed flag is checked for "True" and the other
                    // five, GrpID_0 included, for "False".
                    if (GrpID_1.Contains("True") || (GrpID_0.Contains("False") && GrpID_2.Contains("False") &&
                                                     GrpID_3.Contains("False") && GrpID_4.Contains("False") &&
                                                     GrpID_5.Contains("False")))
                    {
                        myItemList = new List<NDISource>
                        {
                            new NDISource {itemText = CommsSN, value = GrpID_1}
                        };
                        this.lst.Items.Add(myItemList);
                    }
                }
                else if (this.Selected_Grp.Contains("GrpID_2"))
                {
                    if (GrpID_2.Contains("True") || (GrpID_0.Contains("False") && GrpID_1.Contains("False") &&
                                                     GrpID_3.Contains("False") && GrpID_4.Contains("False") &&
                                                     GrpID_5.Contains("False")))
                    {
                        myItemList = new List<NDISource>
                        {
                            new NDISource {itemText = CommsSN, value = GrpID_2}
                        };
                        this.lst.Items.Add(myItemList);
                    }
                }
                else if (this.Selected_Grp.Contains("GrpID_3"))
                {
                    if (GrpID_3.Contains("True") || (GrpID_0.Contains("False") && GrpID_1.Contains("False") &&
                                                     GrpID_2.Contains("False") && GrpID_4.Contains("False") &&
                                                     GrpID_5.Contains("False")))
                    {
                        myItemList = new List<NDISource>
                        {
                            new NDISource {itemText = CommsSN, value = GrpID_3}
                        };
                        this.lst.Items.Add(myItemList);
                    }
                }
                else if (this.Selected_Grp.Contains("GrpID_4"))
                {
                    if (GrpID_4.Contains("True") || (GrpID_0.Contains("False") && GrpID_1.Contains("False") &&
                                                     GrpID_2.Contains("False") && GrpID_3.Contains("False") &&
                                                     GrpID_5.Contains("False")))
                    {
                        myItemList = new List<NDISource>
                        {
                            new NDISource {itemText = CommsSN, value = GrpID_4}
                        };
                        this.lst.Items.Add(myItemList);
                    }
                }
                else if (this.Selected_Grp.Contains("GrpID_5"))
                {
                    // Slot 5 is the last test; a Selected_Grp that names none of GrpID_0 to
                    // GrpID_5 adds nothing to lst.
                    if (GrpID_5.Contains("True") || (GrpID_0.Contains("False") && GrpID_1.Contains("False") &&
                                                     GrpID_2.Contains("False") && GrpID_3.Contains("False") &&
                                                     GrpID_4.Contains("False")))
                    {
                          myItemList = new List<NDISource>
                          {
                             new NDISource {itemText = CommsSN, value = GrpID_5}
                          };
                          this.lst.Items.Add(myItemList);
                    }
                }
        }
        /// <summary>
        /// Renames the selected group slot, then clears the selection. Selected_Grp must be set; if it
        /// is null, Contains throws NullReferenceException.
        /// </summary>
        private void UpdateMainSource(string sourceName)
        {
            // The tag is matched with Contains in order GrpID_0 to GrpID_5, so the first column
            // name found in Selected_Grp wins; a tag matching none changes nothing and keeps the
            // selection.
            if (this.Selected_Grp.Contains("GrpID_0"))
            {
                // No WHERE clause, so the new name is written into every Comms_Group row.
                string s = "Update Comms_Group set GrpID_0 = '" + EscapeSql(sourceName) + "'";
                this.db.fillTable(s);
                // RefreshList re-reads Comms_Group so all three group lists show the new name;
                // clearing Selected_Grp after it means a fresh click is needed before the next
                // rename or delete.
                this.RefreshList();
                this.Selected_Grp = null;
            }
            else if (this.Selected_Grp.Contains("GrpID_1"))
            {
                string s = "Update Comms_Group set GrpID_1 = '" + EscapeSql(sourceName) + "'";
                this.db.fillTable(s);
                this.RefreshList();
                this.Selected_Grp = null;
            }
            else if (this.Selected_Grp.Contains("GrpID_2"))
            {
                string s = "Update Comms_Group set GrpID_2 = '" + EscapeSql(sourceName) + "'";
                this.db.fillTable(s);
                this.RefreshList();
                this.Selected_Grp = null;
            }
            else if (this.Selected_Grp.Contains("GrpID_3"))
            {
                string s = "Update Comms_Group set GrpID_3 = '" + EscapeSql(sourceName) + "'";
                this.db.fillTable(s);
                this.RefreshList();
                this.Selected_Grp = null;
            }
            else if (this.Selected_Grp.Contains("GrpID_4"))
            {
                string s = "Update Comms_Group set GrpID_4 = '" + EscapeSql(sourceName) + "'";
                this.db.fillTable(s);
                this.RefreshList();
                this.Selected_Grp = null;
            }
            else if (this.Selected_Grp.Contains("GrpID_5"))
            {
                string s = "Update Comms_Group set GrpID_5 = '" + EscapeSql(sourceName) + "'";
                this.db.fillTable(s);
                this.RefreshList();
                this.Selected_Grp = null;
            }
        }

        /// <summary>
        /// Reloads PublicSources and redraws lst for the current selection, then reapplies the
        /// group one and group two views only when Grp_One and Grp_Two are set; Button_Click_2
        /// clears both after a delete.
        /// </summary>
        private void Refresh(object sender, RoutedEventArgs e)
        {
            this.grps = this.db.checkIfSourceTableContainsData("PublicSources");

            DisplaySources(this.grps);

            if ((this.Grp_One != null))
            {
                Selected_Group_One();
            }

            if ((this.Grp_Two != null))
            {
                Selected_Group_Two();
            }

        }

        /// <summary>
        /// Redraws the source list from the given PublicSources rows, as Refresh does.
        /// </summary>
        private void DisplaySources(System.Collections.ObjectModel.ObservableCollection<Grp_Src> sources)
        {
            // Clearing first keeps rows from piling up each time the list is redrawn.
            this.lst.Items.Clear();

            foreach (var source in sources)
            {
                UpdateList(source.GrpID_0, source.GrpID_1, source.GrpID_2, source.GrpID_3, source.GrpID_4, source.GrpID_5, source.CommsSN);
            }
        }

        /// <summary>
        /// Redraws the source list from PublicSources as it is after the delete; the rows given
        /// were read before it.
        /// </summary>
        private void DisplaySourcesAfterDelete(System.Collections.ObjectModel.ObservableCollection<Grp_Src> sources)
        {
            // Re-read because UpdateGrp has just set the deleted slot's column to "False" in
            // PublicSources, so rows read before the delete would still show the old flags.
            this.grps = this.db.checkIfSourceTableContainsData("PublicSources");
            DisplaySources(this.grps);
        }

        /// <summary>
        /// Clears the selected group. If no group is selected, Selected_Grp is null, Contains throws,
        /// and the catch shows "Please Select a Group".
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Both tables are re-read so the receiver loop and the branches below act on current
            // data.
            this.grpNameList = this.db.checkIfTableContainsName("Comms_Group");

            this.grps = this.db.checkIfSourceTableContainsData("PublicSources");

            try
            {
                // The members leave the slot's receiver as unticking them does.
                var receivers = CommsReceivers();
                // Example: for Selected_Grp "GrpID_3", only n = 3 passes, and every source whose
                // GrpID_3 contains "True" gets BD_Group("GrpID_3", its CommsSN, false).
                for (int n = 0; n < receivers.Length; n++)
                {
                    // With no selection, Contains throws here or at the first branch below, either
                    // way before any table is changed.
                    if (!this.Selected_Grp.Contains("GrpID_" + n)) continue;
                    foreach (var source in this.grps)
                    {
                        // flags lines up the six flag columns with the receiver index n.
                        string[] flags = { source.GrpID_0, source.GrpID_1, source.GrpID_2, source.GrpID_3, source.GrpID_4, source.GrpID_5 };
                        if (flags[n].Contains("True")) receivers[n].BD_Group(this.Selected_Grp, source.CommsSN, false);
                    }
                }
                if (this.Selected_Grp.Contains("GrpID_0"))
                {
                    // The literal text 'null' is what RefreshList and SelectMainSource treat as an
                    // empty slot, so this frees GrpID_0 for the next added name.
                    string s = "Update Comms_Group set GrpID_0 = 'null'";
                    this.db.fillTable(s);
                    // RefreshList runs after the write so the freed slot drops out of all three
                    // group lists.
                    this.RefreshList();
                    // UpdateGrp must run before Selected_Grp is reset, because it builds its SQL from
                    // Selected_Grp.
                    this.UpdateGrp();
                    this.Selected_Grp = null;
                    // Both group views are cleared whichever slot was deleted, so Refresh will not
                    // reapply either.
                    this.Grp_One = null;
                    this.Grp_Two = null;
                    // Each slot has its own receiver field, receiver_Comms_zero to
                    // receiver_Comms_five, matched by index; only the deleted slot's mic_play is
                    // cleared.
                    receiver_Comms_zero.mic_play = false;
                    this.lst.Items.Clear();
                    // Both group stack panels are torn down for any entry tied to this slot.
                    GroupOneStackClear("GrpID_0");
                    GroupTwoStackClear("GrpID_0");
                    // Redraws lst from PublicSources as UpdateGrp left it.
                    DisplaySourcesAfterDelete(grps);
                }
                else if (this.Selected_Grp.Contains("GrpID_1"))
                {
                    string s = "Update Comms_Group set GrpID_1 = 'null'";
                    this.db.fillTable(s);
                    this.RefreshList();
                    this.UpdateGrp();
                    this.Selected_Grp = null;
                    this.Grp_One = null;
                    this.Grp_Two = null;
                    receiver_Comms_one.mic_play = false;
                    this.lst.Items.Clear();
                    GroupOneStackClear("GrpID_1");
                    GroupTwoStackClear("GrpID_1");
                    DisplaySourcesAfterDelete(grps);
                }
                else if (this.Selected_Grp.Contains("GrpID_2"))
                {
                    string s = "Update Comms_Group set GrpID_2 = 'null'";
                    this.db.fillTable(s);
                    this.RefreshList();
                    this.UpdateGrp();
                    this.Selected_Grp = null;
                    this.Grp_One = null;
                    this.Grp_Two = null;
                    receiver_Comms_two.mic_play = false;
                    this.lst.Items.Clear();
                    GroupOneStackClear("GrpID_2");
                    GroupTwoStackClear("GrpID_2");
                    DisplaySourcesAfterDelete(grps);
                }
                else if (this.Selected_Grp.Contains("GrpID_3"))
                {
                    string s = "Update Comms_Group set GrpID_3 = 'null'";
                    this.db.fillTable(s);
                    this.RefreshList();
                    this.UpdateGrp();
                    this.Selected_Grp = null;
                    this.Grp_One = null;
                    this.Grp_Two = null;
                    receiver_Comms_three.mic_play = false;
                    this.lst.Items.Clear();
                    GroupOneStackClear("GrpID_3");
                    GroupTwoStackClear("GrpID_3");
                    DisplaySourcesAfterDelete(grps);
                }
                else if (this.Selected_Grp.Contains("GrpID_4"))
                {
                    string s = "Update Comms_Group set GrpID_4 = 'null'";
                    this.db.fillTable(s);
                    this.RefreshList();
                    this.UpdateGrp();
                    this.Selected_Grp = null;
                    this.Grp_One = null;
                    this.Grp_Two = null;
                    receiver_Comms_four.mic_play = false;
                    this.lst.Items.Clear();
                    GroupOneStackClear("GrpID_4");
                    GroupTwoStackClear("GrpID_4");
                    DisplaySourcesAfterDelete(grps);
                }
                else if (this.Selected_Grp.Contains("GrpID_5"))
                {
                    string s = "Update Comms_Group set GrpID_5 = 'null'";
                    this.db.fillTable(s);
                    this.RefreshList();
                    this.UpdateGrp();
                    this.Selected_Grp = null;
                    this.Grp_One = null;
                    this.Grp_Two = null;
                    receiver_Comms_five.mic_play = false;
                    this.lst.Items.Clear();
                    GroupOneStackClear("GrpID_5");
                    GroupTwoStackClear("GrpID_5");
                    DisplaySourcesAfterDelete(grps);
                }
            }
            catch
            {
                // Any exception raised in the try block, not only a missing selection, ends here
                // with this same message, and steps already taken stay in effect.
                Messages messages = new Messages();
                messages.Message.Content = "Please Select a Group";
                messages.ShowDialog();
            }
          
        }

        /// <summary>
        /// For each grp_One entry whose Group contains the tag, clears every child of
        /// GroupOneStackPanel, not only that entry's, and disposes its RecComms and RecStudio.
        /// Matching entries stay in grp_One after disposal.
        /// </summary>
        public void GroupOneStackClear (string group)
        {
            if (grp_One.Count != 0)
            {
                for (int i = 0; i < grp_One.Count; i++)
                {
                    if (grp_One[i].Group.Contains(group))
                    {
                        GroupOneStackPanel.Children.Clear();
                        grp_One[i].RecComms.Dispose();
                        grp_One[i].RecStudio.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Same as GroupOneStackClear, for grp_Two and GroupTwoStackPanel.
        /// </summary>
        public void GroupTwoStackClear(string group)
        {
            if (grp_Two.Count != 0)
            {
                for (int i = 0; i < grp_Two.Count; i++)
                {
                    if (grp_Two[i].Group.Contains(group))
                    {
                        GroupTwoStackPanel.Children.Clear();
                        grp_Two[i].RecComms.Dispose();
                        grp_Two[i].RecStudio.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the selected slot's flag to "False" in every PublicSources row, as there is no
        /// WHERE clause. With Selected_Grp "GrpID_2" the text is Update PublicSources set 'GrpID_2'
        /// = 'False'. false.ToString() yields "False", the text UpdateList looks for, and
        /// Selected_Grp must still hold the tag when this runs.
        /// </summary>
        public void UpdateGrp()
        {
            string s = "Update PublicSources set '" + this.Selected_Grp + "' = '" + false.ToString() + "'";

            this.db.fillTable(s);
        }

        /// <summary>
        /// A single press selects the clicked group by its Tag; a double click opens Edit. WPF
        /// raises MouseDown for each press, so the first press of a double click has already set
        /// Selected_Grp before Edit opens. The sender must be a TextBlock with a Tag, or t.Tag
        /// throws.
        /// </summary>
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock t = sender as TextBlock;

            if (e.ClickCount == 1)
            {
                // Stored as text; UpdateMainSource, UpdateList, Button_Click_2 and UpdateGrp all
                // read the slot from this string.
                Selected_Grp = t.Tag.ToString();
                Selected_Group();
            }
            else if (e.ClickCount > 1)
            {
                Edit edit = new Edit(TheMainWindow);
                edit.Show();
            }
        }
    }
}
