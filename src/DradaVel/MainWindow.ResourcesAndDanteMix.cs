/*
 * Holds the main window's shared image resources and file paths, and handles the group-one and
 * group-two mix toggles, scroll arrows and volume sliders. Each toggle handler reads its button's
 * "off"/"on" text and finds the receiver from the GrpID_0 to GrpID_5 token in the selected group
 * string (Grp_One or Grp_Two). It then sets that receiver's per-group play flag, swaps the group
 * icon between white and green, and flips the button text. The volume handlers turn slider
 * decibels into a linear gain stored in dante_Volume_GrpOne or dante_Volume_GrpTwo. Switching on
 * only works once a group string has been chosen; otherwise a message dialog is shown.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

using NAudio.Wave;

using NewTek;
using NewTek.NDI;

using Newtonsoft.Json;
using FindSources;
using System.Windows.Ink;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using static DradaVel.MainWindow;

namespace DradaVel
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Read once when the type is initialized, so the value stays fixed for the life of the
        /// process.
        /// </summary>
        private static string _thisPcName = System.Environment.MachineName;

        /// <summary>
        /// Each image is loaded from an application pack resource during type initialization and is
        /// static, so every MainWindow instance shares the same objects.
        /// </summary>
        private static BitmapImage Resource_Icon_SDI_White = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/Icon_SDI_White.png"));
        private static BitmapImage Resource_Icon_Group_White = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/Icon_Group_White.png"));
        /// <summary>
        /// The Group white/green pair is what both mix toggles below swap between: white marks off,
        /// green marks on.
        /// </summary>
        private static BitmapImage Resource_Icon_Group_Green = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/Icon_Group_Green.png"));
        private static BitmapImage Resource_Icon_Headset_White = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/Icon_Headset_White.png"));
        private static BitmapImage Resource_Icon_Headset_Green = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/Icon_Headset_Green.png"));
        private static BitmapImage Resource_Icon_Volume_White = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/Icon_Speaker_White.png"));
        private static BitmapImage Resource_Icon_Volume_Green = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/Icon_Speaker_Green.png"));
        private static BitmapImage Resource_Icon_Settings_White = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/Icon_Settings_White.png"));
        /// <summary>
        /// Active and inactive talk images are separate resources, so switching state means
        /// assigning the other image rather than recoloring one.
        /// </summary>
        private static BitmapImage Resource_Icon_Talk_Active = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/ptt-red.png"));
        private static BitmapImage Resource_Icon_Talk_InActive = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/ptt-green.png"));
        private static BitmapImage Resource_Background = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/background.png"));

        /// <summary>
        /// Per-group talk images follow the same active/inactive pairing, with one pair for group
        /// one and one for group two.
        /// </summary>
        private static BitmapImage Resource_Icon_Group1_Talk_Active = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/group1-red.png"));
        private static BitmapImage Resource_Icon_Group1_Talk_InActive = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/group1-green.png"));
        private static BitmapImage Resource_Icon_Group2_Talk_Active = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/group2-red.png"));
        private static BitmapImage Resource_Icon_Group2_Talk_InActive = new BitmapImage(new Uri("pack://application:,,,/DradaVel;component/Resources/group2-green.png")); 

        /// <summary>
        /// Built from the current working directory when the type is initialized, not from the
        /// executable's folder, so the path depends on where the process was started.
        /// </summary>
        public static readonly string Lic_file = Directory.GetCurrentDirectory() + "\\lic.CDM";
        public static readonly string lite_file = Directory.GetCurrentDirectory() + "\\lite.CDM";

        /// <summary>
        /// Delegate shapes that each take one string, or one border, as their single argument.
        /// </summary>
        private delegate void ActivationDelegateLic(string module);
        private delegate void SelectMainSourceDelegate(string sourceName);
        private delegate void SetTallyBorder_delegate(ReceiveViewBorder previewBorder);
        private delegate void SourceDelegate(string sourceName);
        private delegate void SourceDelegateLic(string LicenseKey);
        private delegate void UpdateMainSourceDelegate(string sourceName);

        /// <summary>
        /// Pairs a display string with a separate value string, so a list can show one text while
        /// carrying another.
        /// </summary>
        public class NDISource
        {
            public string itemText { get; set; }

            public string value { get; set; }
        }

        /// <summary>
        /// Same text/value pairing as NDISource, used for group entries.
        /// </summary>
        public class GrpList
        {
            public string grpText { get; set; }
            public string value { get; set; }
        }

        /// <summary>
        /// Toggles group-one mix playback on the receiver chosen by Grp_One. Trace: with Grp_One
        /// "GrpID_3" and the button reading "off", the checks skip tokens 0 to 2 and set
        /// receiver_Comms_three.Dante_mic_play_GrpOne to true. The icon turns green and the button
        /// text becomes "on".
        /// </summary>
        private void Dante_Mix_GrpOne(object sender, RoutedEventArgs e)
        {
            // The handler assumes it is wired to a Button whose Content is a string of "off" or
            // "on"; any other sender leaves myButton null and the next line throws.
            Button myButton = sender as Button;

            // Captured before the text is flipped, so Grp_One_Dante_Mix holds the state at click
            // time, e.g. "off" for the click that switches it on.
            Grp_One_Dante_Mix = myButton.Content.ToString();

            // Content is an object, so Equals compares by string value only when Content is a
            // string; any other text matches neither branch and nothing changes.
            if (myButton.Content.Equals("off") == true)
            {
                // With no group selected there is no receiver to enable, so the user is told and
                // flags, icon and text stay as they were.
                if (string.IsNullOrEmpty(Grp_One))
                {
                    FindSources.Messages popUp = new FindSources.Messages();

                    popUp.Message.Content = "Please Select a Group";
                    // ShowDialog blocks this handler until the message window closes.
                    popUp.ShowDialog();

                    return;

                }
                else if (Grp_One.Contains("GrpID_0") == true)
                {
                    // Checks run in order from 0 to 5 using Contains, so the first token found in
                    // the string wins. If none of the six tokens appears, the method falls through
                    // and changes nothing except Grp_One_Dante_Mix.
                    receiver_Comms_zero.Dante_mic_play_GrpOne = true;

                    // dntgpone is the group-one icon brush; the green image shows the mix is on.
                    dntgpone.ImageSource = Resource_Icon_Group_Green;

                    // Flipping the text makes the next click take the "on" branch.
                    myButton.Content = "on";

                    return;

                }
                else if (Grp_One.Contains("GrpID_1") == true)
                {
                    receiver_Comms_one.Dante_mic_play_GrpOne = true;

                    dntgpone.ImageSource = Resource_Icon_Group_Green;

                    myButton.Content = "on";

                    return;

                }
                else if (Grp_One.Contains("GrpID_2") == true)
                {
                    receiver_Comms_two.Dante_mic_play_GrpOne = true;

                    dntgpone.ImageSource = Resource_Icon_Group_Green;

                    myButton.Content = "on";

                    return;

                }
                else if (Grp_One.Contains("GrpID_3") == true)
                {
                    receiver_Comms_three.Dante_mic_play_GrpOne = true;

                    dntgpone.ImageSource = Resource_Icon_Group_Green;

                    myButton.Content = "on";

                    return;

                }
                else if (Grp_One.Contains("GrpID_4") == true)
                {
                    receiver_Comms_four.Dante_mic_play_GrpOne = true;

                    dntgpone.ImageSource = Resource_Icon_Group_Green;

                    myButton.Content = "on";

                    return;

                }
                else if (Grp_One.Contains("GrpID_5") == true)
                {
                    receiver_Comms_five.Dante_mic_play_GrpOne = true;

                    dntgpone.ImageSource = Resource_Icon_Group_Green;

                    myButton.Content = "on";

                    return;

                }
            }
            else if (myButton.Content.Equals("on") == true)
            {
                // With no group selected the target receiver cannot be identified, so the flag is
                // cleared on all six receivers and group one stops playing everywhere.
                if (string.IsNullOrEmpty(Grp_One))
                {

                    receiver_Comms_zero.Dante_mic_play_GrpOne = false;
                    receiver_Comms_one.Dante_mic_play_GrpOne = false;
                    receiver_Comms_two.Dante_mic_play_GrpOne = false;
                    receiver_Comms_three.Dante_mic_play_GrpOne = false;
                    receiver_Comms_four.Dante_mic_play_GrpOne = false;
                    receiver_Comms_five.Dante_mic_play_GrpOne = false;

                    // Icon and text are reset here the same way as in the single-receiver
                    // branches.
                    dntgpone.ImageSource = Resource_Icon_Group_White;

                    myButton.Content = "off";

                    return;

                }
                else if (Grp_One.Contains("GrpID_0") == true)
                {
                    // Only the receiver named by Grp_One is cleared. If Grp_One changed while the
                    // mix was on, the receiver enabled earlier keeps its flag.
                    receiver_Comms_zero.Dante_mic_play_GrpOne = false;

                    dntgpone.ImageSource = Resource_Icon_Group_White;

                    myButton.Content = "off";

                    return;

                }
                else if (Grp_One.Contains("GrpID_1") == true)
                {
                    receiver_Comms_one.Dante_mic_play_GrpOne = false;

                    dntgpone.ImageSource = Resource_Icon_Group_White;

                    myButton.Content = "off";

                    return;

                }
                else if (Grp_One.Contains("GrpID_2") == true)
                {
                    receiver_Comms_two.Dante_mic_play_GrpOne = false;

                    dntgpone.ImageSource = Resource_Icon_Group_White;

                    myButton.Content = "off";

                    return;

                }
                else if (Grp_One.Contains("GrpID_3") == true)
                {
                    receiver_Comms_three.Dante_mic_play_GrpOne = false;

                    dntgpone.ImageSource = Resource_Icon_Group_White;

                    myButton.Content = "off";

                    return;

                }
                else if (Grp_One.Contains("GrpID_4") == true)
                {
                    receiver_Comms_four.Dante_mic_play_GrpOne = false;

                    dntgpone.ImageSource = Resource_Icon_Group_White;

                    myButton.Content = "off";

                    return;

                }
                else if (Grp_One.Contains("GrpID_5") == true)
                {
                    receiver_Comms_five.Dante_mic_play_GrpOne = false;

                    dntgpone.ImageSource = Resource_Icon_Group_White;

                    myButton.Content = "off";

                    return;

                }
            }

        }

        /// <summary>
        /// Mirror of Dante_Mix_GrpOne for group two: it reads Grp_Two, sets Dante_mic_play_Grptwo
        /// on one of the six receivers, and uses the dntgtwo icon.
        /// </summary>
        private void Dante_Mix_GrpTwo(object sender, RoutedEventArgs e)
        {
            Button myButton = sender as Button;

            // As for group one, this records the text from before the flip.
            Grp_Two_Dante_Mix = myButton.Content.ToString();

            if (myButton.Content.Equals("off") == true)
            {
                // An empty Grp_Two shows the same prompt and leaves everything unchanged.
                if (string.IsNullOrEmpty(Grp_Two))
                {
                    FindSources.Messages popUp = new FindSources.Messages();

                    popUp.Message.Content = "Please Select a Group";
                    popUp.ShowDialog();

                    return;

                }
                else if (Grp_Two.Contains("GrpID_0") == true)
                {
                    // First matching token from 0 to 5 wins; a string with no token changes
                    // nothing.
                    receiver_Comms_zero.Dante_mic_play_Grptwo = true;

                    dntgtwo.ImageSource = Resource_Icon_Group_Green;

                    myButton.Content = "on";

                    return;

                }
                else if (Grp_Two.Contains("GrpID_1") == true)
                {
                    receiver_Comms_one.Dante_mic_play_Grptwo = true;

                    dntgtwo.ImageSource = Resource_Icon_Group_Green;

                    myButton.Content = "on";

                    return;

                }
                else if (Grp_Two.Contains("GrpID_2") == true)
                {
                    receiver_Comms_two.Dante_mic_play_Grptwo = true;

                    dntgtwo.ImageSource = Resource_Icon_Group_Green;

                    myButton.Content = "on";

                    return;

                }
                else if (Grp_Two.Contains("GrpID_3") == true)
                {
                    receiver_Comms_three.Dante_mic_play_Grptwo = true;

                    dntgtwo.ImageSource = Resource_Icon_Group_Green;

                    myButton.Content = "on";

                    return;

                }
                else if (Grp_Two.Contains("GrpID_4") == true)
                {
                    receiver_Comms_four.Dante_mic_play_Grptwo = true;

                    dntgtwo.ImageSource = Resource_Icon_Group_Green;

                    myButton.Content = "on";

                    return;

                }
                else if (Grp_Two.Contains("GrpID_5") == true)
                {
                    receiver_Comms_five.Dante_mic_play_Grptwo = true;

                    dntgtwo.ImageSource = Resource_Icon_Group_Green;

                    myButton.Content = "on";

                    return;

                }
            }
            else if (myButton.Content.Equals("on") == true)
            {
                if (string.IsNullOrEmpty(Grp_Two))
                {
                    // Clears group two on every receiver when no group is known.
                    receiver_Comms_zero.Dante_mic_play_Grptwo = false;
                    receiver_Comms_one.Dante_mic_play_Grptwo = false;
                    receiver_Comms_two.Dante_mic_play_Grptwo = false;
                    receiver_Comms_three.Dante_mic_play_Grptwo = false;
                    receiver_Comms_four.Dante_mic_play_Grptwo = false;
                    receiver_Comms_five.Dante_mic_play_Grptwo = false;

                    dntgtwo.ImageSource = Resource_Icon_Group_White;

                    myButton.Content = "off";

                    return;

                }
                else if (Grp_Two.Contains("GrpID_0") == true)
                {
                    // Clears only the receiver the current Grp_Two string names.
                    receiver_Comms_zero.Dante_mic_play_Grptwo = false;

                    dntgtwo.ImageSource = Resource_Icon_Group_White;

                    myButton.Content = "off";

                    return;

                }
                else if (Grp_Two.Contains("GrpID_1") == true)
                {
                    receiver_Comms_one.Dante_mic_play_Grptwo = false;

                    dntgtwo.ImageSource = Resource_Icon_Group_White;

                    myButton.Content = "off";

                    return;

                }
                else if (Grp_Two.Contains("GrpID_2") == true)
                {
                    receiver_Comms_two.Dante_mic_play_Grptwo = false;

                    dntgtwo.ImageSource = Resource_Icon_Group_White;

                    myButton.Content = "off";

                    return;

                }
                else if (Grp_Two.Contains("GrpID_3") == true)
                {
                    receiver_Comms_three.Dante_mic_play_Grptwo = false;

                    dntgtwo.ImageSource = Resource_Icon_Group_White;

                    myButton.Content = "off";

                    return;

                }
                else if (Grp_Two.Contains("GrpID_4") == true)
                {
                    receiver_Comms_four.Dante_mic_play_Grptwo = false;

                    dntgtwo.ImageSource = Resource_Icon_Group_White;

                    myButton.Content = "off";

                    return;

                }
                else if (Grp_Two.Contains("GrpID_5") == true)
                {
                    receiver_Comms_five.Dante_mic_play_Grptwo = false;

                    dntgtwo.ImageSource = Resource_Icon_Group_White;

                    myButton.Content = "off";

                    return;

                }
            }

        }

        /// <summary>
        /// Each arrow click moves the group-one strip by 270 units; pairs of right and left clicks
        /// cancel out.
        /// </summary>
        private void Grpone_Move_Right(object sender, RoutedEventArgs e)
        {
            // ScrollToHorizontalOffset takes effect on the next layout pass, so forcing layout
            // first makes HorizontalOffset include any earlier pending scroll and lets quick
            // repeated clicks add up.
            scrollone.UpdateLayout();

            // ScrollViewer keeps the requested offset within its scrollable range, so clicking
            // past either end stops at the edge.
            scrollone.ScrollToHorizontalOffset(scrollone.HorizontalOffset + 270);
        }

        /// <summary>
        /// Same step as moving right but in the opposite direction, from offset 0 toward the left
        /// edge.
        /// </summary>
        private void Grpone_Move_Left(object sender, RoutedEventArgs e)
        {
            scrollone.UpdateLayout();

            scrollone.ScrollToHorizontalOffset(scrollone.HorizontalOffset - 270);
        }

        /// <summary>
        /// Group-two copy of the scroll handlers, acting on scrolltwo with the same 270-unit step.
        /// </summary>
        private void Grptwo_Move_Right(object sender, RoutedEventArgs e)
        {
            scrolltwo.UpdateLayout();

            scrolltwo.ScrollToHorizontalOffset(scrolltwo.HorizontalOffset + 270);
        }

        /// <summary>
        /// Left step for scrolltwo; layout is flushed first for the same reason as group one.
        /// </summary>
        private void Grptwo_Move_Left(object sender, RoutedEventArgs e)
        {
            scrolltwo.UpdateLayout();

            scrolltwo.ScrollToHorizontalOffset(scrolltwo.HorizontalOffset - 270);
        }

        /// <summary>
        /// Runs on every slider change and treats the slider value as decibels.
        /// </summary>
        private void GrpOne_Volume(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The tooltip shows the raw double, so a fractional position shows all its digits,
            // e.g. "-6.25dB".
            audiosliderGrpone.ToolTip = audiosliderGrpone.Value + "dB";

            // Gain is 10^(dB/20): -6 dB gives about 0.501, +6 dB about 1.995, and 0 dB gives
            // exactly 1, the same value the formula would produce.
            if (audiosliderGrpone.Value == 0)
            {
                dante_Volume_GrpOne = 1;
            }
            else
            {
                //convert dB to Amplitude
                dante_Volume_GrpOne = Math.Pow(10, audiosliderGrpone.Value / 20);
            }

        }

        /// <summary>
        /// Same decibel-to-gain conversion as GrpOne_Volume, written to dante_Volume_GrpTwo.
        /// </summary>
        private void GrpTwo_Volume(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Tooltip for the group-two slider, unrounded as for group one.
            audiosliderGrptwo.ToolTip = audiosliderGrptwo.Value + "dB";

            // 0 dB maps to unity gain; e.g. -20 dB gives 10^(-1) = 0.1.
            if (audiosliderGrptwo.Value == 0)
            {
                dante_Volume_GrpTwo = 1;
            }
            else
            {
                //convert dB to Amplitude
                dante_Volume_GrpTwo = Math.Pow(10, audiosliderGrptwo.Value / 20);
            }

        }


    }
    /// <summary>
    /// Bundles six group ID strings, indexed 0 to 5 to match the GrpID_ tokens the toggle handlers
    /// search for.
    /// </summary>
    public class Comms_Grp
    {
        /// <summary>
        /// Plain backing fields; the properties add no checks, so any string, including null or
        /// empty, is stored as given.
        /// </summary>
        private string grpID_0;
        private string grpID_1;
        private string grpID_2;
        private string grpID_3;
        private string grpID_4;
        private string grpID_5;

        public string GrpID_0 { get => grpID_0; set => grpID_0 = value; }
        public string GrpID_1 { get => grpID_1; set => grpID_1 = value; }
        public string GrpID_2 { get => grpID_2; set => grpID_2 = value; }
        public string GrpID_3 { get => grpID_3; set => grpID_3 = value; }
        public string GrpID_4 { get => grpID_4; set => grpID_4 = value; }
        public string GrpID_5 { get => grpID_5; set => grpID_5 = value; }

        /// <summary>
        /// Arguments are assigned by position, so the first argument becomes GrpID_0 and the last
        /// becomes GrpID_5.
        /// </summary>
        public Comms_Grp(string grpID_0, string grpID_1, string grpID_2, string grpID_3, string grpID_4, string grpID_5)
        {


            // The parameters share the fields' names, so assigning through the properties is what
            // stores them; a bare grpID_0 = grpID_0 would only assign the parameter to itself.
            GrpID_0 = grpID_0;
            GrpID_1 = grpID_1;
            GrpID_2 = grpID_2;
            GrpID_3 = grpID_3;
            GrpID_4 = grpID_4;
            GrpID_5 = grpID_5;
        }

    }

}
