/*
 * Reacts to two kinds of user input in the main window: clicks on group labels that choose the
 * groups held in Grp_One and Grp_Two, and ticks on source checkboxes that add a source to the
 * group being edited. Each click handler keeps its previous choice as the single entry of lstgpOne
 * or lstgpTwo. It clears the play flags on that group's receiver, records the new group, and calls
 * the nextSelected helpers, which raise flags on the new group's receiver according to the stored
 * talk and Dante mix strings; it then calls Selected_Group_One or Selected_Group_Two. The group
 * ids GrpID_0 to GrpID_5 map one to one onto receiver_Comms_zero to receiver_Comms_five, and each
 * receiver's mic_play flag is shared by both selections, so each handler checks the other
 * selection before clearing it. The checkbox handler enforces a six-source limit, writes the
 * membership to the PublicSources table, tells the group's receiver and adds panels to whichever
 * selection shows that group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using FindSources;
using Newtonsoft.Json;

namespace DradaVel
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Click handler for the first group selection. lstgpOne holds the previously chosen group
        /// as its only entry, and each later click swaps that entry for the new one after switching
        /// off the old group's flags. Example: with "GrpID_2" stored and a click on a block tagged
        /// "GrpID_4", receiver_Comms_two loses its GrpOne Dante flag, and also mic_play unless
        /// Grp_Two still shows GrpID_2. The list then holds "GrpID_4", and the helpers may raise
        /// flags on receiver_Comms_four.
        /// </summary>
        private void TextBlock_MouseDown_GroupOne(object sender, MouseButtonEventArgs e)
        {
            // The sender must be a TextBlock with a non-null Tag; otherwise mytxt or its Tag is
            // null and the next line throws before any state changes.
            TextBlock mytxt = sender as TextBlock;

            // Grp_One takes the new value at once, so from here the old choice is known only
            // through lstgpOne[0]; Grp_Two is the other selection, read as it stands.
            Grp_One = mytxt.Tag.ToString();

            // On the first click there is no previous group whose flags need clearing, so the
            // group is only recorded and the nextSelected helpers are not called for it.
            if (lstgpOne.Count == 0)
            {
                lstgpOne.Add(Grp_One);
            }
            else if (lstgpOne[0].Contains("GrpID_0"))
            {
                // mic_play on a receiver is written by both nextSelectedOne and nextSelectedTwo,
                // so it is cleared only when the second selection is empty or shows another group.
                // The GrpOne Dante flag belongs to this selection alone and is cleared on every
                // path.
                if (string.IsNullOrEmpty(Grp_Two))
                { 
                    receiver_Comms_zero.mic_play = false;
                    receiver_Comms_zero.Dante_mic_play_GrpOne = false;
                }
                else
                {
                    // Tests whether the old group string contains Grp_Two, meaning the group
                    // leaving this selection is still shown by the second one and must keep its
                    // mic_play.
                    if (!lstgpOne[0].Contains(Grp_Two))
                    {
                        receiver_Comms_zero.mic_play = false;
                        receiver_Comms_zero.Dante_mic_play_GrpOne = false;
                    }
                    else
                    {
                        receiver_Comms_zero.Dante_mic_play_GrpOne = false;

                    }
                }
                    

                // Removing before adding keeps lstgpOne at exactly one entry, so lstgpOne[0] is
                // always the current group when the next click arrives.
                lstgpOne.Remove(lstgpOne[0]);

                lstgpOne.Add(Grp_One);

                // Clearing happens before the helpers run, so clicking the same group again ends
                // with the helpers' result. Example: stored "GrpID_3" and a new click on GrpID_3
                // first drop receiver_Comms_three's flags, then set mic_play true only if
                // Grp_One_talk contains "off".
                nextSelectedOne(Grp_One);

                // The Dante helper is independent of the talk helper: each reads its own stored
                // string and sets its own flag.
                nextSelectedOne_DanteOne(Grp_One);
                


            }
            else if (lstgpOne[0].Contains("GrpID_1"))
            {
                // This branch and the ones after it repeat the GrpID_0 steps; only the receiver
                // object changes, from receiver_Comms_one to receiver_Comms_five.
                if (string.IsNullOrEmpty(Grp_Two)) { 
                    receiver_Comms_one.mic_play = false;
                    receiver_Comms_one.Dante_mic_play_GrpOne = false;
                }
                else
                {
                    if (!lstgpOne[0].Contains(Grp_Two))
                    {
                        receiver_Comms_one.mic_play = false;
                        receiver_Comms_one.Dante_mic_play_GrpOne = false;

                    }
                    else
                    {
                        receiver_Comms_one.Dante_mic_play_GrpOne = false;

                    }
                }
                   

                lstgpOne.Remove(lstgpOne[0]);

                lstgpOne.Add(Grp_One);

                nextSelectedOne(Grp_One);

                nextSelectedOne_DanteOne(Grp_One);
            }
            else if (lstgpOne[0].Contains("GrpID_2"))
            {
                if (string.IsNullOrEmpty(Grp_Two)) {
                    receiver_Comms_two.mic_play = false;
                    receiver_Comms_two.Dante_mic_play_GrpOne = false;
                }
                else
                {
                    if (!lstgpOne[0].Contains(Grp_Two))
                    {
                        receiver_Comms_two.mic_play = false;
                        receiver_Comms_two.Dante_mic_play_GrpOne = false;

                    }
                    else
                    {
                        receiver_Comms_two.Dante_mic_play_GrpOne = false;

                    }
                }
                  

                lstgpOne.Remove(lstgpOne[0]);

                lstgpOne.Add(Grp_One);

                nextSelectedOne(Grp_One);

                nextSelectedOne_DanteOne(Grp_One);
            }

            else if (lstgpOne[0].Contains("GrpID_3"))
            {
                if (string.IsNullOrEmpty(Grp_Two)) { 
                    receiver_Comms_three.mic_play = false;
                    receiver_Comms_three.Dante_mic_play_GrpOne = false;
                }
                else
                {
                    if (!lstgpOne[0].Contains(Grp_Two))
                    {
                        receiver_Comms_three.mic_play = false;
                        receiver_Comms_three.Dante_mic_play_GrpOne = false;

                    }
                    else
                    {
                        receiver_Comms_three.Dante_mic_play_GrpOne = false;

                    }
                }
                   

                lstgpOne.Remove(lstgpOne[0]);

                lstgpOne.Add(Grp_One);

                nextSelectedOne(Grp_One);

                nextSelectedOne_DanteOne(Grp_One);
            }

            else if (lstgpOne[0].Contains("GrpID_4"))
            {
                if (string.IsNullOrEmpty(Grp_Two)) { 
                    receiver_Comms_four.mic_play = false;
                    receiver_Comms_four.Dante_mic_play_GrpOne = false;
                }
                else
                {
                    if (!lstgpOne[0].Contains(Grp_Two))
                    {
                        receiver_Comms_four.mic_play = false;
                        receiver_Comms_four.Dante_mic_play_GrpOne = false;

                    }
                    else
                    {
                        receiver_Comms_four.Dante_mic_play_GrpOne = false;

                    }
                }
                   

                lstgpOne.Remove(lstgpOne[0]);

                lstgpOne.Add(Grp_One);

                nextSelectedOne(Grp_One);

                nextSelectedOne_DanteOne(Grp_One);
            }

            else if (lstgpOne[0].Contains("GrpID_5"))
            {
                if (string.IsNullOrEmpty(Grp_Two)) { 
                    receiver_Comms_five.mic_play = false;
                    receiver_Comms_five.Dante_mic_play_GrpOne = false;
                }
                else
                {
                    if (!lstgpOne[0].Contains(Grp_Two))
                    {
                        receiver_Comms_five.mic_play = false;
                        receiver_Comms_five.Dante_mic_play_GrpOne = false;

                    }
                    else
                    {
                        receiver_Comms_five.Dante_mic_play_GrpOne = false;

                    }
                }
                   

                lstgpOne.Remove(lstgpOne[0]);

                lstgpOne.Add(Grp_One);

                nextSelectedOne(Grp_One);

                nextSelectedOne_DanteOne(Grp_One);
            }
            // Runs after every click, including the first one. It also runs when the stored entry
            // matched none of the six ids, in which case lstgpOne keeps its old entry and no flags
            // change.
            Selected_Group_One();
        }

        /// <summary>
        /// Raises the GrpOne Dante flag on grp's receiver, but only when Grp_One_Dante_Mix is
        /// non-empty and contains "off". The ids are tested from GrpID_0 to GrpID_5 and the first
        /// match returns. An id outside the six, or a mix string without "off", changes nothing.
        /// This method only ever sets the flag to true; clearing is left to the click handlers.
        /// </summary>
        public void nextSelectedOne_DanteOne(string grp)
        {

            // A null or empty mix string skips every branch, so the Contains calls below never run
            // on a null.
            if (!String.IsNullOrEmpty(Grp_One_Dante_Mix))
            {
                if (grp.Contains("GrpID_0") && Grp_One_Dante_Mix.Contains("off"))
                {
                    receiver_Comms_zero.Dante_mic_play_GrpOne = true;
                    return;
                }
                else if (grp.Contains("GrpID_1") && Grp_One_Dante_Mix.Contains("off"))
                {
                    receiver_Comms_one.Dante_mic_play_GrpOne = true;
                    return;
                }
                else if (grp.Contains("GrpID_2") && Grp_One_Dante_Mix.Contains("off"))
                {
                    receiver_Comms_two.Dante_mic_play_GrpOne = true;
                    return;
                }

                else if (grp.Contains("GrpID_3") && Grp_One_Dante_Mix.Contains("off"))
                {
                    receiver_Comms_three.Dante_mic_play_GrpOne = true;
                    return;
                }
                else if (grp.Contains("GrpID_4") && Grp_One_Dante_Mix.Contains("off"))
                {
                    receiver_Comms_four.Dante_mic_play_GrpOne = true;
                    return;
                }
                else if (grp.Contains("GrpID_5") && Grp_One_Dante_Mix.Contains("off"))
                {
                    receiver_Comms_five.Dante_mic_play_GrpOne = true;
                    return;
                }

            }
        }

        /// <summary>
        /// Counterpart of nextSelectedOne_DanteOne for the second selection: it reads
        /// Grp_Two_Dante_Mix and sets only Dante_mic_play_Grptwo. The GrpOne flag on the same
        /// receiver is left as it is, so one receiver can carry both Dante flags.
        /// </summary>
        public void nextSelectedTwo_DanteTwo(string grp)
        {

            if (!String.IsNullOrEmpty(Grp_Two_Dante_Mix))
            {
                 if (grp.Contains("GrpID_0") && Grp_Two_Dante_Mix.Contains("off"))
                {
                    receiver_Comms_zero.Dante_mic_play_Grptwo = true;
                    return;
                }
                else if (grp.Contains("GrpID_1") && Grp_Two_Dante_Mix.Contains("off"))
                {
                    receiver_Comms_one.Dante_mic_play_Grptwo = true;
                    return;
                }
                else if (grp.Contains("GrpID_2") && Grp_Two_Dante_Mix.Contains("off"))
                {
                    receiver_Comms_two.Dante_mic_play_Grptwo = true;
                    return;
                }

                else if (grp.Contains("GrpID_3") && Grp_Two_Dante_Mix.Contains("off"))
                {
                    receiver_Comms_three.Dante_mic_play_Grptwo = true;
                    return;
                }
                else if (grp.Contains("GrpID_4") && Grp_Two_Dante_Mix.Contains("off"))
                {
                    receiver_Comms_four.Dante_mic_play_Grptwo = true;
                    return;
                }
                else if (grp.Contains("GrpID_5") && Grp_Two_Dante_Mix.Contains("off"))
                {
                    receiver_Comms_five.Dante_mic_play_Grptwo = true;
                    return;
                }

            }
        }

        /// <summary>
        /// Sets mic_play on grp's receiver when Grp_One_talk is non-empty and contains "off",
        /// testing the ids in order and stopping at the first match. nextSelectedTwo writes the
        /// same flag, so a group shown in both selections can have it raised by either talk string.
        /// </summary>
        public void nextSelectedOne(string grp)
        {

            // A null or empty talk string leaves every receiver untouched.
            if (!String.IsNullOrEmpty(Grp_One_talk))
            {
                if (grp.Contains("GrpID_0") && Grp_One_talk.Contains("off"))
                {
                    receiver_Comms_zero.mic_play = true;
                    return;
                }
                else if (grp.Contains("GrpID_1") && Grp_One_talk.Contains("off"))
                {
                    receiver_Comms_one.mic_play = true;
                    return;
                }
                else if (grp.Contains("GrpID_2") && Grp_One_talk.Contains("off"))
                {
                    receiver_Comms_two.mic_play = true;
                    return;
                }

                else if (grp.Contains("GrpID_3") && Grp_One_talk.Contains("off"))
                {
                    receiver_Comms_three.mic_play = true;
                    return;
                }
                else if (grp.Contains("GrpID_4") && Grp_One_talk.Contains("off"))
                {
                    receiver_Comms_four.mic_play = true;
                    return;
                }
                else if (grp.Contains("GrpID_5") && Grp_One_talk.Contains("off"))
                {
                    receiver_Comms_five.mic_play = true;
                    return;
                }
                      
            }
        }

        /// <summary>
        /// Same steps as nextSelectedOne but keyed by Grp_Two_talk. Because both helpers write
        /// mic_play, the flag alone does not tell which selection raised it, and the click handlers
        /// check the other selection before clearing it.
        /// </summary>
        public void nextSelectedTwo(string grp)
        {

            if (!String.IsNullOrEmpty(Grp_Two_talk))
            {
                if (grp.Contains("GrpID_0") && Grp_Two_talk.Contains("off"))
                {
                    receiver_Comms_zero.mic_play = true;
                    return;
                }
                else if (grp.Contains("GrpID_1") && Grp_Two_talk.Contains("off"))
                {
                    receiver_Comms_one.mic_play = true;
                    return;
                }
                else if (grp.Contains("GrpID_2") && Grp_Two_talk.Contains("off"))
                {
                    receiver_Comms_two.mic_play = true;
                    return;
                }

                else if (grp.Contains("GrpID_3") && Grp_Two_talk.Contains("off"))
                {
                    receiver_Comms_three.mic_play = true;
                    return;
                }
                else if (grp.Contains("GrpID_4") && Grp_Two_talk.Contains("off"))
                {
                    receiver_Comms_four.mic_play = true;
                    return;
                }
                else if (grp.Contains("GrpID_5") && Grp_Two_talk.Contains("off"))
                {
                    receiver_Comms_five.mic_play = true;
                    return;
                }
                      
            }
        }

        /// <summary>
        /// Click handler for the second group selection, the mirror of
        /// TextBlock_MouseDown_GroupOne. It works on lstgpTwo, Grp_Two, the Grptwo Dante flag and
        /// the nextSelectedTwo helpers, and treats Grp_One as the other selection that may still
        /// need the shared mic_play.
        /// </summary>
        private void TextBlock_MouseDown_GroupTwo(object sender, MouseButtonEventArgs e)
        {
            // The sender must be a TextBlock whose Tag is set; a different sender or a null Tag
            // makes the next line throw.
            TextBlock mytxt = sender as TextBlock;

            Grp_Two = mytxt.Tag.ToString();


            // The first click only records the group; the helpers run only when an older entry is
            // replaced.
            if (lstgpTwo.Count == 0)
            {
                lstgpTwo.Add(Grp_Two);
            }
            else if (lstgpTwo[0].Contains("GrpID_0"))
            {
                // mic_play is kept only while the first selection is non-empty and its group is
                // contained in the old entry; the Grptwo Dante flag is dropped on every path.
                if (string.IsNullOrEmpty(Grp_One))
                {
                    receiver_Comms_zero.mic_play = false;
                    receiver_Comms_zero.Dante_mic_play_Grptwo = false;
                }
                else
                {
                    if (!lstgpTwo[0].Contains(Grp_One))
                    {
                        receiver_Comms_zero.mic_play = false;
                        receiver_Comms_zero.Dante_mic_play_Grptwo = false;
                    }
                    else
                    {
                        receiver_Comms_zero.Dante_mic_play_Grptwo = false;

                    }
                }
                    

                // Keeps lstgpTwo at a single entry, so the next click compares against the group
                // chosen now.
                lstgpTwo.Remove(lstgpTwo[0]);

                lstgpTwo.Add(Grp_Two);

                // The new group's flags are raised only after the old group's flags were cleared
                // above. This order lets a re-click on the same group end in the state the helpers
                // choose.
                nextSelectedTwo(Grp_Two);

                nextSelectedTwo_DanteTwo(Grp_Two);
            }
            else if (lstgpTwo[0].Contains("GrpID_1"))
            {
                if (string.IsNullOrEmpty(Grp_One))
                {
                    receiver_Comms_one.mic_play = false;
                    receiver_Comms_one.Dante_mic_play_Grptwo = false;
                }
                else
                {
                    if (!lstgpTwo[0].Contains(Grp_One))
                    {
                        receiver_Comms_one.mic_play = false;
                        receiver_Comms_one.Dante_mic_play_Grptwo = false;
                    }
                    else
                    {
                        receiver_Comms_one.Dante_mic_play_Grptwo = false;

                    }
                }
                    

                lstgpTwo.Remove(lstgpTwo[0]);

                lstgpTwo.Add(Grp_Two);

                nextSelectedTwo(Grp_Two);

                nextSelectedTwo_DanteTwo(Grp_Two);
            }
            else if (lstgpTwo[0].Contains("GrpID_2"))
            {
                if (string.IsNullOrEmpty(Grp_One))
                {
                    receiver_Comms_two.mic_play = false;
                    receiver_Comms_two.Dante_mic_play_Grptwo = false;
                }
                else
                {
                    if (!lstgpTwo[0].Contains(Grp_One))
                    {
                        receiver_Comms_two.mic_play = false;
                        receiver_Comms_two.Dante_mic_play_Grptwo = false;
                    }
                    else
                    {
                        receiver_Comms_two.Dante_mic_play_Grptwo = false;

                    }
                }
                   

                lstgpTwo.Remove(lstgpTwo[0]);

                lstgpTwo.Add(Grp_Two);

                nextSelectedTwo(Grp_Two);

                nextSelectedTwo_DanteTwo(Grp_Two);
            }
            else if (lstgpTwo[0].Contains("GrpID_3"))
            {
                if (string.IsNullOrEmpty(Grp_One))
                {
                    receiver_Comms_three.mic_play = false;
                    receiver_Comms_three.Dante_mic_play_Grptwo = false;
                }
                else
                {
                    if (!lstgpTwo[0].Contains(Grp_One))
                    {
                        receiver_Comms_three.mic_play = false;
                        receiver_Comms_three.Dante_mic_play_Grptwo = false;
                    }
                    else
                    {
                        receiver_Comms_three.Dante_mic_play_Grptwo = false;

                    }
                }
                   

                lstgpTwo.Remove(lstgpTwo[0]);

                lstgpTwo.Add(Grp_Two);

                nextSelectedTwo(Grp_Two);

                nextSelectedTwo_DanteTwo(Grp_Two);
            }
            else if (lstgpTwo[0].Contains("GrpID_4"))
            {
                if (string.IsNullOrEmpty(Grp_One))
                {
                    receiver_Comms_four.mic_play = false;
                    receiver_Comms_four.Dante_mic_play_Grptwo = false;
                }
                else
                {
                    if (!lstgpTwo[0].Contains(Grp_One))
                    {
                        receiver_Comms_four.mic_play = false;
                        receiver_Comms_four.Dante_mic_play_Grptwo = false;
                    }
                    else
                    {
                        receiver_Comms_four.Dante_mic_play_Grptwo = false;

                    }
                }
                   

                lstgpTwo.Remove(lstgpTwo[0]);

                lstgpTwo.Add(Grp_Two);

                nextSelectedTwo(Grp_Two);

                nextSelectedTwo_DanteTwo(Grp_Two);
            }
            else if (lstgpTwo[0].Contains("GrpID_5"))
            {
                if (string.IsNullOrEmpty(Grp_One))
                {
                    receiver_Comms_five.mic_play = false;
                    receiver_Comms_five.Dante_mic_play_Grptwo = false;
                }
                else
                {
                    if (!lstgpTwo[0].Contains(Grp_One))
                    {
                        receiver_Comms_five.mic_play = false;
                        receiver_Comms_five.Dante_mic_play_Grptwo = false;
                    }
                    else
                    {
                        receiver_Comms_five.Dante_mic_play_Grptwo = false;

                    }
                }
                   

                lstgpTwo.Remove(lstgpTwo[0]);

                lstgpTwo.Add(Grp_Two);

                nextSelectedTwo(Grp_Two);

                nextSelectedTwo_DanteTwo(Grp_Two);
            }
            // Runs on every click, whether or not lstgpTwo changed.
            Selected_Group_Two();
        }

        /// <summary>
        /// Drops every entry whose Source equals sourceName, so duplicates all go. An empty list,
        /// or a name with no match, leaves the list unchanged. The list passed in is modified in
        /// place and nothing is returned.
        /// </summary>
        public void remove_preview(string sourceName, List<ReceiveViewBorder> list_preview)
        {
            // Walks from the end, so a RemoveAt never shifts an entry that is still to be compared.
            for (int h = list_preview.Count - 1; h >= 0; h--)
            {
                if (list_preview[h].Source.Equals(sourceName))
                {

                    list_preview.RemoveAt(h);
                }
            }
        }

        /// <summary>
        /// Checked handler for a source checkbox in the group editor. Selected_Grp names the group being
        /// edited. The checkbox Content is the source name, which is used both as the database key
        /// (CommsSN) and as the receiver and panel identifier.
        /// </summary>
        private void chkItem_Checked(object sender, RoutedEventArgs e)
        {
            // This direct cast sits outside the try. A sender that is not a CheckBox throws
            // InvalidCastException here rather than reaching the catch below.
            CheckBox chk = (CheckBox)sender;
            // Drawing the list ticks the saved members through the binding before the box is
            // loaded; only a tick by hand adds a source.
            if (!chk.IsLoaded)
            {
                return;
            }
            // Any exception inside the try is handled by the catch, which unchecks the box and
            // redraws the list. This includes the NullReferenceException from
            // Selected_Grp.Contains when Selected_Grp is null.
            try
            {
                // Selected_Grp chooses the branch. A value that contains none of the six ids does
                // nothing and leaves the box ticked.
                if (Selected_Grp.Contains("GrpID_0"))
                {
                    // The member count is read before this source is written, so it is the
                    // membership as it stands. Example: 5 members gives 5 > 5 false, and the
                    // source becomes the sixth; 6 members gives true and the tick is undone.
                    // Through this path a group therefore ends with at most 6 sources.
                    if (db.checkIfReceiveGroup("GrpID_0").Count() > 5)
                    {
                        // The tick is reset before the dialog opens, so the box is already cleared
                        // while the modal message is shown.
                        chk.IsChecked = false;

                        Messages message = new Messages();
                        message.Message.Content = "Maximum 6 sources in a Group";
                        // ShowDialog is modal, so the return below runs only after the message
                        // window is closed.
                        message.ShowDialog();

                        return;

                    }

                    chk.IsChecked = true;

                    // Writes the text "True", from true.ToString(), into this group's column for
                    // the row whose CommsSN is the source name. Single quotes in the name are
                    // doubled so they stay inside the SQL string literal; for example Cam'A is
                    // written as 'Cam''A'.
                    string fillTable = "Update PublicSources set GrpID_0 = '" + true.ToString() + "' where CommsSN = ('" + chk.Content?.ToString().Replace("'", "''") + "')";
                    // The table is updated before the receiver and the panels. If a later step
                    // throws, this row keeps its new value, and the catch redraws the list from
                    // the table.
                    db.fillTable(fillTable);
                    // Passes the group id, the source name and true to the receiver paired with
                    // GrpID_0.
                    receiver_Comms_zero.BD_Group("GrpID_0", chk.Content.ToString(), true);

                    // A panel is added only when a selection currently shows the group being
                    // edited. If both selections show it, one panel is built for each and InitMute
                    // runs twice for the same source and group.
                    if (Grp_One != null)
                    {
                        if (Grp_One.Contains("GrpID_0"))
                        {
                            // The panel is built from the result of db.Video_Src for the source
                            // name, the name itself, the group id and the string "False", and it
                            // takes Resource_Background as its background.
                            StackPanel stackPanel = GetStackPanelGroupOne(db.Video_Src(chk.Content.ToString()), chk.Content.ToString(), "GrpID_0", "False");
                            stackPanel.Background = new ImageBrush(Resource_Background);

                            GroupOneStackPanel.Children.Add(stackPanel);

                            // InitMute runs after the panel has been added to GroupOneStackPanel,
                            // with the same source name and group id.
                            InitMute(chk.Content.ToString(), "GrpID_0");
                        }
                    }

                    if (Grp_Two != null)
                    {
                        if (Grp_Two.Contains("GrpID_0"))
                        {
                            StackPanel stackPanel = GetStackPanelGroupTwo(db.Video_Src(chk.Content.ToString()), chk.Content.ToString(), "GrpID_0", "False");

                            stackPanel.Background = new ImageBrush(Resource_Background);
                            GroupTwoStackPanel.Children.Add(stackPanel);

                            InitMute(chk.Content.ToString(), "GrpID_0");

                        }
                    }
                }

                else if (Selected_Grp.Contains("GrpID_1"))
                {
                    // The GrpID_1 to GrpID_5 branches repeat the GrpID_0 steps with their own
                    // column and receiver. Unlike GrpID_0, they do not set IsChecked again after
                    // the limit check.
                    if (db.checkIfReceiveGroup("GrpID_1").Count() > 5)
                    {
                        chk.IsChecked = false;

                        Messages message = new Messages();
                        message.Message.Content = "Maximum 6 sources in a Group";
                        message.ShowDialog();

                        return;

                    }

                    string fillTable = "Update PublicSources set GrpID_1 = '" + true.ToString() + "' where CommsSN = ('" + chk.Content?.ToString().Replace("'", "''") + "')";
                    db.fillTable(fillTable);
                    // Passes the group id, the source name and true to the receiver paired with
                    // GrpID_1, after the table row has been updated.
                    receiver_Comms_one.BD_Group("GrpID_1", chk.Content.ToString(), true);

                    if (Grp_One != null)
                    {
                        if (Grp_One.Contains("GrpID_1"))
                        {
                            StackPanel stackPanel = GetStackPanelGroupOne(db.Video_Src(chk.Content.ToString()), chk.Content.ToString(), "GrpID_1", "False");

                            stackPanel.Background = new ImageBrush(Resource_Background);
                            GroupOneStackPanel.Children.Add(stackPanel);

                            InitMute(chk.Content.ToString(), "GrpID_1");
                        }
                    }

                    if (Grp_Two != null)
                    {
                        if (Grp_Two.Contains("GrpID_1"))
                        {
                            StackPanel stackPanel = GetStackPanelGroupTwo(db.Video_Src(chk.Content.ToString()), chk.Content.ToString(), "GrpID_1", "False");

                            stackPanel.Background = new ImageBrush(Resource_Background);
                            GroupTwoStackPanel.Children.Add(stackPanel);

                            InitMute(chk.Content.ToString(), "GrpID_1");

                        }
                    }
                }

                else if (Selected_Grp.Contains("GrpID_2"))
                {
                    if (db.checkIfReceiveGroup("GrpID_2").Count() > 5)
                    {
                        chk.IsChecked = false;

                        Messages message = new Messages();
                        message.Message.Content = "Maximum 6 sources in a Group";
                        message.ShowDialog();

                        return;

                    }

                    string fillTable = "Update PublicSources set GrpID_2 = '" + true.ToString() + "' where CommsSN = ('" + chk.Content?.ToString().Replace("'", "''") + "')";
                    db.fillTable(fillTable);
                    // Passes the group id, the source name and true to the receiver paired with
                    // GrpID_2, after the table row has been updated.
                    receiver_Comms_two.BD_Group("GrpID_2", chk.Content.ToString(), true);

                    if (Grp_One != null)
                    {
                        if (Grp_One.Contains("GrpID_2"))
                        {
                            StackPanel stackPanel = GetStackPanelGroupOne(db.Video_Src(chk.Content.ToString()), chk.Content.ToString(), "GrpID_2", "False");

                            stackPanel.Background = new ImageBrush(Resource_Background);
                            GroupOneStackPanel.Children.Add(stackPanel);

                            InitMute(chk.Content.ToString(), "GrpID_2");
                        }
                    }

                    if (Grp_Two != null)
                    {
                        if (Grp_Two.Contains("GrpID_2"))
                        {
                            StackPanel stackPanel = GetStackPanelGroupTwo(db.Video_Src(chk.Content.ToString()), chk.Content.ToString(), "GrpID_2", "False");

                            stackPanel.Background = new ImageBrush(Resource_Background);
                            GroupTwoStackPanel.Children.Add(stackPanel);

                            InitMute(chk.Content.ToString(), "GrpID_2");

                        }
                    }
                }

                else if (Selected_Grp.Contains("GrpID_3"))
                {
                    if (db.checkIfReceiveGroup("GrpID_3").Count() > 5)
                    {
                        chk.IsChecked = false;

                        Messages message = new Messages();
                        message.Message.Content = "Maximum 6 sources in a Group";
                        message.ShowDialog();

                        return;

                    }

                    string fillTable = "Update PublicSources set GrpID_3 = '" + true.ToString() + "' where CommsSN = ('" + chk.Content?.ToString().Replace("'", "''") + "')";
                    db.fillTable(fillTable);
                    // Passes the group id, the source name and true to the receiver paired with
                    // GrpID_3, after the table row has been updated.
                    receiver_Comms_three.BD_Group("GrpID_3", chk.Content.ToString(), true);

                    if (Grp_One != null)
                    {
                        if (Grp_One.Contains("GrpID_3"))
                        {
                            StackPanel stackPanel = GetStackPanelGroupOne(db.Video_Src(chk.Content.ToString()), chk.Content.ToString(), "GrpID_3", "False");
                            stackPanel.Background = new ImageBrush(Resource_Background);
                            GroupOneStackPanel.Children.Add(stackPanel);

                            InitMute(chk.Content.ToString(), "GrpID_3");
                        }
                    }

                    if (Grp_Two != null)
                    {
                        if (Grp_Two.Contains("GrpID_3"))
                        {
                            StackPanel stackPanel = GetStackPanelGroupTwo(db.Video_Src(chk.Content.ToString()), chk.Content.ToString(), "GrpID_3", "False");

                            stackPanel.Background = new ImageBrush(Resource_Background);
                            GroupTwoStackPanel.Children.Add(stackPanel);

                            InitMute(chk.Content.ToString(), "GrpID_3");

                        }
                    }
                }
                else if (Selected_Grp.Contains("GrpID_4"))
                {
                    if (db.checkIfReceiveGroup("GrpID_4").Count() > 5)
                    {
                        chk.IsChecked = false;

                        Messages message = new Messages();
                        message.Message.Content = "Maximum 6 sources in a Group";
                        message.ShowDialog();

                        return;

                    }

                    string fillTable = "Update PublicSources set GrpID_4 = '" + true.ToString() + "' where CommsSN = ('" + chk.Content?.ToString().Replace("'", "''") + "')";
                    db.fillTable(fillTable);
                    // Passes the group id, the source name and true to the receiver paired with
                    // GrpID_4, after the table row has been updated.
                    receiver_Comms_four.BD_Group("GrpID_4", chk.Content.ToString(), true);

                    if (Grp_One != null)
                    {
                        if (Grp_One.Contains("GrpID_4"))
                        {
                            StackPanel stackPanel = GetStackPanelGroupOne(db.Video_Src(chk.Content.ToString()), chk.Content.ToString(), "GrpID_4", "False");
                            stackPanel.Background = new ImageBrush(Resource_Background);
                            GroupOneStackPanel.Children.Add(stackPanel);

                            InitMute(chk.Content.ToString(), "GrpID_4");
                        }
                    }

                    if (Grp_Two != null)
                    {
                        if (Grp_Two.Contains("GrpID_4"))
                        {
                            StackPanel stackPanel = GetStackPanelGroupTwo(db.Video_Src(chk.Content.ToString()), chk.Content.ToString(), "GrpID_4", "False");

                            stackPanel.Background = new ImageBrush(Resource_Background);
                            GroupTwoStackPanel.Children.Add(stackPanel);

                            InitMute(chk.Content.ToString(), "GrpID_4");

                        }
                    }
                }
                else if (Selected_Grp.Contains("GrpID_5"))
                {
                    if (db.checkIfReceiveGroup("GrpID_5").Count() > 5)
                    {
                        chk.IsChecked = false;

                        Messages message = new Messages();
                        message.Message.Content = "Maximum 6 sources in a Group";
                        message.ShowDialog();

                        return;

                    }

                    string fillTable = "Update PublicSources set GrpID_5 = '" + true.ToString() + "' where CommsSN = ('" + chk.Content?.ToString().Replace("'", "''") + "')";
                    db.fillTable(fillTable);
                    // Passes the group id, the source name and true to the receiver paired with
                    // GrpID_5, after the table row has been updated.
                    receiver_Comms_five.BD_Group("GrpID_5", chk.Content.ToString(), true);

                    if (Grp_One != null)
                    {
                        if (Grp_One.Contains("GrpID_5"))
                        {
                            StackPanel stackPanel = GetStackPanelGroupOne(db.Video_Src(chk.Content.ToString()), chk.Content.ToString(), "GrpID_5", "False");
                            stackPanel.Background = new ImageBrush(Resource_Background);
                            GroupOneStackPanel.Children.Add(stackPanel);

                            InitMute(chk.Content.ToString(), "GrpID_5");
                        }
                    }

                    if (Grp_Two != null)
                    {
                        if (Grp_Two.Contains("GrpID_5"))
                        {
                            StackPanel stackPanel = GetStackPanelGroupTwo(db.Video_Src(chk.Content.ToString()), chk.Content.ToString(), "GrpID_5", "False");

                            stackPanel.Background = new ImageBrush(Resource_Background);
                            GroupTwoStackPanel.Children.Add(stackPanel);

                            InitMute(chk.Content.ToString(), "GrpID_5");

                        }
                    }
                }
            }
            catch (Exception x)
            {
                // The exception text goes only to the console. The user sees the fixed "Please
                // Select a Group" message whatever the cause was.
                Console.WriteLine(x.Message);

                // Clears the tick so the box does not show a source as added when the handler
                // failed.
                chk.IsChecked = false;

                Messages message = new Messages();
                message.Message.Content = "Please Select a Group";
                message.ShowDialog();

                // Reloads the sources from the PublicSources table and redraws them. The boxes
                // then match the stored state, including any UPDATE that ran before the exception.
                grps = db.checkIfSourceTableContainsData("PublicSources");

                DisplaySources(grps);

            }
        }


    }
}
