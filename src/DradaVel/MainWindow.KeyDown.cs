/*
 * Turns key presses in the main window into intercom and mixer actions by testing them in one
 * if/else chain, so only the first branch whose test passes runs. Space sets mic_play on all six
 * receiver_Comms objects. Return and Ctrl+Return do the same for the single receiver named in
 * Grp_One or Grp_Two. Digits 1 to 6 act on the matching entry of m_previewGpOne or m_previewGpTwo,
 * and the modifiers held decide which action runs. Every branch writes to state shared with the
 * rest of the window: mic_play flags, the level flag, button images and the "on"/"off" text in the
 * btnNtk labels that later presses read back.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Net.Http;
using NewTek;
using NAudio;
using NAudio.Wave;
using NAudio.CoreAudioApi;
using NewTek.NDI;
using NAudio.Wave.SampleProviders;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Windows.Resources;
using System.IO;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using TextBox = System.Windows.Controls.TextBox;
using System.Timers;
using System.Windows.Controls.Primitives;
using System.Media;
using DeviceId;
using Button = System.Windows.Controls.Button;
using Label = System.Windows.Controls.Label;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using TextBlock = System.Windows.Controls.TextBlock;


namespace DradaVel
{
    public partial class MainWindow : Window
    {

        /// <summary>
        /// As a PreviewKeyDown handler this runs in the tunnelling phase, before the focused
        /// control handles the key. Because the tests form one else-if chain, a branch that needs
        /// fewer modifiers must come after every branch that needs more with the same key.
        /// Otherwise it would also match those presses and hide them. Only LeftCtrl, LeftAlt and
        /// LeftShift are tested, through Keyboard.IsKeyDown at the moment of the press.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) // space bar, return and key shortcuts
        {          
            // No modifier is tested here, so Space with any modifiers held also takes this branch.
            // There is no test of the current state either, so a held Space that auto-repeats
            // writes the same values again on each repeat.
            if (e.Key == Key.Space) //talk all channels
            {

                btn1.ImageSource = Resource_Icon_Talk_Active;

                // All six receivers are switched to talk together, whatever Grp_One and Grp_Two
                // hold and whatever the btn2tk and btn3tk labels read.
                receiver_Comms_zero.mic_play = true;
                receiver_Comms_one.mic_play = true;
                receiver_Comms_two.mic_play = true;
                receiver_Comms_three.mic_play = true;
                receiver_Comms_four.mic_play = true;
                receiver_Comms_five.mic_play = true;

                // level is set to true by every talk branch, here and in both Return branches,
                // before anything else runs.
                level = true;
                btn1tk.Content = "on";
                // Marking the press handled stops it from going on to the focused control, so
                // Space does not also activate a focused button or reach a text field.
                e.Handled = true;                 
            }
            else if (e.Key == Key.Return && Keyboard.IsKeyDown(Key.LeftCtrl)) //talk group 2
            {
                // The label text is stored before the branch changes it, so Grp_Two_talk holds the
                // state from before this press. If btn3tk.Content is null, ToString throws here
                // before any other step runs.
                Grp_Two_talk = btn3tk.Content.ToString();
                // Content is compared to the string "off" through object.Equals, so only a label
                // that reads exactly "off" starts talking. If it reads "on", for example on a
                // second press or a key repeat, nothing changes except Grp_Two_talk.
                if (btn3tk.Content.Equals("off"))
                {
                    // level is set before the group is checked, so it becomes true even when the
                    // dialog below is shown and no receiver is keyed.
                    level = true;


                    // A null or empty Grp_Two opens a prompt instead of keying a receiver, and
                    // btn3tk stays "off" so the next press tries again.
                    if (String.IsNullOrEmpty(Grp_Two))
                    {                        
                        FindSources.Messages messages = new FindSources.Messages();                       
                        messages.Message.Content = "Please Select a Group";
                        // ShowDialog is modal and blocks this handler until the message window is
                        // closed; e.Handled is set only after that.
                        messages.ShowDialog();                       
                                           
                    }
                    else
                    {
                        // The tests run from GrpID_0 to GrpID_5 and stop at the first substring
                        // match, so exactly one receiver is keyed. For example, a value holding
                        // "GrpID_3" fails the first three tests and keys receiver_Comms_three. If
                        // Grp_Two contains none of the six ids, no receiver, image or label
                        // changes.
                        if (Grp_Two.Contains("GrpID_0"))
                        {
                            btn3.ImageSource = Resource_Icon_Group2_Talk_Active;

                            receiver_Comms_zero.mic_play = true;                            
                            // Setting "on" is what makes the test above fail on the next
                            // Ctrl+Return, so repeats leave the receiver as it is.
                            btn3tk.Content = "on";
                           
                        }
                        else if (Grp_Two.Contains("GrpID_1"))
                        {
                            btn3.ImageSource = Resource_Icon_Group2_Talk_Active;

                            receiver_Comms_one.mic_play = true;                           
                            btn3tk.Content = "on";
                            
                        }
                        else if (Grp_Two.Contains("GrpID_2"))
                        {
                            btn3.ImageSource = Resource_Icon_Group2_Talk_Active;

                            receiver_Comms_two.mic_play = true;                           
                            btn3tk.Content = "on";
                           
                        }
                        else if (Grp_Two.Contains("GrpID_3"))
                        {
                            btn3.ImageSource = Resource_Icon_Group2_Talk_Active;

                            receiver_Comms_three.mic_play = true;                           
                            btn3tk.Content = "on";
                           
                        }
                        else if (Grp_Two.Contains("GrpID_4"))
                        {
                            btn3.ImageSource = Resource_Icon_Group2_Talk_Active;

                            receiver_Comms_four.mic_play = true;                           
                            btn3tk.Content = "on";
                            
                        }
                        else if (Grp_Two.Contains("GrpID_5"))
                        {
                            btn3.ImageSource = Resource_Icon_Group2_Talk_Active;

                            receiver_Comms_five.mic_play = true;                           
                            btn3tk.Content = "on";
                            
                        }
                    }
                }
                // As for Return, the focused control does not also act on the press.
                e.Handled = true;
            }
            
            else if (e.Key == Key.Return) // talk group 1
            {
                // This is the group 1 version of the Ctrl+Return branch. It reads Grp_One and
                // btn2tk, and it follows the same off-only and first-match rules.
                // Records the state from before this press, in the same way as Grp_Two_talk.
                Grp_One_talk = btn2tk.Content.ToString();
                // Same rule as the Ctrl+Return branch: only a label reading exactly "off" leads to
                // a change.
                if (btn2tk.Content.Equals("off"))
                {
                    level = true;


                    if (String.IsNullOrEmpty(Grp_One))
                    {
                        FindSources.Messages messages = new FindSources.Messages();                       
                        messages.Message.Content = "Please Select a Group";
                        messages.ShowDialog();
                       
                    }
                    else
                    {
                        // Apart from the order of the three assignments, each case mirrors the
                        // group 2 branch and uses the same first-match rule over GrpID_0 to
                        // GrpID_5.
                        if (Grp_One.Contains("GrpID_0"))
                        {                           
                            receiver_Comms_zero.mic_play = true;
                            btn2.ImageSource = Resource_Icon_Group1_Talk_Active;
                            btn2tk.Content = "on";
                        }
                        else if (Grp_One.Contains("GrpID_1"))
                        {                           
                            receiver_Comms_one.mic_play = true;
                            btn2.ImageSource = Resource_Icon_Group1_Talk_Active;
                            btn2tk.Content = "on";
                        }
                        else if (Grp_One.Contains("GrpID_2"))
                        {                           
                            receiver_Comms_two.mic_play = true;
                            btn2.ImageSource = Resource_Icon_Group1_Talk_Active;
                            btn2tk.Content = "on";
                        }
                        else if (Grp_One.Contains("GrpID_3"))
                        {                           
                            receiver_Comms_three.mic_play = true;
                            btn2.ImageSource = Resource_Icon_Group1_Talk_Active;
                            btn2tk.Content = "on";
                        }
                        else if (Grp_One.Contains("GrpID_4"))
                        {                           
                            receiver_Comms_four.mic_play = true;
                            btn2.ImageSource = Resource_Icon_Group1_Talk_Active;
                            btn2tk.Content = "on";
                        }
                        else if (Grp_One.Contains("GrpID_5"))
                        {                           
                            receiver_Comms_five.mic_play = true;
                            btn2.ImageSource = Resource_Icon_Group1_Talk_Active;
                            btn2tk.Content = "on";
                        }
                    }
                }
                e.Handled = true;
            }
         
            else if (e.Key == Key.D1 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.LeftShift)) //mute and dim group 2
            {
                // Ctrl+Alt+Shift+digit has to be tested first, because the same press also passes
                // the Ctrl+Shift, Ctrl+Alt, Ctrl and Shift digit tests further down. These digit
                // branches never set e.Handled, so the press still reaches the focused control
                // after the action runs.
                if (m_previewGpTwo.Count > 0)
                {
                    // Digit n maps to index n-1, so D1 acts on the first entry; the Audiochannel
                    // of that entry is passed to Toggle_Audio_GPTwo.
                    Toggle_Audio_GPTwo(m_previewGpTwo[0].Audiochannel);                   
                }
            }
            else if (e.Key == Key.D2 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    // Together the two count tests require at least n entries for digit n. For
                    // example, with three entries in m_previewGpTwo, D2 acts on index 1, while D4
                    // to D6 do nothing.
                    if (m_previewGpTwo.Count >= 2)
                    {
                        Toggle_Audio_GPTwo(m_previewGpTwo[1].Audiochannel);                        
                    }
                }
            }
            else if (e.Key == Key.D3 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 3)
                    {
                        Toggle_Audio_GPTwo(m_previewGpTwo[2].Audiochannel);                       
                    }
                }
            }
            else if (e.Key == Key.D4 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 4)
                    {
                        Toggle_Audio_GPTwo(m_previewGpTwo[3].Audiochannel);
                    }
                }
            }
            else if (e.Key == Key.D5 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 5)
                    {
                        Toggle_Audio_GPTwo(m_previewGpTwo[4].Audiochannel);
                    }
                }
            }
            else if (e.Key == Key.D6 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 6)
                    {
                        Toggle_Audio_GPTwo(m_previewGpTwo[5].Audiochannel);
                    }
                }
            }
            else if (e.Key == Key.D1 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift))  // mute four in GP TWO
            {
                // Ctrl+Shift+digit calls the image's mouse handler directly with the entry's
                // GrpImage as sender and null as event args. On this path that handler sees null
                // args, so any code it gains that reads them would throw here.
                if (m_previewGpTwo.Count > 0)
                {
                    GroupImage_MouseDown(m_previewGpTwo[0].GrpImage, null);
                }
                
            }
            else if (e.Key == Key.D2 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 2)
                    {
                        // Same index rule as above: the key acts only when the list holds at least
                        // as many entries as the digit pressed.
                        GroupImage_MouseDown(m_previewGpTwo[1].GrpImage, null);
                    }
                }
                
            }
            else if (e.Key == Key.D3 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 3)
                    {
                        GroupImage_MouseDown(m_previewGpTwo[2].GrpImage, null);
                    }
                }
                
            }
            else if (e.Key == Key.D4 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 4)
                    {
                        GroupImage_MouseDown(m_previewGpTwo[3].GrpImage, null);
                    }
                }
                
            }
            else if (e.Key == Key.D5 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 5)
                    {
                        GroupImage_MouseDown(m_previewGpTwo[4].GrpImage, null);
                    }
                }
                
            }
            else if (e.Key == Key.D6 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 6)
                    {
                        GroupImage_MouseDown(m_previewGpTwo[5].GrpImage, null);
                    }
                }
                
            }

            else if (e.Key == Key.D1 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt))
            {
                // Ctrl+Alt+digit passes the entry's VolumeImage to volume_mute_two. This test
                // comes after the three-modifier branch, which has already taken any press where
                // Shift is also down.
                if (m_previewGpTwo.Count > 0)
                {
                    volume_mute_two(m_previewGpTwo[0].VolumeImage);
                }
            }
            else if (e.Key == Key.D2 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 2)
                    {
                        // Index 1 for D2, reached only with two or more entries, as with the other
                        // digit keys.
                        volume_mute_two(m_previewGpTwo[1].VolumeImage);
                    }
                }
            }
            else if (e.Key == Key.D3 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 3)
                    {
                        volume_mute_two(m_previewGpTwo[2].VolumeImage);
                    }
                }
            }
            else if (e.Key == Key.D4 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 4)
                    {
                        volume_mute_two(m_previewGpTwo[3].VolumeImage);
                    }
                }
            }
            else if (e.Key == Key.D5 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 5)
                    {
                        volume_mute_two(m_previewGpTwo[4].VolumeImage);
                    }
                }
            }
            else if (e.Key == Key.D6 && Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 6)
                    {
                        volume_mute_two(m_previewGpTwo[5].VolumeImage);
                    }
                }
            }

            else if (e.Key == Key.D1 && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                // Ctrl+digit with neither Alt nor Shift ends up here, since every combination that
                // adds one of them has already been tested above.
                if (m_previewGpTwo.Count > 0)
                {
                    // A new blue SolidColorBrush is created and assigned on each press; the border
                    // is set before the mixer call.
                    m_previewGpTwo[0].BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                    // The entry's Source is passed to mixGrpTwoUnMute after its border is drawn
                    // blue.
                    mixGrpTwoUnMute(m_previewGpTwo[0].Source);
                }
            }
            else if (e.Key == Key.D2 && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 2)
                    {
                        m_previewGpTwo[1].BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        mixGrpTwoUnMute(m_previewGpTwo[1].Source);
                    }
                }
            }
            else if (e.Key == Key.D3 && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 3)
                    {
                        m_previewGpTwo[2].BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        mixGrpTwoUnMute(m_previewGpTwo[2].Source);
                    }
                }
            }
            else if (e.Key == Key.D4 && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 4)
                    {
                        m_previewGpTwo[3].BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        mixGrpTwoUnMute(m_previewGpTwo[3].Source);
                    }
                }
            }
            else if (e.Key == Key.D5 && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 5)
                    {
                        m_previewGpTwo[4].BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        mixGrpTwoUnMute(m_previewGpTwo[4].Source);
                    }
                }
            }
            else if (e.Key == Key.D6 && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                if (m_previewGpTwo.Count > 0)
                {
                    if (m_previewGpTwo.Count >= 6)
                    {
                        m_previewGpTwo[5].BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        mixGrpTwoUnMute(m_previewGpTwo[5].Source);
                    }
                }
            }




            else if (e.Key == Key.D1 && Keyboard.IsKeyDown(Key.LeftShift))  // mute four in GP one
            {
                // Shift+digit without Ctrl acts on m_previewGpOne rather than m_previewGpTwo. As
                // in the Ctrl+Shift branch, it calls GroupImage_MouseDown with null event args.
                if (m_previewGpOne.Count > 0)
                {
                    GroupImage_MouseDown(m_previewGpOne[0].GrpImage, null);
                }
            }
            else if (e.Key == Key.D2 && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpOne.Count > 0)
                {
                    if (m_previewGpOne.Count >= 2)
                    {
                        // The entry at index 1 is used only when m_previewGpOne holds at least two
                        // entries.
                        GroupImage_MouseDown(m_previewGpOne[1].GrpImage, null);
                    }
                }
            }
            else if (e.Key == Key.D3 && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpOne.Count > 0)
                {
                    if (m_previewGpOne.Count >= 3)
                    {
                        GroupImage_MouseDown(m_previewGpOne[2].GrpImage, null);
                    }
                }
            }
            else if (e.Key == Key.D4 && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpOne.Count > 0)
                {
                    if (m_previewGpOne.Count >= 4)
                    {
                        GroupImage_MouseDown(m_previewGpOne[3].GrpImage, null);
                    }
                }
            }
            else if (e.Key == Key.D5 && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpOne.Count > 0)
                {
                    if (m_previewGpOne.Count >= 5)
                    {
                        GroupImage_MouseDown(m_previewGpOne[4].GrpImage, null);
                    }
                }
            }
            else if (e.Key == Key.D6 && Keyboard.IsKeyDown(Key.LeftShift))
            {
                if (m_previewGpOne.Count > 0)
                {
                    if (m_previewGpOne.Count >= 6)
                    {
                        GroupImage_MouseDown(m_previewGpOne[5].GrpImage, null);
                    }
                }
            }

            else if (e.Key == Key.D1)
            {
                // A digit with no left Ctrl or left Shift held reaches these last branches. Each
                // one acts on the matching m_previewGpOne entry only when that entry exists.
                if (m_previewGpOne.Count > 0)
                {
                    m_previewGpOne[0].BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                    // This is the same border and mixGrpTwoUnMute call as the Ctrl+digit branch,
                    // made here with an entry from m_previewGpOne.
                    mixGrpTwoUnMute(m_previewGpOne[0].Source);
                }
            }
            else if (e.Key == Key.D2)
            {
                if (m_previewGpOne.Count > 0)
                {
                    if (m_previewGpOne.Count >= 2)
                    {
                        m_previewGpOne[1].BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        mixGrpTwoUnMute(m_previewGpOne[1].Source);
                    }
                }
            }
            else if (e.Key == Key.D3)
            {
                if (m_previewGpOne.Count > 0)
                {
                    if (m_previewGpOne.Count >= 3)
                    {
                        m_previewGpOne[2].BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        mixGrpTwoUnMute(m_previewGpOne[2].Source);
                    }
                }
            }
            else if (e.Key == Key.D4)
            {
                if (m_previewGpOne.Count > 0)
                {
                    if (m_previewGpOne.Count >= 4)
                    {
                        m_previewGpOne[3].BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        mixGrpTwoUnMute(m_previewGpOne[3].Source);
                    }
                }
            }
            else if (e.Key == Key.D5)
            {
                if (m_previewGpOne.Count > 0)
                {
                    if (m_previewGpOne.Count >= 5)
                    {
                        m_previewGpOne[4].BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        mixGrpTwoUnMute(m_previewGpOne[4].Source);
                    }
                }
            }
            else if (e.Key == Key.D6)
            {
                if (m_previewGpOne.Count > 0)
                {
                    if (m_previewGpOne.Count >= 6)
                    {
                        // For D6 the list must hold at least six entries; the border and mixer
                        // call then act on index 5. With fewer entries the press changes nothing
                        // here.
                        m_previewGpOne[5].BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        mixGrpTwoUnMute(m_previewGpOne[5].Source);
                    }
                }
            }
        }
         
    }
}
