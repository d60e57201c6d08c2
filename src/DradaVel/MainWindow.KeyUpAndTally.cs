/*
 * Turns key releases into push-to-talk and mute actions, colours preview tiles from tally
 * metadata, and switches a headset's audio between comms and programme audio. Key releases are
 * debounced through the shared lastPressTime and lastpressedkey fields, which the handler updates
 * on every release. Ending talk means clearing mic_play on the six receiver_Comms objects and
 * setting the matching button icon and on/off text. Tally metadata from a tile's viewer is parsed
 * into flags on its ReceiveViewBorder, and only a change in those flags causes a border redraw on
 * the dispatcher thread.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Newtonsoft.Json.Linq;
using NewTek;
using NewTek.NDI;
using NewTek.NDI.WPF;
using NAudio.Wave;
using System.Xml;
using Nancy.Json;
using System.Windows.Media.Animation;
using System.IO.Packaging;

namespace DradaVel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Handles key releases: Space ends general talk, Return and Ctrl+Return end group-one and
        /// group-two talk, and 1 to 6 (with or without Ctrl) mute a preview tile by position. The
        /// key and time are recorded at the end of every release, including ignored ones.
        /// </summary>
        private void mywindow_KeyUp(object sender, KeyEventArgs e)
        {
            DateTime currentTime = DateTime.Now;
            // Same grey that SetTallyBorderFromMainWindowThread uses for an idle tile, so a muted
            // tile shows the neutral border.
            Color colorBrush = (Color)ColorConverter.ConvertFromString("#505050");
            if (e.Key == Key.Space)
            {
                // Debounce rule used by every branch: a release counts if it is a different key
                // from the last one, or at least 500 ms after the previous release. lastPressTime
                // moves on every release, so a burst keeps being ignored; the same key released at
                // 0, 300 and 700 ms acts only at 0, because the gaps are 300 and 400 ms.
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    // Space release clears talk on all six receivers and shows the general talk
                    // button as off, whatever the group settings.
                    btn1.ImageSource = Resource_Icon_Talk_InActive;
                    receiver_Comms_zero.mic_play = false;
                    receiver_Comms_one.mic_play = false;
                    receiver_Comms_two.mic_play = false;
                    receiver_Comms_three.mic_play = false;
                    receiver_Comms_four.mic_play = false;
                    receiver_Comms_five.mic_play = false;
                    level = false;
                    btn1tk.Content = "off";
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Return && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                // Ctrl+Return ends group-two talk only while its button text reads "on". The next
                // test is a separate if, not an else, so Ctrl+Return also runs the plain Return
                // branch for group one.
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    if (btn3tk.Content.Equals("on"))
                    {
                        level = false;
                        // With no group-two value, all six receivers stop sending and the icon
                        // goes inactive, but btn3tk's text is left unchanged.
                        if (string.IsNullOrEmpty(Grp_Two))
                        {
                            receiver_Comms_zero.mic_play = false;
                            receiver_Comms_one.mic_play = false;
                            receiver_Comms_two.mic_play = false;
                            receiver_Comms_three.mic_play = false;
                            receiver_Comms_four.mic_play = false;
                            receiver_Comms_five.mic_play = false;
                            btn3.ImageSource = Resource_Icon_Group2_Talk_InActive;
                        }
                        else if (Grp_Two.Contains("GrpID_0"))
                        {
                            receiver_Comms_zero.mic_play = false;
                            btn3.ImageSource = Resource_Icon_Group2_Talk_InActive;
                            btn3tk.Content = "off";
                        }
                        else if (Grp_Two.Contains("GrpID_1"))
                        {
                            receiver_Comms_one.mic_play = false;
                            btn3.ImageSource = Resource_Icon_Group2_Talk_InActive;
                            btn3tk.Content = "off";
                        }
                        else if (Grp_Two.Contains("GrpID_2"))
                        {
                            receiver_Comms_two.mic_play = false;
                            btn3.ImageSource = Resource_Icon_Group2_Talk_InActive;
                            btn3tk.Content = "off";
                        }
                        else if (Grp_Two.Contains("GrpID_3"))
                        {
                            receiver_Comms_three.mic_play = false;
                            btn3.ImageSource = Resource_Icon_Group2_Talk_InActive;
                            btn3tk.Content = "off";
                        }
                        else if (Grp_Two.Contains("GrpID_4"))
                        {
                            receiver_Comms_four.mic_play = false;
                            btn3.ImageSource = Resource_Icon_Group2_Talk_InActive;
                            btn3tk.Content = "off";
                        }
                        else if (Grp_Two.Contains("GrpID_5"))
                        {
                            receiver_Comms_five.mic_play = false;
                            btn3.ImageSource = Resource_Icon_Group2_Talk_InActive;
                            btn3tk.Content = "off";
                        }


                    }
                }
            }
            // Also reached by Ctrl+Return, since this chain is separate from the one above. Plain
            // Return handles group one the same way Ctrl+Return handles group two.
            if (e.Key == Key.Return)
            {
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    // Grp_One_talk keeps the button text from before this release, so it still
                    // reads "on" when the lines below switch the button off.
                    Grp_One_talk = btn2tk.Content.ToString();
                    if (btn2tk.Content.Equals("on"))
                    {
                        level = false;
                        // Empty Grp_One mutes all six receivers and changes only the icon. A named
                        // group mutes one receiver and also sets the text to "off".
                        if (string.IsNullOrEmpty(Grp_One))
                        {
                            receiver_Comms_zero.mic_play = false;
                            receiver_Comms_one.mic_play = false;
                            receiver_Comms_two.mic_play = false;
                            receiver_Comms_three.mic_play = false;
                            receiver_Comms_four.mic_play = false;
                            receiver_Comms_five.mic_play = false;
                            btn2.ImageSource = Resource_Icon_Group1_Talk_InActive;
                        }
                        else if (Grp_One.Contains("GrpID_0"))
                        {
                            receiver_Comms_zero.mic_play = false;
                            btn2.ImageSource = Resource_Icon_Group1_Talk_InActive;
                            btn2tk.Content = "off";
                        }
                        else if (Grp_One.Contains("GrpID_1"))
                        {
                            receiver_Comms_one.mic_play = false;
                            btn2.ImageSource = Resource_Icon_Group1_Talk_InActive;
                            btn2tk.Content = "off";
                        }
                        else if (Grp_One.Contains("GrpID_2"))
                        {
                            receiver_Comms_two.mic_play = false;
                            btn2.ImageSource = Resource_Icon_Group1_Talk_InActive;
                            btn2tk.Content = "off";
                        }
                        else if (Grp_One.Contains("GrpID_3"))
                        {
                            receiver_Comms_three.mic_play = false;
                            btn2.ImageSource = Resource_Icon_Group1_Talk_InActive;
                            btn2tk.Content = "off";
                        }
                        else if (Grp_One.Contains("GrpID_4"))
                        {
                            receiver_Comms_four.mic_play = false;
                            btn2.ImageSource = Resource_Icon_Group1_Talk_InActive;
                            btn2tk.Content = "off";
                        }
                        else if (Grp_One.Contains("GrpID_5"))
                        {
                            receiver_Comms_five.mic_play = false;
                            btn2.ImageSource = Resource_Icon_Group1_Talk_InActive;
                            btn2tk.Content = "off";
                        }
                    }
                }
            }
            else if (e.Key == Key.D1 && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    // Ctrl+n acts on the n-th group-two preview tile only when that many tiles
                    // exist. Ctrl+1 needs a count above zero and Ctrl+6 needs at least six.
                    if (m_previewGpTwo.Count > 0)
                    {
                        m_previewGpTwo[0].BorderBrush = new SolidColorBrush(colorBrush);
                        // The tile's source name is what mixGrpTwoMute receives; the border is
                        // reset to grey first.
                        mixGrpTwoMute(m_previewGpTwo[0].Source);
                    }
                }
            }
            else if (e.Key == Key.D2 && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    if (m_previewGpTwo.Count >= 2)
                    {
                        m_previewGpTwo[1].BorderBrush = new SolidColorBrush(colorBrush);
                        mixGrpTwoMute(m_previewGpTwo[1].Source);
                    }
                }
            }
            else if (e.Key == Key.D3 && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    if (m_previewGpTwo.Count >= 3)
                    {
                        m_previewGpTwo[2].BorderBrush = new SolidColorBrush(colorBrush);
                        mixGrpTwoMute(m_previewGpTwo[2].Source);
                    }
                }
            }
            else if (e.Key == Key.D4 && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    if (m_previewGpTwo.Count >= 4)
                    {
                        m_previewGpTwo[3].BorderBrush = new SolidColorBrush(colorBrush);
                        mixGrpTwoMute(m_previewGpTwo[3].Source);
                    }
                }
            }
            else if (e.Key == Key.D5 && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    if (m_previewGpTwo.Count >= 5)
                    {
                        m_previewGpTwo[4].BorderBrush = new SolidColorBrush(colorBrush);
                        mixGrpTwoMute(m_previewGpTwo[4].Source);
                    }
                }
            }
            else if (e.Key == Key.D6 && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    if (m_previewGpTwo.Count >= 6)
                    {
                        m_previewGpTwo[5].BorderBrush = new SolidColorBrush(colorBrush);
                        mixGrpTwoMute(m_previewGpTwo[5].Source);
                    }
                }
            }
            else if (e.Key == Key.D1)
            {
                // Plain digits act on m_previewGpOne with the same count guards. They also pass
                // the tile's source to mixGrpTwoMute.
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    if (m_previewGpOne.Count > 0)
                    {
                        m_previewGpOne[0].BorderBrush = new SolidColorBrush(colorBrush);
                        mixGrpTwoMute(m_previewGpOne[0].Source);
                    }
                }
            }
            else if (e.Key == Key.D2)
            {
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    if (m_previewGpOne.Count >= 2)
                    {
                        m_previewGpOne[1].BorderBrush = new SolidColorBrush(colorBrush);
                        mixGrpTwoMute(m_previewGpOne[1].Source);
                    }
                }
            }
            else if (e.Key == Key.D3)
            {
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    if (m_previewGpOne.Count >= 3)
                    {
                        m_previewGpOne[2].BorderBrush = new SolidColorBrush(colorBrush);
                        mixGrpTwoMute(m_previewGpOne[2].Source);
                    }
                }
            }
            else if (e.Key == Key.D4)
            {
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    if (m_previewGpOne.Count >= 4)
                    {
                        m_previewGpOne[3].BorderBrush = new SolidColorBrush(colorBrush);
                        mixGrpTwoMute(m_previewGpOne[3].Source);
                    }
                }
            }
            else if (e.Key == Key.D5)
            {
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    if (m_previewGpOne.Count >= 5)
                    {
                        m_previewGpOne[4].BorderBrush = new SolidColorBrush(colorBrush);
                        mixGrpTwoMute(m_previewGpOne[4].Source);
                    }
                }
            }
            else if (e.Key == Key.D6)
            {
                if (currentTime.Subtract(lastPressTime).TotalMilliseconds >= 500 || lastpressedkey != e.Key)
                {
                    if (m_previewGpOne.Count >= 6)
                    {
                        m_previewGpOne[5].BorderBrush = new SolidColorBrush(colorBrush);
                        mixGrpTwoMute(m_previewGpOne[5].Source);
                    }
                }
            }
            // Recorded after all branches, so the next release is measured against this one even
            // when this one was ignored or matched no branch.
            lastpressedkey = e.Key;
            lastPressTime = currentTime;
        }
        /// <summary>
        /// Metadata from a tile's preview viewer goes to the tile's border, whose tally colours
        /// XmlDecode sets.
        /// </summary>
        private void NdiReceiveViewer_MetaDataChanged(object sender, string metadata)
        {
            // Finds the tile whose child is the viewer that raised the event. A viewer not held in
            // m_previewBorders gives null and its metadata is dropped.
            ReceiveViewBorder previewBorder = m_previewBorders.FirstOrDefault(border => border.Child == sender);
            if (previewBorder != null)
            {
                XmlDecode(previewBorder, metadata, previewBorder.Source);
            }
        }

        /// <summary>
        /// Parses an NDI tally echo and updates the tile's tally flags, redrawing only on change.
        /// The metadata is expected to be an unclosed opening tag, so "/&gt;" is appended to make
        /// it a complete element. Any parse or attribute error is swallowed and leaves the tile as
        /// it was.
        /// </summary>
        private void XmlDecode(ReceiveViewBorder previewBorder, string xml, string name)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                string xmlString = xml + @"/>";
                doc.LoadXml(xmlString);
                if (doc.HasChildNodes)
                {
                    XmlNode node = doc.FirstChild;
                    // Only an element named ndi_tally_echo with exactly two attributes is read. If
                    // those two are not on_program and on_preview, GetNamedItem returns null and
                    // the .Value access throws into the empty catch.
                    if (node.Name == "ndi_tally_echo" && node.Attributes.Count == 2)
                    {
                        XmlAttribute on_program = (XmlAttribute)node.Attributes.GetNamedItem("on_program");
                        XmlAttribute on_preview = (XmlAttribute)node.Attributes.GetNamedItem("on_preview");

                        // Comparing before assigning means repeated identical echoes do not cause
                        // a dispatcher call. For example, program=false and preview=true arriving
                        // twice redraws only once.
                        if (Helper.convertFromBooleanString(on_program.Value) != previewBorder.TallyOnProgram || Helper.convertFromBooleanString(on_preview.Value) != previewBorder.TallyOnPreview)
                        {
                            previewBorder.TallyOnProgram = Helper.convertFromBooleanString(on_program.Value);
                            previewBorder.TallyOnPreview = Helper.convertFromBooleanString(on_preview.Value);
                            SetTallyBorder(previewBorder);
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Runs the redraw through Application.Current.Dispatcher.Invoke, which executes on the
        /// dispatcher's thread and blocks the caller until the border is updated.
        /// </summary>
        private void SetTallyBorder(ReceiveViewBorder previewBorder)
        {
            SetTallyBorder_delegate settallyborder = new SetTallyBorder_delegate(SetTallyBorderFromMainWindowThread);
            Application.Current.Dispatcher.Invoke(settallyborder, previewBorder);
        }
        private void SetTallyBorderFromMainWindowThread(ReceiveViewBorder previewBorder)
        {
            // Program outranks preview: a tile with both flags set is drawn red, not green.
            if (previewBorder.TallyOnProgram)
            {
                // On program is RED.
                previewBorder.BorderThickness = new Thickness(3);
                previewBorder.BorderBrush = new SolidColorBrush(Colors.Red);
            }
            else if (previewBorder.TallyOnPreview)
            {
                // On Preview is GREEN.
                previewBorder.BorderThickness = new Thickness(3);
                previewBorder.BorderBrush = new SolidColorBrush(Colors.Green);
            }
            else
            {
                // The idle case also resets corner radius and background, which the red and green
                // cases leave untouched. Returning to idle restores the full default look, and
                // thickness drops from 3 to 2.
                Color colorBrush = (Color)ColorConverter.ConvertFromString("#505050");
                previewBorder.CornerRadius = new CornerRadius(2);
                previewBorder.BorderBrush = new SolidColorBrush(colorBrush);
                previewBorder.Background = new SolidColorBrush(Colors.Black);
                previewBorder.BorderThickness = new Thickness(2);
            }
        }
        /// <summary>
        /// Clicking a headset toggles its channel between comms (green icon) and programme audio
        /// (white icon). It then updates the matching discrete volume button and reapplies the
        /// row's slider volume to the selected receiver.
        /// </summary>
        private void HeadsetImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is AudioChannel img)
            {
                ImageSource iSource = img.Source;
                // The search assumes this layout inside GroupOneStackPanel: StackPanel holds an
                // outer Grid, which holds an inner Grid with the AudioChannel. The result here is
                // the inner Grid holding the clicked channel. A channel outside this panel yields
                // null, and the later lookups use the results without null checks.
                var childStackPanels = GroupOneStackPanel.Children.Cast<UIElement>().Where(element => element is StackPanel).Select(element => element as StackPanel).ToList();
                var imgBtnGrd = childStackPanels
                .SelectMany(panel => panel.Children.Cast<UIElement>(), (panel, child) => new { panel, child })
                .Where(i => i.child is Grid)
                .SelectMany(s => (s.child as Grid).Children.Cast<UIElement>(), (on, subChild) => new { on, subChild })
                .Where(@is => @is.subChild is Grid)
                .SelectMany(ok => (ok.subChild as Grid).Children.Cast<UIElement>(), (on, headset) => new { on, headset })
                .Where(op => op.headset is AudioChannel && op.headset == img)
                .Select(@or => @or.on.subChild as Grid).FirstOrDefault();
                // The VolumeImage shares the inner Grid with the clicked headset.
                var discrete_volumeBtn = imgBtnGrd.Children.Cast<UIElement>().Where(ue => ue is VolumeImage).Select(ue => ue as VolumeImage).FirstOrDefault();
                // Walks the same StackPanels again to find the outer Grid containing that inner
                // Grid; the row's Slider lives in the outer Grid.
                var childestStackPanels = childStackPanels.SelectMany(panel => panel.Children.Cast<UIElement>(), (panel, panelItem) => new { panel, panelItem }).Where(rp => rp.panelItem is Grid).SelectMany(rq => (rq.panelItem as Grid).Children.Cast<UIElement>(), (panel, imgGrid) => new { panel, imgGrid })
                .Where(rs => rs.imgGrid is Grid && rs.imgGrid == imgBtnGrd).Select(rt => rt.panel.panelItem as Grid).FirstOrDefault();
                var volumeSlider = childestStackPanels.Children.Cast<UIElement>().Where(ue => ue is Slider).Select(ue => ue as Slider).FirstOrDefault();
                // Reference comparison with the white resource: only the exact white icon switches
                // to comms. Any other source, green or not, switches back to white and programme
                // audio.
                if (iSource == Resource_Icon_Headset_White)
                {
                    img.Source = Resource_Icon_Headset_Green;
                    img.audioToMeldeFenComms();
                }
                else
                {
                    img.Source = Resource_Icon_Headset_White;
                    img.audioToMeldeFenAudio();
                }
                // Keeps the discrete volume button in step with the mode the channel was just
                // switched to.
                discrete_volumeBtn.Switch(img.IsCommsSelected());
                ReceiveView node = img.GetSelectedAudio();
                if (node != null)
                {
                    // Slider value is scaled by 0.01, so 75 gives 0.75. A value of 0 is sent as
                    // 0.01f, the same as a slider value of 1.
                    if (volumeSlider.Value == 0)
                        setNdiReceiveViewerVolume(node, 0.01f);
                    else
                        setNdiReceiveViewerVolume(node, volumeSlider.Value * 0.01f);
                }
            }
        }
    }
}
