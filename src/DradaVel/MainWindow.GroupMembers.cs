/*
 * Manages which sources belong to which of six groups, GrpID_0 to GrpID_5, and rebuilds the
 * screens that show them. Group membership is stored as 'True' or 'False' text in the
 * PublicSources table through db, and every view is rebuilt by reloading that table into grps.
 * Unticking a source writes 'False' to the edited group's column, tells that group's receiver, and
 * tears down any panel, preview and pair of receivers showing it. Selected_Group fills the edit
 * list for one group, while Selected_Group_One and Selected_Group_Two rebuild the two display
 * panels. Each panel rebuild first disposes the old receivers through Clear_Rec or Clear_Rec_Two
 * and only then empties the lists holding them.
 */
namespace DradaVel
{
    #region Usings

    using FindSources;
    using NewTek;
    using NewTek.NDI;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    #endregion

    public partial class MainWindow : Window
    {
        #region Private Methods
        /// <summary>
        /// Runs when a source's checkbox in the edit list is unticked, and removes that source,
        /// named by the checkbox Content, from the group in Selected_Grp. It updates the table,
        /// then the group's receiver, then any live panels. If anything in that work throws, the
        /// catch reloads the table and redraws the list.
        /// </summary>
        private void ChkItem_Unchecked(object sender, RoutedEventArgs e)
        {
            // The cast sits before the try, so a sender that is not a CheckBox throws to the
            // caller instead of reaching the catch.
            var chk = (CheckBox)sender;
            // Every step below runs inside this try, so an exception from the database, a
            // receiver, Dispose or InitMute is swallowed. The method then ends in the table reload
            // of the catch.
            try
            {
            // Selected_Grp holds the group being edited. When it is null or empty, nothing is changed
            // and the operator is asked to pick a group first.
            if (!string.IsNullOrEmpty(Selected_Grp))
            {
            #region unchecked Group Zero
            // Selected_Grp is tested with Contains, and the branches run in order from GrpID_0 to
            // GrpID_5. Only the first matching branch runs, so a value that contains several group
            // names is treated as the lowest-numbered one.
            if (Selected_Grp.Contains("GrpID_0"))
                {
                    // Concatenating the bool false produces the text False, so the column is set
                    // to 'False', the same text Selected_Group tests with Contains. Single quotes
                    // in the source name are doubled, so Cam's becomes 'Cam''s' inside the
                    // literal. If Content is null, the null-conditional chain gives null, which
                    // concatenates as nothing.
                    string query = "Update PublicSources set GrpID_0 = '" + false + "' where CommsSN = ('" + chk.Content?.ToString().Replace("'", "''") + "')";
                    // The table is updated before the receiver and panels are touched. If a later
                    // step throws, the catch redraws from a table that already shows the source as
                    // removed.
                    db.fillTable(query);

                    // The receiver is given the raw Content text, not the quote-doubled form used
                    // in the query. With a null Content this call throws and control goes to the
                    // catch.
                    receiver_Comms_zero.BD_Group("GrpID_0", chk.Content.ToString(), false, null);

                    // Both display panels are scanned because the same source can be on show in
                    // group one and group two at once. grp_One entries pair with
                    // GroupOneStackPanel and m_previewGpOne.
                    foreach (var item in grp_One)
                    {
                        // Matching is by the whole name, so unticking "CAM 1" leaves "CAM 10".
                        if (item.Source.Equals(chk.Content.ToString()))
                        {
                            // The order of steps is to remove the panel from view, drop the
                            // preview, dispose both receivers, and then reset the mute state. The
                            // entry itself stays in grp_One, and only its panel and receivers are
                            // released.
                            GroupOneStackPanel.Children.Remove(item.StackPanel);
                            remove_preview(chk.Content.ToString(), m_previewGpOne);
                            item.RecComms.Dispose();
                            item.RecStudio.Dispose();
                            InitMute(chk.Content.ToString(), "GrpID_0");
                        }
                    }
                    // Same teardown for the second display, using GroupTwoStackPanel and
                    // m_previewGpTwo.
                    foreach (var item in grp_Two)
                    {
                        if (item.Source.Equals(chk.Content.ToString()))
                        {
                            GroupTwoStackPanel.Children.Remove(item.StackPanel);
                            remove_preview(chk.Content.ToString(), m_previewGpTwo);
                            item.RecComms.Dispose();
                            item.RecStudio.Dispose();
                            // InitMute is passed the edited group's name, GrpID_0, not a name tied
                            // to the second panel.
                            InitMute(chk.Content.ToString(), "GrpID_0");
                        }
                    }
                }
            #endregion

            #region unchecked Group One
            else if (Selected_Grp.Contains("GrpID_1"))
                {
                    // Same steps as the GrpID_0 branch. Only the column written, the receiver told
                    // and the group name given to InitMute change.
                    string query = "Update PublicSources set GrpID_1 = '" + false + "' where CommsSN = ('" + chk.Content?.ToString().Replace("'", "''") + "')";
                    db.fillTable(query);
                    // Each group has its own receiver field, paired by number: GrpID_1 uses
                    // receiver_Comms_one, GrpID_2 uses receiver_Comms_two, and so on.
                    receiver_Comms_one.BD_Group("GrpID_1", chk.Content.ToString(), false, null);

                    foreach (var item in grp_One)
                    {
                        if (item.Source.Equals(chk.Content.ToString()))
                        {
                            GroupOneStackPanel.Children.Remove(item.StackPanel);
                            remove_preview(chk.Content.ToString(), m_previewGpOne);
                            item.RecComms.Dispose();
                            item.RecStudio.Dispose();
                            InitMute(chk.Content.ToString(), "GrpID_1");
                        }
                    }
                    foreach (var item in grp_Two)
                    {
                        if (item.Source.Equals(chk.Content.ToString()))
                        {
                            GroupTwoStackPanel.Children.Remove(item.StackPanel);
                            remove_preview(chk.Content.ToString(), m_previewGpTwo);
                            item.RecComms.Dispose();
                            item.RecStudio.Dispose();
                            InitMute(chk.Content.ToString(), "GrpID_1");
                        }
                    }
                }
            #endregion

                #region unchecked Group Two
                else if (Selected_Grp.Contains("GrpID_2"))
                {
                    // GrpID_2 branch: the column, receiver_Comms_two and the InitMute group name
                    // change, and the rest matches the first branch.
                    string query = "Update PublicSources set GrpID_2 = '" + false + "' where CommsSN = ('" + chk.Content?.ToString().Replace("'", "''") + "')";
                    db.fillTable(query);

                    receiver_Comms_two.BD_Group("GrpID_2", chk.Content.ToString(), false, null);

                    foreach (var item in grp_One)
                    {
                        if (item.Source.Equals(chk.Content.ToString()))
                        {
                            GroupOneStackPanel.Children.Remove(item.StackPanel);
                            remove_preview(chk.Content.ToString(), m_previewGpOne);
                            item.RecComms.Dispose();
                            item.RecStudio.Dispose();
                            InitMute(chk.Content.ToString(), "GrpID_2");
                        }
                    }
                    foreach (var item in grp_Two)
                    {
                        if (item.Source.Equals(chk.Content.ToString()))
                        {
                            GroupTwoStackPanel.Children.Remove(item.StackPanel);
                            remove_preview(chk.Content.ToString(), m_previewGpTwo);
                            item.RecComms.Dispose();
                            item.RecStudio.Dispose();
                            InitMute(chk.Content.ToString(), "GrpID_2");
                        }
                    }
                }
                #endregion

                #region unchecked Group Three
                else if (Selected_Grp.Contains("GrpID_3"))
                {
                    // GrpID_3 branch, paired with receiver_Comms_three.
                    string query = "Update PublicSources set GrpID_3 = '" + false + "' where CommsSN = ('" + chk.Content?.ToString().Replace("'", "''") + "')";
                    db.fillTable(query);

                    receiver_Comms_three.BD_Group("GrpID_3", chk.Content.ToString(), false, null);

                    foreach (var item in grp_One)
                    {
                        if (item.Source.Equals(chk.Content.ToString()))
                        {
                            GroupOneStackPanel.Children.Remove(item.StackPanel);
                            remove_preview(chk.Content.ToString(), m_previewGpOne);
                            item.RecComms.Dispose();
                            item.RecStudio.Dispose();
                            InitMute(chk.Content.ToString(), "GrpID_3");
                        }
                    }
                    foreach (var item in grp_Two)
                    {
                        if (item.Source.Equals(chk.Content.ToString()))
                        {
                            GroupTwoStackPanel.Children.Remove(item.StackPanel);
                            remove_preview(chk.Content.ToString(), m_previewGpTwo);
                            item.RecComms.Dispose();
                            item.RecStudio.Dispose();
                            InitMute(chk.Content.ToString(), "GrpID_3");
                        }
                    }
                }
                #endregion

                #region unchecked Group Four
                else if (Selected_Grp.Contains("GrpID_4"))
                {
                    // GrpID_4 branch, paired with receiver_Comms_four.
                    string query = "Update PublicSources set GrpID_4 = '" + false + "' where CommsSN = ('" + chk.Content?.ToString().Replace("'", "''") + "')";
                    db.fillTable(query);

                    receiver_Comms_four.BD_Group("GrpID_4", chk.Content.ToString(), false, null);

                    foreach (var item in grp_One)
                    {
                        if (item.Source.Equals(chk.Content.ToString()))
                        {
                            GroupOneStackPanel.Children.Remove(item.StackPanel);
                            remove_preview(chk.Content.ToString(), m_previewGpOne);
                            item.RecComms.Dispose();
                            item.RecStudio.Dispose();
                            InitMute(chk.Content.ToString(), "GrpID_4");
                        }
                    }
                    foreach (var item in grp_Two)
                    {
                        if (item.Source.Equals(chk.Content.ToString()))
                        {
                            GroupTwoStackPanel.Children.Remove(item.StackPanel);
                            remove_preview(chk.Content.ToString(), m_previewGpTwo);
                            item.RecComms.Dispose();
                            item.RecStudio.Dispose();
                            InitMute(chk.Content.ToString(), "GrpID_4");
                        }
                    }
                }
                #endregion

                #region unchecked Group Five
                else if (Selected_Grp.Contains("GrpID_5"))
                {
                    // GrpID_5 is the last test. A non-empty Selected_Grp that names none of the
                    // six groups passes every branch, and nothing is changed and no message is
                    // shown.
                    string query = "Update PublicSources set GrpID_5 = '" + false + "' where CommsSN = ('" + chk.Content?.ToString().Replace("'", "''") + "')";
                    db.fillTable(query);

                    receiver_Comms_five.BD_Group("GrpID_5", chk.Content.ToString(), false, null);

                    foreach (var item in grp_One)
                    {
                        if (item.Source.Equals(chk.Content.ToString()))
                        {
                            GroupOneStackPanel.Children.Remove(item.StackPanel);
                            remove_preview(chk.Content.ToString(), m_previewGpOne);
                            item.RecComms.Dispose();
                            item.RecStudio.Dispose();
                            InitMute(chk.Content.ToString(), "GrpID_5");
                        }
                    }
                    foreach (var item in grp_Two)
                    {
                        if (item.Source.Equals(chk.Content.ToString()))
                        {
                            GroupTwoStackPanel.Children.Remove(item.StackPanel);
                            remove_preview(chk.Content.ToString(), m_previewGpTwo);
                            item.RecComms.Dispose();
                            item.RecStudio.Dispose();
                            InitMute(chk.Content.ToString(), "GrpID_5");
                        }
                    }
                }
                #endregion
            }
            else
            {
                // ShowDialog is modal, so the handler waits here until the operator closes the
                // message.
                new FindSources.Messages { Message = { Content = "Select a Group to Add Source" } }.ShowDialog();
            }
            }
            catch
            {
                // The exception is discarded. The table is read again and DisplaySources redraws
                // from it, so the screen matches whatever the update left in the database.
                grps = db.checkIfSourceTableContainsData("PublicSources");
                DisplaySources(grps);
            }
           
        }

        /// <summary>
        /// Fills the edit list for the group named in Selected_Grp. A source is listed when it is
        /// already in that group, or when every other group column reads "False". Example, editing
        /// GrpID_0: a row with GrpID_0 'True' is listed. A row with all six columns 'False' is also
        /// listed. A row with only GrpID_3 'True' is not. A source that belongs to another group
        /// cannot be offered here until it is removed from that group.
        /// </summary>
        public void Selected_Group()
        {
            // Selected_Grp is checked with Contains, in order from GrpID_0 to GrpID_5, and only the
            // first match builds the list. When nothing matches, the list is left as it was.
            if (Selected_Grp.Contains("GrpID_0"))
            {
                // Each branch reads the table fresh before clearing lst. If the read throws, the
                // old list is still on screen.
                grps = db.checkIfSourceTableContainsData("PublicSources");
                lst.Items.Clear();
                foreach (var source in grps)
                {
                    // Contains matches text, so it works with the True/False strings written by
                    // the unchecked handler. Example, editing GrpID_0, a row with GrpID_0 'False'
                    // and GrpID_2 'True' fails both tests and is hidden.
                    if (source.GrpID_0.Contains("True") || (source.GrpID_1.Contains("False") && source.GrpID_2.Contains("False") && source.GrpID_3.Contains("False") && source.GrpID_4.Contains("False") && source.GrpID_5.Contains("False")))
                    {
                        // myItemList is replaced on every matching row. Each entry added to lst is
                        // its own one-element list, so the field ends up holding only the last
                        // row's list.
                        myItemList = new List<NDISource>()
                        {
                            new NDISource()
                            {
                                // itemText carries the CommsSN name, the same value the unchecked
                                // handler reads back from the checkbox Content and matches against
                                // CommsSN in the update.
                                itemText = source.CommsSN,
                                value =source.GrpID_0,
                            },
                        };
                        lst.Items.Add(myItemList);
                    }
                }
            }
            else if (Selected_Grp.Contains("GrpID_1"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                lst.Items.Clear();
                foreach (var source in grps)
                {
                    // Same filter for GrpID_1: the row is a member, or all five other columns read
                    // False.
                    if (source.GrpID_1.Contains("True") || (source.GrpID_0.Contains("False") && source.GrpID_2.Contains("False") && source.GrpID_3.Contains("False") && source.GrpID_4.Contains("False") && source.GrpID_5.Contains("False")))
                    {
                        myItemList = new List<NDISource>()
                        {
                            new NDISource()
                            {
                                itemText = source.CommsSN,
                                value =source.GrpID_1,
                            },
                        };
                        lst.Items.Add(myItemList);
                    }
                }
            }
            else if (Selected_Grp.Contains("GrpID_2"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                lst.Items.Clear();
                foreach (var source in grps)
                {
                    if (source.GrpID_2.Contains("True") || (source.GrpID_0.Contains("False") && source.GrpID_1.Contains("False") && source.GrpID_3.Contains("False") && source.GrpID_4.Contains("False") && source.GrpID_5.Contains("False")))
                    {
                        myItemList = new List<NDISource>()
                        {
                            new NDISource()
                            {
                                itemText = source.CommsSN,
                                value =source.GrpID_2,
                            },
                        };
                        lst.Items.Add(myItemList);
                    }
                }
            }
            else if (Selected_Grp.Contains("GrpID_3"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                lst.Items.Clear();
                foreach (var source in grps)
                {
                    if (source.GrpID_3.Contains("True") || (source.GrpID_0.Contains("False") && source.GrpID_1.Contains("False") && source.GrpID_2.Contains("False") && source.GrpID_4.Contains("False") && source.GrpID_5.Contains("False")))
                    {
                        myItemList = new List<NDISource>()
                        {
                            new NDISource()
                            {
                                itemText = source.CommsSN,
                                value =source.GrpID_3,
                            },
                        };
                        lst.Items.Add(myItemList);
                    }
                }
            }
            else if (Selected_Grp.Contains("GrpID_4"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                lst.Items.Clear();
                foreach (var source in grps)
                {
                    // GrpID_4 keeps the same filter, with GrpID_4 as the member column and the
                    // other five as the free test.
                    if (source.GrpID_4.Contains("True") || (source.GrpID_0.Contains("False") && source.GrpID_1.Contains("False") && source.GrpID_2.Contains("False") && source.GrpID_3.Contains("False") && source.GrpID_5.Contains("False")))
                    {
                    myItemList = new List<NDISource>()
                        {
                           new NDISource()
                           {
                              itemText = source.CommsSN,
                              value =source.GrpID_4,
                           },
                        };
                       lst.Items.Add(myItemList);
                    }
                }
            }
            else if (Selected_Grp.Contains("GrpID_5"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                lst.Items.Clear();
                foreach (var source in grps)
                {
                    // GrpID_5, the last branch, excludes rows where any of GrpID_0 to GrpID_4
                    // contains True, unless GrpID_5 itself does.
                    if (source.GrpID_5.Contains("True") || (source.GrpID_0.Contains("False") && source.GrpID_1.Contains("False") && source.GrpID_2.Contains("False") && source.GrpID_3.Contains("False") && source.GrpID_4.Contains("False")))
                    {
                        myItemList = new List<NDISource>()
                        {
                            new NDISource()
                            {
                                itemText = source.CommsSN,
                                value =source.GrpID_5,
                            },
                        };
                        lst.Items.Add(myItemList);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds GroupOneStackPanel from the group named in Grp_One, chosen by Contains from
        /// GrpID_0 to GrpID_5, first match only. If Grp_One names none of them, the panel,
        /// receivers and previews are left as they are.
        /// </summary>
        public void Selected_Group_One()
        {
            if (Grp_One.Contains("GrpID_0"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                // Clear_Rec disposes through bd_Comms and bd_Studio, so it must run before those
                // lists are cleared. Reversed, the old receivers would be dropped without being
                // disposed.
                Clear_Rec();
                bd_Comms.Clear();
                bd_Studio.Clear();
                GroupOneStackPanel.Children.Clear();
                // The panel and its previews are emptied together so no preview stays behind for a
                // panel that is gone.
                m_previewGpOne.Clear();
                foreach (var source in grps)
                {
                    // Only members are shown. Unlike the edit list, rows marked False in every
                    // column are left out.
                    if (source.GrpID_0.Contains("True"))
                    {
                        // GetStackPanelGroupOne gets the video name, the comms name, the group
                        // column name and the MixMinus value of the row, and returns the panel
                        // that is added below.
                        var stack = GetStackPanelGroupOne(source.VideoSN, source.CommsSN, "GrpID_0", source.MixMinus);
                        // A new ImageBrush is built for each panel, all drawing the same
                        // Resource_Background image.
                        stack.Background = new ImageBrush(Resource_Background);
                        GroupOneStackPanel.Children.Add(stack);
                    }
                }
            }
            else if (Grp_One.Contains("GrpID_1"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                Clear_Rec();
                bd_Comms.Clear();
                bd_Studio.Clear();
                GroupOneStackPanel.Children.Clear();
                m_previewGpOne.Clear();
                foreach (var source in grps)
                {
                    if (source.GrpID_1.Contains("True"))
                    {
                        var stack = GetStackPanelGroupOne(source.VideoSN, source.CommsSN, "GrpID_1", source.MixMinus);
                        stack.Background = new ImageBrush(Resource_Background);
                        GroupOneStackPanel.Children.Add(stack);
                    }
                }
            }
            else if (Grp_One.Contains("GrpID_2"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                Clear_Rec();
                bd_Comms.Clear();
                bd_Studio.Clear();
                GroupOneStackPanel.Children.Clear();
                m_previewGpOne.Clear();
                foreach (var source in grps)
                {
                    if (source.GrpID_2.Contains("True"))
                    {
                        var stack = GetStackPanelGroupOne(source.VideoSN, source.CommsSN, "GrpID_2", source.MixMinus);
                        stack.Background = new ImageBrush(Resource_Background);
                        GroupOneStackPanel.Children.Add(stack);
                    }
                }
            }
            else if (Grp_One.Contains("GrpID_3"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                Clear_Rec();
                bd_Comms.Clear();
                bd_Studio.Clear();
                GroupOneStackPanel.Children.Clear();
                m_previewGpOne.Clear();
                foreach (var source in grps)
                {
                    if (source.GrpID_3.Contains("True"))
                    {
                        var stack = GetStackPanelGroupOne(source.VideoSN, source.CommsSN, "GrpID_3", source.MixMinus);
                        stack.Background = new ImageBrush(Resource_Background);
                        GroupOneStackPanel.Children.Add(stack);
                    }
                }
            }
            else if (Grp_One.Contains("GrpID_4"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                Clear_Rec();
                bd_Comms.Clear();
                bd_Studio.Clear();
                GroupOneStackPanel.Children.Clear();
                m_previewGpOne.Clear();
                foreach (var source in grps)
                {
                    if (source.GrpID_4.Contains("True"))
                    {
                        var stack = GetStackPanelGroupOne(source.VideoSN, source.CommsSN, "GrpID_4", source.MixMinus);
                        stack.Background = new ImageBrush(Resource_Background);
                        GroupOneStackPanel.Children.Add(stack);
                    }
                }
            }
            else if (Grp_One.Contains("GrpID_5"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                Clear_Rec();
                bd_Comms.Clear();
                bd_Studio.Clear();
                GroupOneStackPanel.Children.Clear();
                m_previewGpOne.Clear();
                foreach (var source in grps)
                {
                    if (source.GrpID_5.Contains("True"))
                    {
                        var stack = GetStackPanelGroupOne(source.VideoSN, source.CommsSN, "GrpID_5", source.MixMinus);
                        stack.Background = new ImageBrush(Resource_Background);
                        GroupOneStackPanel.Children.Add(stack);
                    }
                }
            }
        }
        /// <summary>
        /// Mirror of Selected_Group_One for the second display, driven by Grp_Two. It uses
        /// Clear_Rec_Two, bd_Comms_two, bd_Studio_two, GroupTwoStackPanel and m_previewGpTwo, so
        /// rebuilding one display leaves the other alone.
        /// </summary>
        public void Selected_Group_Two()
        {
            if (Grp_Two.Contains("GrpID_0"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                // As in the first display, dispose through the lists before clearing them.
                Clear_Rec_Two();
                bd_Comms_two.Clear();
                bd_Studio_two.Clear();
                GroupTwoStackPanel.Children.Clear();
                m_previewGpTwo.Clear();
                foreach (var source in grps)
                {
                    if (source.GrpID_0.Contains("True"))
                    {
                        // GetStackPanelGroupTwo gets the same arguments as its group one
                        // counterpart and returns the panel that is added below.
                        var stack = GetStackPanelGroupTwo(source.VideoSN, source.CommsSN, "GrpID_0", source.MixMinus);
                        stack.Background = new ImageBrush(Resource_Background);
                        GroupTwoStackPanel.Children.Add(stack);
                    }
                }
            }
            else if (Grp_Two.Contains("GrpID_1"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                Clear_Rec_Two();
                bd_Comms_two.Clear();
                bd_Studio_two.Clear();
                GroupTwoStackPanel.Children.Clear();
                m_previewGpTwo.Clear();
                foreach (var source in grps)
                {
                    if (source.GrpID_1.Contains("True"))
                    {
                        var stack = GetStackPanelGroupTwo(source.VideoSN, source.CommsSN, "GrpID_1", source.MixMinus);
                        stack.Background = new ImageBrush(Resource_Background);
                        GroupTwoStackPanel.Children.Add(stack);
                    }
                }
            }
            else if (Grp_Two.Contains("GrpID_2"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                Clear_Rec_Two();
                bd_Comms_two.Clear();
                bd_Studio_two.Clear();
                GroupTwoStackPanel.Children.Clear();
                m_previewGpTwo.Clear();
                foreach (var source in grps)
                {
                    if (source.GrpID_2.Contains("True"))
                    {
                        var stack = GetStackPanelGroupTwo(source.VideoSN, source.CommsSN, "GrpID_2", source.MixMinus);
                        stack.Background = new ImageBrush(Resource_Background);
                        GroupTwoStackPanel.Children.Add(stack);
                    }
                }
            }
            else if (Grp_Two.Contains("GrpID_3"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                Clear_Rec_Two();
                bd_Comms_two.Clear();
                bd_Studio_two.Clear();
                GroupTwoStackPanel.Children.Clear();
                m_previewGpTwo.Clear();
                foreach (var source in grps)
                {
                    if (source.GrpID_3.Contains("True"))
                    {
                        var stack = GetStackPanelGroupTwo(source.VideoSN, source.CommsSN, "GrpID_3", source.MixMinus);
                        stack.Background = new ImageBrush(Resource_Background);
                        GroupTwoStackPanel.Children.Add(stack);
                    }
                }
            }
            else if (Grp_Two.Contains("GrpID_4"))
            {
                grps = db.checkIfSourceTableContainsData("PublicSources");
                Clear_Rec_Two();
                bd_Comms_two.Clear();
                bd_Studio_two.Clear();
                GroupTwoStackPanel.Children.Clear();
                m_previewGpTwo.Clear();
                foreach (var source in grps)
                {
                    if (source.GrpID_4.Contains("True"))
                    {
                        var stack = GetStackPanelGroupTwo(source.VideoSN, source.CommsSN, "GrpID_4", source.MixMinus);
                        stack.Background = new ImageBrush(Resource_Background);
                        GroupTwoStackPanel.Children.Add(stack);
                    }
                }
            }
            else if (Grp_Two.Contains("GrpID_5"))
            {
                // GrpID_5 is the last test. A Grp_Two naming no group changes nothing.
                grps = db.checkIfSourceTableContainsData("PublicSources");
                Clear_Rec_Two();
                bd_Comms_two.Clear();
                bd_Studio_two.Clear();
                GroupTwoStackPanel.Children.Clear();
                m_previewGpTwo.Clear();
                foreach (var source in grps)
                {
                    if (source.GrpID_5.Contains("True"))
                    {
                        var stack = GetStackPanelGroupTwo(source.VideoSN, source.CommsSN, "GrpID_5", source.MixMinus);
                        stack.Background = new ImageBrush(Resource_Background);
                        GroupTwoStackPanel.Children.Add(stack);
                    }
                }
            }
        }
        #region Misc Methods
        /// <summary>
        /// Disposes every receiver in bd_Comms and then every one in bd_Studio. The lists
        /// themselves are not emptied, so callers clear them afterwards, as Selected_Group_One
        /// does.
        /// </summary>
        public void Clear_Rec()
        {
            // On an empty list the loop is skipped and nothing is disposed.
            if (bd_Comms.Count != 0)
            {
                foreach (var item in bd_Comms)
                {
                    item.Dispose();
                }
            }
            if (bd_Studio.Count != 0)
            {
                foreach (var item in bd_Studio)
                {
                    item.Dispose();
                }
            }
        }

        /// <summary>
        /// Same as Clear_Rec, for the second display's lists bd_Comms_two and bd_Studio_two. It
        /// also leaves the lists filled for the caller to clear.
        /// </summary>
        public void Clear_Rec_Two()
        {
            if (bd_Comms_two.Count != 0)
            {
                foreach (var item in bd_Comms_two)
                {
                    item.Dispose();
                }
            }
            // Studio receivers are disposed after the comms ones, in the same order Clear_Rec
            // uses.
            if (bd_Studio_two.Count != 0)
            {
                foreach (var item in bd_Studio_two)
                {
                    item.Dispose();
                }
            }

        }        
        #endregion
        #endregion
    }
}
