/*
 * Builds the tiles of the monitoring wall and turns clicks on them into talkback changes. Each
 * tile stacks a title above a grid that holds a black preview border (with the video viewer, or a
 * headset placeholder when there is no video source), two level meters, a row of control icons and
 * a vertical volume slider. Each tile makes two NDI receive views: one for the video source and
 * one for the comms source. Its parts are stored in shared lists and in a Grp_One or Grp_Two
 * record, so other handlers can find them later. Clicking a tile's border, or calling one of the
 * keyboard methods, mutes or unmutes that source on the comms receivers.
 */
using Newtonsoft.Json;
using Nancy.Json;
using NewTek;
using NewTek.NDI.WPF;
using NewTek.NDI;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Point = System.Windows.Point;
using System.Net.Http;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.TextFormatting;
using Console = System.Console;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using NAudio.Wave;
using System.Security.Principal;
using DeviceId;
using System.Net.Http.Headers;
using Microsoft.Win32;
using FindSources;
using System.Windows.Input.StylusPlugIns;

namespace DradaVel
{
    public partial class MainWindow : Window
    {
        #region  properties

        /// <summary>
        /// Builds one tile for a source in group one and returns the panel that holds it.
        /// meldeFenCommsSource must always be a real source name. meldeFenSource may be the text
        /// "null" (a string, not a null reference), meaning there is no video source. The tile is
        /// also registered in bd_Studio, bd_Comms, m_previewBorders, m_previewGpOne and grp_One;
        /// with groupTwo, in group two's lists and wired to group two's handlers instead.
        /// </summary>
        private System.Windows.Controls.StackPanel GetStackPanelGroupOne(string meldeFenSource, string meldeFenCommsSource, string grp, string Mixminus, bool groupTwo = false)
        {
            // Group two gets its own headset and volume handlers. Wrapping one branch in an
            // explicit delegate gives the conditional expression a single delegate type.
            MouseButtonEventHandler headsetClick = groupTwo ? HeadsetImage_Mouse : new MouseButtonEventHandler(HeadsetImage_MouseDown);
            MouseButtonEventHandler volumeClick = groupTwo ? VolumeImage_Mouse : new MouseButtonEventHandler(VolumeImage_MouseDown);
            TextBlock tb = new TextBlock();
            Color brushColor = (Color)ColorConverter.ConvertFromString("#505050");
            tb.Foreground = new SolidColorBrush(brushColor);
            tb.FontSize = 20;
            // The tooltip is the text from the first "(" to the end of the name, so "HOST (Cam 1)"
            // gives "(Cam 1)". A comms name with no "(" makes IndexOf return -1, and Substring(-1)
            // throws ArgumentOutOfRangeException.
            tb.ToolTip = meldeFenCommsSource.Substring(meldeFenCommsSource.IndexOf("("));
            tb.FontWeight = FontWeights.Bold;
            tb.FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Fonts/#Lato");
            tb.Margin = new Thickness(18, 15, 0, 10);
            tb.Text = Helper.trimNdiSourceName(meldeFenCommsSource);

            // The icon bar is 210 wide, the same width as the preview border above it. Its four
            // columns and two rows hold the group, headset, volume and settings icons.
            Grid gridRadio = new Grid();
            gridRadio.Height = 60;
            gridRadio.Width = 210;
            ColumnDefinition c_0 = new ColumnDefinition();
            ColumnDefinition c_1 = new ColumnDefinition();
            ColumnDefinition c_2 = new ColumnDefinition();
            ColumnDefinition c_3 = new ColumnDefinition();
            gridRadio.ColumnDefinitions.Add(c_0);
            gridRadio.ColumnDefinitions.Add(c_1);
            gridRadio.ColumnDefinitions.Add(c_2);
            gridRadio.ColumnDefinitions.Add(c_3);
            RowDefinition r1 = new RowDefinition();
            RowDefinition r2 = new RowDefinition();
            gridRadio.RowDefinitions.Add(r1);
            gridRadio.RowDefinitions.Add(r2);
            gridRadio.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            gridRadio.Margin = new Thickness(20, 8, 0, 0);

            System.Windows.Controls.Image sdi = new System.Windows.Controls.Image();
            sdi.Width = 20;
            sdi.Height = 20;
            sdi.Source = Resource_Icon_SDI_White;
            sdi.Visibility = Visibility.Hidden;

            GroupingImage imgGroupOne = new GroupingImage();
            imgGroupOne.Width = 30;
            imgGroupOne.Height = 30;
            imgGroupOne.HostName = meldeFenCommsSource;
            imgGroupOne.Grp = grp;
            // The match is exact and case-sensitive. Only the string "False" takes the muted path
            // with the white group icon. Any other value, including "false" or "", calls
            // InitUnMute and shows the green icon.
            if (Mixminus.Equals("False"))
            {
                imgGroupOne.Source = Resource_Icon_Group_White;
                InitMute(meldeFenCommsSource, grp);
            }
            else
            {
                InitUnMute(meldeFenCommsSource, grp);
                imgGroupOne.Source = Resource_Icon_Group_Green;
            }
            imgGroupOne.MouseDown += GroupImage_MouseDown;
            imgGroupOne.Visibility = Visibility.Visible;
            // In Lite mode the group icon is collapsed, and further down it is also left out of
            // the icon grid.
            if (mode.Equals("Lite"))
            {
                imgGroupOne.Visibility = Visibility.Collapsed;
            }

            System.Windows.Controls.Slider volumeSlider = new System.Windows.Controls.Slider();

            // Slider, headset, volume and settings names all use the host of the video source,
            // falling back to the comms source when the video source is "null". Hyphens are
            // replaced because WPF rejects a Name that is not a valid identifier, so a host of
            // STUDIO-PC gives vol_STUDIO_PC.
            if (meldeFenSource != "null")
            {
                volumeSlider.Name = "vol_" + Helper.GetHostName(meldeFenSource).Replace("-", "_");
            }
            else
            {
                volumeSlider.Name = "vol_" + Helper.GetHostName(meldeFenCommsSource).Replace("-", "_");
            }


            volumeSlider.Orientation = System.Windows.Controls.Orientation.Vertical;


            System.Windows.Style volumeStyle = FindResource("AppSliderStyle") as System.Windows.Style;
            volumeSlider.Margin = new Thickness(-50, 0, 0, 35);
            volumeSlider.Style = volumeStyle;
            // Minimum and maximum are set before Value, so the starting 0 is coerced into that
            // range. With snapping on, the thumb moves in steps of 2 counted from Minimum.
            volumeSlider.Maximum = maximum;
            volumeSlider.Minimum = minimum;
            volumeSlider.MinHeight = 120;
            volumeSlider.Value = 0;
            volumeSlider.IsSnapToTickEnabled = true;
            volumeSlider.TickFrequency = 2;
            volumeSlider.AutoToolTipPlacement = AutoToolTipPlacement.BottomRight;
            volumeSlider.TickPlacement = TickPlacement.BottomRight;
            // Group two's slider goes to panelVolumeSlider_ValueChange and group one's to
            // panelVolumeSlider_ValueChanged.
            volumeSlider.ValueChanged += groupTwo ? panelVolumeSlider_ValueChange : new RoutedPropertyChangedEventHandler<double>(panelVolumeSlider_ValueChanged);
            volumeSlider.TouchDown += SizeSlider_TouchDown;
            volumeSlider.Height = 120;
            volumeSlider.IsTabStop = false;

            // This viewer shows the video source. It and the audio viewer below share one
            // ReceiverName built from this PC's name. Its volume is first set from the slider's
            // starting value of 0.
            ReceiveView receiveviewer = new ReceiveView();
            receiveviewer.ReceiverName = _thisPcName + "MeldeFenComms_Main";
            setNdiReceiveViewerVolume(receiveviewer, volumeSlider.Value);



            receiveviewer.Margin = new Thickness(0, 0, 0, 0);
            receiveviewer.MouseRightButtonDown += MainViewer_MouseDown;

            receiveviewer.Height = 120;
            receiveviewer.Width = 210;

            // With no video source, the viewer stays unconnected. It is still added to the studio
            // list and handed to the headset and volume icons, so those lists stay in step with
            // the comms list.
            if (meldeFenSource != "null")
            {
                Source bdSource = new Source(meldeFenSource);
                receiveviewer.ConnectedSource = bdSource;
            }


            // add to the list

            (groupTwo ? bd_Studio_two : bd_Studio).Add(receiveviewer);
            // Registered after the viewer is added to its group's studio list.
            receiveviewer.MetaDataChanged += NdiReceiveViewer_MetaDataChanged;



            // This headset image fills the border only when there is no video source. Because it
            // is Hidden rather than Collapsed, it keeps its 150x30 layout space but is not drawn,
            // so the border stays black.
            System.Windows.Controls.Image headset = new System.Windows.Controls.Image();
            headset.Width = 150;
            headset.Height = 30;
            headset.Source = Resource_Icon_Headset_White;
            headset.Visibility = Visibility.Hidden;

            // Left and right meters are 120 high to match the preview. They share the preview's
            // grid cell, so they are drawn over the border's left edge at offsets 5 and 12.
            System.Windows.Controls.ProgressBar progressBarLeft = new System.Windows.Controls.ProgressBar();
            progressBarLeft.Width = 5;
            progressBarLeft.Height = 120;
            progressBarLeft.Margin = new Thickness(5, 0, 0, 0);
            progressBarLeft.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

            System.Windows.Style PMeter = FindResource("VolumeMeter") as System.Windows.Style;
            progressBarLeft.Style = PMeter;
            progressBarLeft.Orientation = System.Windows.Controls.Orientation.Vertical;

            System.Windows.Controls.ProgressBar progressBarRight = new System.Windows.Controls.ProgressBar();
            progressBarRight.Width = 5;
            progressBarRight.Height = 120;
            progressBarRight.Margin = new Thickness(12, 0, 0, 0);
            progressBarRight.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            progressBarRight.Style = PMeter;
            progressBarRight.Orientation = System.Windows.Controls.Orientation.Vertical;




            // The second viewer listens to the comms source. It starts at volume 0.01 with audio
            // disabled, and goes into group one's or group two's comms list.
            ReceiveView receiveviewer_audio = new ReceiveView();
            receiveviewer_audio.ReceiverName = _thisPcName + "MeldeFenComms_Main";
            setNdiReceiveViewerVolume(receiveviewer_audio, 0.01);
            receiveviewer_audio.Margin = new Thickness(0, 3, 0, 3);

            receiveviewer_audio.ConnectedSource = new Source(meldeFenCommsSource);

            receiveviewer_audio.IsAudioEnabled = false;
            (groupTwo ? bd_Comms_two : bd_Comms).Add(receiveviewer_audio);

            // The headset and volume icons each take both viewers, so their click handlers can act
            // on the video and comms streams of this one tile.
            AudioChannel imgHeadset = new AudioChannel(receiveviewer, receiveviewer_audio);
            imgHeadset.Width = 30;
            imgHeadset.Height = 30;
            if (meldeFenSource != "null")
            {
                imgHeadset.Name = "imgHeadset_" + Helper.GetHostName(meldeFenSource).Replace("-", "_");
                imgHeadset.Source = Resource_Icon_Headset_White;
                imgHeadset.MouseDown += headsetClick;
            }
            else
            {
                imgHeadset.Name = "imgHeadset_" + Helper.GetHostName(meldeFenCommsSource).Replace("-", "_");
                imgHeadset.Source = Resource_Icon_Headset_White;
                imgHeadset.MouseDown += headsetClick;
            }
            VolumeImage imgVolumeMute = new VolumeImage(receiveviewer, receiveviewer_audio);
            imgVolumeMute.Width = 30;
            imgVolumeMute.Height = 30;
            if (meldeFenSource != "null")
            {
                imgVolumeMute.Name = "imgVolumeMute_" + Helper.GetHostName(meldeFenSource).Replace("-", "_");
                imgVolumeMute.Source = Resource_Icon_Volume_Green;
                imgVolumeMute.MouseDown += volumeClick;
            }
            else
            {
                imgVolumeMute.Name = "imgVolumeMute_" + Helper.GetHostName(meldeFenCommsSource).Replace("-", "_");
                imgVolumeMute.Source = Resource_Icon_Volume_Green;
                imgVolumeMute.MouseDown += volumeClick;
            }
            SettingsImage imgSettings = new SettingsImage();
            if (meldeFenSource != "null")
            {
                imgSettings.SourceName = meldeFenSource;
                imgSettings.Width = 30;
                imgSettings.Height = 30;
                imgSettings.Name = "imgSettings_" + Helper.GetHostName(meldeFenSource).Replace("-", "_");
                imgSettings.Source = Resource_Icon_Settings_White;
                imgSettings.MouseDown += SettingsImage_MouseDown;
            }
            else
            {
                imgSettings.SourceName = meldeFenCommsSource;
                imgSettings.Width = 30;
                imgSettings.Height = 30;
                imgSettings.Name = "imgSettings_" + Helper.GetHostName(meldeFenCommsSource).Replace("-", "_");
                imgSettings.Source = Resource_Icon_Settings_White;
                imgSettings.MouseDown += SettingsImage_MouseDown;
            }

            // The border carries the comms source name and group string, which
            // ReceiveViewBorder_MouseLeftButtonDown later reads as Source and Grp. The three icons
            // passed in let it reach the tile's controls.
            ReceiveViewBorder borderPreview_0 = new ReceiveViewBorder(false, false, meldeFenCommsSource, grp, imgGroupOne, imgVolumeMute, imgHeadset);
            borderPreview_0.Name = "previewBorder";
            borderPreview_0.Height = 120;
            borderPreview_0.Width = 210;
            // "#505050" is the grey of an idle tile. The click handler sets it back on a single
            // click and turns the border blue on a double click.
            Color brushColor1 = (Color)ColorConverter.ConvertFromString("#505050");
            borderPreview_0.CornerRadius = new System.Windows.CornerRadius(2);

            borderPreview_0.BorderBrush = new SolidColorBrush(brushColor1);
            borderPreview_0.Background = new SolidColorBrush(System.Windows.Media.Colors.Black);
            borderPreview_0.BorderThickness = new Thickness(2);
            borderPreview_0.Margin = new Thickness(20, 0, 0, 0);

            if (meldeFenSource != "null")
            {
                borderPreview_0.Child = receiveviewer;
            }
            else
            {
                borderPreview_0.Child = headset;
            }
            borderPreview_0.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            // AllowDrop is turned on so the border can be a drop target. The left-button handler
            // drives mute and unmute.
            borderPreview_0.MouseLeftButtonDown += ReceiveViewBorder_MouseLeftButtonDown;
            borderPreview_0.AllowDrop = true;
            // add to the lists...
            m_previewBorders.Add(borderPreview_0);
            (groupTwo ? m_previewGpTwo : m_previewGpOne).Add(borderPreview_0);
            Console.WriteLine(m_previewGpOne.Count);

            Grid p_0 = new Grid();
            p_0.Children.Add(borderPreview_0);
            p_0.Children.Add(progressBarLeft);
            p_0.Children.Add(progressBarRight);

            // Lite mode puts three icons in columns 0 to 2 and widens the left margin to 50. The
            // full layout leaves column 3 empty and asks for column 4. The icon grid has only four
            // columns, so WPF clamps the settings icon into column 3.
            if (mode.Equals("Lite"))
            {
                gridRadio.Margin = new Thickness(50, 8, 0, 0);
                Grid.SetRow(imgHeadset, 0);
                Grid.SetColumn(imgHeadset, 0);
                Grid.SetRow(imgVolumeMute, 0);
                Grid.SetColumn(imgVolumeMute, 1);
                Grid.SetRow(imgSettings, 0);
                Grid.SetColumn(imgSettings, 2);
            }
            else
            {
                Grid.SetRow(imgGroupOne, 0);
                Grid.SetColumn(imgGroupOne, 0);
                Grid.SetRow(imgHeadset, 0);
                Grid.SetColumn(imgHeadset, 1);
                Grid.SetRow(imgVolumeMute, 0);
                Grid.SetColumn(imgVolumeMute, 2);
                Grid.SetRow(imgSettings, 0);
                Grid.SetColumn(imgSettings, 4);
            }
            if (mode.Equals("Lite"))
            {
                gridRadio.Children.Add(imgHeadset);
                gridRadio.Children.Add(imgVolumeMute);
                gridRadio.Children.Add(imgSettings);
            }
            else
            {
                gridRadio.Children.Add(imgHeadset);
                gridRadio.Children.Add(imgGroupOne);
                gridRadio.Children.Add(imgVolumeMute);
                gridRadio.Children.Add(imgSettings);
            }

            // The outer tile grid has a 260 column for preview and icons and a 30 column for the
            // slider, above rows of 120 and 40. The slider's -50 left margin pulls it back toward
            // the preview.
            Grid innerGrid = new Grid();
            innerGrid.Height = 167;
            innerGrid.Width = 264;

            ColumnDefinition ici = new ColumnDefinition();
            ici.Width = new GridLength(260);
            ColumnDefinition icg = new ColumnDefinition();
            icg.Width = new GridLength(30);
            ColumnDefinition col3 = new ColumnDefinition();

            RowDefinition row1 = new RowDefinition();
            row1.Height = new GridLength(120);
            RowDefinition row2 = new RowDefinition();
            row2.Height = new GridLength(40);

            innerGrid.ColumnDefinitions.Add(ici);
            innerGrid.ColumnDefinitions.Add(icg);

            innerGrid.RowDefinitions.Add(row1);
            innerGrid.RowDefinitions.Add(row2);


            Grid.SetRow(p_0, 0);
            Grid.SetColumn(p_0, 0);

            Grid.SetRow(gridRadio, 1);
            Grid.SetColumn(gridRadio, 0);

            // The slider spans both rows, so it runs beside the preview and the icon bar.
            Grid.SetColumn(volumeSlider, 1);
            Grid.SetRowSpan(volumeSlider, 2);

            innerGrid.Children.Add(p_0);
            innerGrid.Children.Add(gridRadio);
            innerGrid.Children.Add(volumeSlider);

            // The panel holds the title first and then the tile grid. It is both the return value
            // and the panel stored in the group record.
            ViewerPanel vPannel_0 = new ViewerPanel();
            vPannel_0.Margin = new Thickness(0, 10, 10, 0);
            vPannel_0.Children.Add(tb);
            vPannel_0.Children.Add(innerGrid);
            vPannel_0.MilliSecondsToWait = 1000;

            // Audio on the video viewer is also turned off, so a new tile plays no sound from
            // either viewer until a handler turns it on.
            receiveviewer.IsAudioEnabled = false;

            // The record ties together the comms name, panel, both viewers, group, meters and
            // title, so later code can find every part of a tile from its source name.
            if (groupTwo)
                grp_Two.Add(new Grp_Two(meldeFenCommsSource, vPannel_0, receiveviewer_audio, receiveviewer, grp, progressBarLeft, progressBarRight, tb));
            else
                grp_One.Add(new Grp_One(meldeFenCommsSource, vPannel_0, receiveviewer_audio, receiveviewer, grp, progressBarLeft, progressBarRight, tb));

            // The caller must add the returned panel to the window; this method only builds and
            // registers it.
            return vPannel_0;
        }

        /// <summary>
        /// Group two uses the same builder; only the handlers and the lists it registers into
        /// differ.
        /// </summary>
        private System.Windows.Controls.StackPanel GetStackPanelGroupTwo(string meldeFenSource, string meldeFenCommsSource, string grp, string Mixminus)
        {
            return GetStackPanelGroupOne(meldeFenSource, meldeFenCommsSource, grp, Mixminus, true);
        }






        /// <summary>
        /// A double click unmutes the border's source and turns the border blue. A single click
        /// mutes it and turns it grey. WPF raises this event with ClickCount 1 on the first press
        /// of a double click and 2 on the second, so a double click first mutes, then unmutes, and
        /// ends blue.
        /// </summary>
        private void ReceiveViewBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A sender that is not a ReceiveViewBorder is ignored.
            ReceiveViewBorder obj = sender as ReceiveViewBorder;
            if (obj != null)
            {
                if (e.ClickCount > 1)
                {
                    // Groups are tested as substrings in order GrpID_0 to GrpID_5, and the first
                    // match picks the receiver. A Grp such as "GrpID_12" would match GrpID_1. A
                    // Grp with none of these changes neither the border nor any receiver.
                    if (obj.Grp.Contains("GrpID_0"))
                    {

                        obj.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        // On unmute the border turns blue before the receiver call. In the mute
                        // branches below, the receiver is muted before the border turns grey.
                        receiver_Comms_zero.UnMute_BD(obj.Source);
                   
                    }
                    else if (obj.Grp.Contains("GrpID_1"))
                    {
                        obj.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        receiver_Comms_one.UnMute_BD(obj.Source);
                    }
                    else if (obj.Grp.Contains("GrpID_2"))
                    {
                        obj.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        receiver_Comms_two.UnMute_BD(obj.Source);
                    }
                    else if (obj.Grp.Contains("GrpID_3"))
                    {
                        obj.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        receiver_Comms_three.UnMute_BD(obj.Source);
                    }
                    else if (obj.Grp.Contains("GrpID_4"))
                    {
                        obj.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        receiver_Comms_four.UnMute_BD(obj.Source);
                    }
                    else if (obj.Grp.Contains("GrpID_5"))
                    {
                        obj.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Blue);
                        receiver_Comms_five.UnMute_BD(obj.Source);
                    }
                }
                else if (e.ClickCount == 1)
                {
                    // Each branch mutes the source on that group's receiver, then turns the border
                    // back to the idle grey.
                    if (obj.Grp.Contains("GrpID_0"))
                    {
                        receiver_Comms_zero.Mute_BD(obj.Source);
                        Color brushColor = (Color)ColorConverter.ConvertFromString("#505050");
                        obj.BorderBrush = new SolidColorBrush(brushColor);
                    }
                    else if (obj.Grp.Contains("GrpID_1"))
                    {
                        receiver_Comms_one.Mute_BD(obj.Source);
                        Color brushColor = (Color)ColorConverter.ConvertFromString("#505050");
                        obj.BorderBrush = new SolidColorBrush(brushColor);
                    }
                    else if (obj.Grp.Contains("GrpID_2"))
                    {
                        receiver_Comms_two.Mute_BD(obj.Source);
                        Color brushColor = (Color)ColorConverter.ConvertFromString("#505050");
                        obj.BorderBrush = new SolidColorBrush(brushColor);
                    }
                    else if (obj.Grp.Contains("GrpID_3"))
                    {
                        receiver_Comms_three.Mute_BD(obj.Source);
                        Color brushColor = (Color)ColorConverter.ConvertFromString("#505050");
                        obj.BorderBrush = new SolidColorBrush(brushColor);
                    }
                    else if (obj.Grp.Contains("GrpID_4"))
                    {
                        receiver_Comms_four.Mute_BD(obj.Source);
                        Color brushColor = (Color)ColorConverter.ConvertFromString("#505050");
                        obj.BorderBrush = new SolidColorBrush(brushColor);
                    }
                    else if (obj.Grp.Contains("GrpID_5"))
                    {
                        receiver_Comms_five.Mute_BD(obj.Source);
                        Color brushColor = (Color)ColorConverter.ConvertFromString("#505050");
                        obj.BorderBrush = new SolidColorBrush(brushColor);

                    }
                }


            }

        }

        /// <summary>
        /// The keyboard twin of a double click on a tile: the mic goes to this one source. Each
        /// receiver matches only the slots it holds.
        /// </summary>
        private void mixGrpTwoUnMute(string source)
        {
            // Unlike the click handler, no group is chosen here: every receiver from
            // CommsReceivers is asked to unmute the source.
            foreach (var receiver in CommsReceivers())
            {
                receiver.UnMute_BD(source);
            }
        }

        /// <summary>
        /// The keyboard twin of a single click on a tile: the mic stops going to this source.
        /// </summary>
        private void mixGrpTwoMute(string source)
        {
            // Every receiver from CommsReceivers is asked to mute the source, and no tile border
            // colour is changed here.
            foreach (var receiver in CommsReceivers())
            {
                receiver.Mute_BD(source);
            }
        }

        #endregion
    }
}
