/*
 * Handles clicks and touches on the per-source tiles and the source menu that the main window
 * builds at run time. In each tile's inner grid, the headset and speaker icons act as a linked
 * pair. Each handler flips its own icon between the white and green images, finds its sibling
 * control by walking the group panel's stack panels and grids, and passes it the new state. Group
 * icons and the InitMute/InitUnMute helpers send a host name to one of six comms receivers, chosen
 * by the group id text, and the group icon also writes the MixMinus flag to PublicSources. Opening
 * and closing the source menu shares a skip flag with the window's own click handler.
 */
using NewTek.NDI.WPF;
using System;
using System.Windows.Media;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Data.SQLite;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Security.Cryptography;
using System.Windows.Media.Animation;

namespace DradaVel
{
    public partial class MainWindow
    {
        // This partial class handles the events of dynamically created WPF controls

        private void HeadsetImage_Mouse(object sender, MouseButtonEventArgs e)
        {
            // Only AudioChannel senders are handled; a click from any other sender does nothing.
            if (sender is AudioChannel headsetImage)
            {
                // The source is read before anything changes, so the white/green test below sees
                // the state from before this click.
                ImageSource src = headsetImage.Source;

                // get all stack panels in the grid
                var stackPanels = GroupTwoStackPanel.Children.Cast<UIElement>().Where(element => element is StackPanel).Select(element => element as StackPanel).ToList();

                // find the grid holding the clicked image
                var imgBtnGrd = stackPanels.SelectMany(panel => panel.Children.Cast<UIElement>(), (panel, child) => new { panel, child }).Where(panelChild => panelChild.child is Grid).SelectMany(panelChild => ((Grid)panelChild.child).Children.Cast<UIElement>(), (panelChild, subChild) => new { panelChild, subChild }).Where(gridChild => gridChild.subChild is Grid).SelectMany(gridChild => ((Grid)gridChild.subChild).Children.Cast<UIElement>(), (gridChild, img) => new { gridChild, img }).Where(imgItem => imgItem.img is AudioChannel && imgItem.img == headsetImage).Select(imgItem => imgItem.gridChild.subChild as Grid).FirstOrDefault();

                // The search goes exactly three levels deep (stack panel, its Grid children, their
                // Grid children) and returns the inner grid that holds the clicked AudioChannel;
                // the speaker VolumeImage is then taken from that same inner grid, so the two
                // icons of one tile stay paired.
                VolumeImage groupImg = imgBtnGrd.Children.Cast<UIElement>().Where(ue => ue is VolumeImage).Select(ue => ue as VolumeImage).FirstOrDefault();

                // This is a reference comparison with the shared resource, so any source other
                // than the exact white headset image counts as selected and is switched back to
                // white.
                if (src == Resource_Icon_Headset_White)
                {
                    headsetImage.Source = Resource_Icon_Headset_Green;
                    // Going from white to green selects the comms audio path.
                    headsetImage.audioToMeldeFenComms();
                }
                else
                {
                    headsetImage.Source = Resource_Icon_Headset_White;
                    // Going back to white selects the normal audio path.
                    headsetImage.audioToMeldeFenAudio();
                }

                // The speaker icon is told which path is now active, so its state follows the
                // headset toggle.
                groupImg.Switch(headsetImage.IsCommsSelected());

                // now set the volume
                var ndi = headsetImage.GetSelectedAudio();
                // GetSelectedAudio may return null, and then the volume is left as it is;
                // otherwise the selection is cast to ReceiveView and its volume is set to 0.01.
                if (ndi != null)
                {
                    this.setNdiReceiveViewerVolume((ReceiveView)ndi, 0.01);
                }
            }
        }


        // to suppress touch based manipulation of sliders etc
        private void SizeSlider_TouchDown(object sender, TouchEventArgs e)
        {
            // Marking the event handled stops controls further along the route that don't listen
            // for handled events from acting on it.
            e.Handled = true;
        }

        /// <summary>
        /// Does the same for the other touch events wired to this handler.
        /// </summary>
        private void SizeSlider_Touch(object sender, TouchEventArgs e)
        {
            e.Handled = true;
        }

        // handle group buttons
        public void InitUnMute(string HostName, string Grp)
        {
            // The ids are checked in order from 0 to 5 with Contains, so the first one found wins;
            // for example, "GrpID_3" reaches receiver_Comms_three. A Grp string with none of these
            // ids does nothing.
            if (Grp.Contains("GrpID_0"))
            {
                receiver_Comms_zero.UnMute_Source(HostName);
            }
            else if (Grp.Contains("GrpID_1"))
            {
                receiver_Comms_one.UnMute_Source(HostName);
            }
            else if (Grp.Contains("GrpID_2"))
            {
                receiver_Comms_two.UnMute_Source(HostName);
            }
            else if (Grp.Contains("GrpID_3"))
            {
                receiver_Comms_three.UnMute_Source(HostName);
            }
            else if (Grp.Contains("GrpID_4"))
            {
                receiver_Comms_four.UnMute_Source(HostName);
            }
            else if (Grp.Contains("GrpID_5"))
            {
                receiver_Comms_five.UnMute_Source(HostName);
            }
        }

        /// <summary>
        /// Uses the same routing as InitUnMute but mutes instead; Grp must be non-null, because
        /// Contains is called on it.
        /// </summary>
        public void InitMute(string HostName, string Grp)
        {

            if (Grp.Contains("GrpID_0"))
            {
                receiver_Comms_zero.Mute_Source(HostName);

            }
            else if (Grp.Contains("GrpID_1"))
            {
                receiver_Comms_one.Mute_Source(HostName);

            }
            else if (Grp.Contains("GrpID_2"))
            {
                receiver_Comms_two.Mute_Source(HostName);

            }
            else if (Grp.Contains("GrpID_3"))
            {
                receiver_Comms_three.Mute_Source(HostName);

            }
            else if (Grp.Contains("GrpID_4"))
            {
                receiver_Comms_four.Mute_Source(HostName);
            }
            else if (Grp.Contains("GrpID_5"))
            {
                receiver_Comms_five.Mute_Source(HostName);
            }
        }

        /// <summary>
        /// A white group icon means the source is off: a click stores MixMinus 'True' for rows
        /// whose CommsSN equals the host name, unmutes the source on its group's receiver and turns
        /// the icon green. Any other icon source does the reverse.
        /// </summary>
        private void GroupImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GroupingImage GroupImage = sender as GroupingImage;
            ImageSource src = GroupImage.Source;

            if (GroupImage != null)
            {
                string DB_Comm = "";
                // Single quotes are doubled so that a host name with an apostrophe stays inside
                // the SQL string literal; a null host name becomes an empty string for the query,
                // while the receiver calls still get the raw value.
                string escapedHostName = (GroupImage.HostName ?? "").Replace("'", "''");
                if (src == Resource_Icon_Group_White)
                {
                    if (GroupImage.Grp.Contains("GrpID_0"))
                    {

                        // The row is updated before the receiver is unmuted; the same statement is
                        // built in every branch, and only the receiver differs.
                        DB_Comm = "Update PublicSources set MixMinus  = 'True' where CommsSN =   '" + escapedHostName + "'";
                        db.fillTable(DB_Comm);
                        receiver_Comms_zero.UnMute_Source(GroupImage.HostName);
                    }
                    else if (GroupImage.Grp.Contains("GrpID_1"))
                    {
                        DB_Comm = "Update PublicSources set MixMinus  = 'True' where CommsSN =   '" + escapedHostName + "'";
                        db.fillTable(DB_Comm);
                        receiver_Comms_one.UnMute_Source(GroupImage.HostName);
                    }
                    else if (GroupImage.Grp.Contains("GrpID_2"))
                    {
                        DB_Comm = "Update PublicSources set MixMinus  = 'True' where CommsSN =   '" + escapedHostName + "'";
                        db.fillTable(DB_Comm);
                        receiver_Comms_two.UnMute_Source(GroupImage.HostName);
                    }
                    else if (GroupImage.Grp.Contains("GrpID_3"))
                    {
                        DB_Comm = "Update PublicSources set MixMinus  = 'True' where CommsSN =   '" + escapedHostName + "'";
                        db.fillTable(DB_Comm);
                        receiver_Comms_three.UnMute_Source(GroupImage.HostName);
                    }
                    else if (GroupImage.Grp.Contains("GrpID_4"))
                    {
                        DB_Comm = "Update PublicSources set MixMinus  = 'True' where CommsSN =   '" + escapedHostName + "'";
                        db.fillTable(DB_Comm);
                        receiver_Comms_four.UnMute_Source(GroupImage.HostName);
                    }
                    else if (GroupImage.Grp.Contains("GrpID_5"))
                    {
                        DB_Comm = "Update PublicSources set MixMinus  = 'True' where CommsSN =   '" + escapedHostName + "'";
                        db.fillTable(DB_Comm);
                        receiver_Comms_five.UnMute_Source(GroupImage.HostName);
                    }
                    // This runs even when no group id matched, so the icon turns green with no
                    // update and no unmute.
                    GroupImage.Source = Resource_Icon_Group_Green;
                }
                else
                {
                    if (GroupImage.Grp.Contains("GrpID_0"))
                    {
                        // The 'False' path mirrors the one above: it stores the flag, then mutes
                        // the source on the matching receiver.
                        DB_Comm = "Update PublicSources set MixMinus  = 'False' where CommsSN =   '" + escapedHostName + "'";
                        db.fillTable(DB_Comm);
                        receiver_Comms_zero.Mute_Source(GroupImage.HostName);
                    }
                    else if (GroupImage.Grp.Contains("GrpID_1"))
                    {
                        DB_Comm = "Update PublicSources set MixMinus  = 'False' where CommsSN =   '" + escapedHostName + "'";
                        db.fillTable(DB_Comm);
                        receiver_Comms_one.Mute_Source(GroupImage.HostName);
                    }
                    else if (GroupImage.Grp.Contains("GrpID_2"))
                    {
                        DB_Comm = "Update PublicSources set MixMinus  = 'False' where CommsSN =   '" + escapedHostName + "'";
                        db.fillTable(DB_Comm);
                        receiver_Comms_two.Mute_Source(GroupImage.HostName);
                    }
                    else if (GroupImage.Grp.Contains("GrpID_3"))
                    {
                        DB_Comm = "Update PublicSources set MixMinus  = 'False' where CommsSN =   '" + escapedHostName + "'";
                        db.fillTable(DB_Comm);
                        receiver_Comms_three.Mute_Source(GroupImage.HostName);
                    }
                    else if (GroupImage.Grp.Contains("GrpID_4"))
                    {
                        DB_Comm = "Update PublicSources set MixMinus  = 'False' where CommsSN =   '" + escapedHostName + "'";
                        db.fillTable(DB_Comm);
                        receiver_Comms_four.Mute_Source(GroupImage.HostName);
                    }
                    else if (GroupImage.Grp.Contains("GrpID_5"))
                    {
                        DB_Comm = "Update PublicSources set MixMinus  = 'False' where CommsSN =   '" + escapedHostName + "'";
                        db.fillTable(DB_Comm);
                        receiver_Comms_five.Mute_Source(GroupImage.HostName);
                    }
                    // As above, the icon goes back to white even when Grp matched no id.
                    GroupImage.Source = Resource_Icon_Group_White;
                }
            }
        }


        private void MainViewerSettingsImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The position is taken relative to the main window and used to place the new menu.
            var pos = e.GetPosition(this);

            // Any open menu is closed first, so at most one PublicSources window is held in the
            // field.
            CloseSourceSelectionMenu();
            PublicSources = new FindSources.PublicSources(TheMainWindow, pos);
            PublicSources.Show();

            m_skipNextLeftClick = true; // this is needed because the Main Window will also get this mouse click otherwise
        }



        private void TheMainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any left click on the window closes the menu, except the click that opened it; the
            // flag is cleared after every click, so only that one click is skipped.
            if (!m_skipNextLeftClick)
            {
                CloseSourceSelectionMenu();
            }

            m_skipNextLeftClick = false;
        }

        /// <summary>
        /// Setting the field to null lets later opens and closes see that no menu is shown, and
        /// makes repeated calls do nothing.
        /// </summary>
        private void CloseSourceSelectionMenu()
        {
            if (PublicSources != null)
            {
                PublicSources.Close();
                PublicSources = null;
            }
        }


        private void SettingsImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SettingsImage SettingsImage = sender as SettingsImage;
            if (SettingsImage != null)
            {
                // The host name from Helper.GetHostName becomes the host part of an http login
                // URL, and Process.Start opens it with the system's default handler.
                string hostName = Helper.GetHostName(SettingsImage.SourceName);
                System.Diagnostics.Process.Start(string.Format("http://{0}/login", hostName));

            }

        }


        private void VolumeImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Mirrors the headset handler, but searches GroupOneStackPanel and looks for the
            // clicked VolumeImage instead.
            if (sender is VolumeImage volumeImage)
            {
                ImageSource src = volumeImage.Source;

                // get all stack panels in the grid
                var stackPanels = GroupOneStackPanel.Children.Cast<UIElement>().Where(element => element is StackPanel).Select(element => element as StackPanel).ToList();

                // find the grid holding the clicked image
                var imgBtnGrid = stackPanels.SelectMany(panel => panel.Children.Cast<UIElement>(), (panel, child) => new { panel, child }).Where(panelChild => panelChild.child is Grid).SelectMany(panelChild => ((Grid)panelChild.child).Children.Cast<UIElement>(), (panelChild, subChild) => new { panelChild, subChild }).Where(gridChild => gridChild.subChild is Grid).SelectMany(gridChild => ((Grid)gridChild.subChild).Children.Cast<UIElement>(), (gridChild, img) => new { gridChild, img }).Where(imgItem => imgItem.img is VolumeImage && imgItem.img == volumeImage).Select(imgItem => imgItem.gridChild.subChild as Grid).FirstOrDefault();

                AudioChannel audioImg = imgBtnGrid.Children.Cast<UIElement>().Where(ue => ue is AudioChannel).Select(ue => ue as AudioChannel).FirstOrDefault();

                // White to green turns volume on, telling it whether the sibling headset has comms
                // selected; any other source turns the icon white and volume off.
                if (src == Resource_Icon_Volume_White)
                {
                    volumeImage.Source = Resource_Icon_Volume_Green;
                    volumeImage.volumeEnabled(audioImg.IsCommsSelected());
                }
                else
                {
                    volumeImage.Source = Resource_Icon_Volume_White;
                    volumeImage.volumeDisabled();
                }
            }
        }

        /// <summary>
        /// The keyboard twin of clicking a group one tile's speaker.
        /// </summary>
        private void volume_mute(VolumeImage volumeImage)
        {
            // The handler never reads its event args, so passing null lets keyboard input reuse
            // the click logic unchanged.
            VolumeImage_MouseDown(volumeImage, null);
        }
    }
}
