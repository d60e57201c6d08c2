/*
 * Runs the window's volume controls and the Dante bridge. Per-tile sliders and speaker icons find
 * their tile's controls by walking the panel tree, and a master slider sets the six comms
 * receivers. Checking Init starts the Dante library with a fixed four-in, four-out, 48000 Hz,
 * 64-sample setup and registers Callback. Callback then works on the shared planar Audio buffer
 * once per block: it stores input peaks, forwards receive pairs to two NDI senders, fills transmit
 * pairs from per-group frame syncs and can play receive pairs locally. UI handlers only flip the
 * flags Callback reads, a dispatcher timer turns the stored peaks into meter values, and
 * unchecking Init exits the library and destroys both senders.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Audinate.dal_dotnet;
using DradaVel;
using IxreTix;
using FindSources;
using NewTek;
using NewTek.NDI;
using NewTek.NDI.WPF;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace DradaVel
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Toggles a group two tile's speaker. It finds the inner Grid holding the clicked image by
        /// walking GroupTwoStackPanel's StackPanels, their Grid children and those Grids' Grid
        /// children, then takes the AudioChannel in that same inner Grid so its comms selection can
        /// be passed on when enabling. The icon currently shown is the toggle state, and e is never
        /// read.
        /// </summary>
        private void VolumeImage_Mouse(object sender, MouseButtonEventArgs e)
        {
            VolumeImage volumeButton = sender as VolumeImage;
            if (volumeButton != null)
            {
                var buttonState = volumeButton.Source;

                AudioChannel audioChannel = GroupTwoStackPanel.Children.Cast<UIElement>()
                    .Where(element => element is StackPanel)
                    .Select(element => element as StackPanel)
                    .ToList()
                    .SelectMany(panel => panel.Children.Cast<UIElement>(), (panel, child) => new { panel, child })
                    .Where(item => item.child is Grid)
                    .SelectMany(item => ((Grid)item.child).Children.Cast<UIElement>(), (item, subChild) => new { item, subChild })
                    .Where(entry => entry.subChild is Grid)
                    .SelectMany(entry => ((Grid)entry.subChild).Children.Cast<UIElement>(), (entry, img) => new { entry, img })
                    .Where(match => match.img is VolumeImage && match.img == volumeButton)
                    .Select(match => match.entry.subChild as Grid)
                    .FirstOrDefault()
                    .Children.Cast<UIElement>()
                    .Where(ue => ue is AudioChannel)
                    .Select(ue => ue as AudioChannel)
                    .FirstOrDefault();

                // White means muted, so it switches to green and enables volume with the tile
                // channel's comms selection; any other icon, green included, goes back to white
                // and disables.
                if (buttonState == Resource_Icon_Volume_White)
                {
                    volumeButton.Source = Resource_Icon_Volume_Green;
                    volumeButton.volumeEnabled(audioChannel.IsCommsSelected());
                }
                else
                {
                    volumeButton.Source = Resource_Icon_Volume_White;
                    volumeButton.volumeDisabled();
                }
            }
        }

        /// <summary>
        /// The keyboard twin of clicking a group two tile's speaker.
        /// </summary>
        private void volume_mute_two(VolumeImage volumeImage)
        {
            // Passing null for the event args works because the handler only reads sender.
            VolumeImage_Mouse(volumeImage, null);
        }

        /// <summary>
        /// Group one's per-tile slider, in dB. The slider sits directly in a tile Grid while the
        /// AudioChannel sits in a Grid nested inside that tile Grid, so the query climbs to the
        /// tile and then goes back down one level. The value becomes linear gain by 10^(dB/20): -6
        /// dB gives about 0.501, and -20 dB gives 0.1.
        /// </summary>
        private void panelVolumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider volSlider = sender as Slider;

            //calculate Volume
            double volumeToSet = 0.01f;
            volSlider.ToolTip = volSlider.Value.ToString() + "dB";

            // 0 dB is set directly to unity gain, the same value the formula would give; the 0.01
            // start value is overwritten in both branches.
            if (volSlider.Value == 0)
            {
                volumeToSet = 1;
            }
            else
            {
                volumeToSet = Math.Pow(10, volSlider.Value / 20.0);
            }

            Console.WriteLine(volumeToSet);

            //make sure GroupOneStackPanel is valid before trying to find child
            if(GroupOneStackPanel!=null){
                //find the slider, grab the panel, select the radio button and call GetSelectedAudio
                ReceiveView result = GroupOneStackPanel.Children.Cast<UIElement>()
                    .Where(panel => panel is StackPanel)
                    .Select(panel => panel as StackPanel)
                    .ToList()
                    .SelectMany(panel => panel.Children.Cast<UIElement>(), (panel, panelItem) => new { panel, panelItem })
                    .Where(i => i.panelItem is Grid)
                    .SelectMany(item => ((Grid)item.panelItem).Children.Cast<UIElement>(), (item, ue) => new { item, ue })
                    .Where(entry => entry.ue is Slider && entry.ue == volSlider)
                    .Select(entry => entry.item.panelItem as Grid)
                    .FirstOrDefault()
                    .Children.Cast<UIElement>()
                    .Where(subChild => subChild is Grid)
                    .SelectMany(subChild => ((Grid)subChild).Children.Cast<UIElement>(), (subChild, ue)=> new {subChild,ue})
                    .Where(pair =>pair.ue is AudioChannel)
                    .Select(pair => pair.ue as AudioChannel)
                    .FirstOrDefault()
                    .GetSelectedAudio();


                // Only a returned viewer gets the new gain; a null result leaves every stream
                // volume unchanged.
                if (result != null)
                {
                    setNdiReceiveViewerVolume(result, volumeToSet);
                }
            }
        }

        /// <summary>
        /// Group two's twin of panelVolumeSlider_ValueChanged, with the same dB-to-gain mapping and
        /// the same tile walk, run over GroupTwoStackPanel.
        /// </summary>
        private void panelVolumeSlider_ValueChange(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider volSlider = sender as Slider;

            //calculate Volume
            double volumeToSet = 0.01f;
            volSlider.ToolTip = volSlider.Value.ToString() + "dB";

            if (volSlider.Value == 0)
            {
                volumeToSet = 1;
            }
            else
            {
                volumeToSet = Math.Pow(10, volSlider.Value / 20.0);
            }

            Console.WriteLine(volumeToSet);

            //make sure GroupTwoStackPanel is valid before trying to find child
            if(GroupTwoStackPanel!=null){
                
                //find the slider, grab the panel, select the radio button and call GetSelectedAudio
                ReceiveView result = GroupTwoStackPanel.Children.Cast<UIElement>()
                    .Where(panel => panel is StackPanel)
                    .Select(panel => panel as StackPanel)
                    .ToList()
                    .SelectMany(panel => panel.Children.Cast<UIElement>(), (panel, panelItem) => new { panel, panelItem })
                    .Where(i => i.panelItem is Grid)
                    .SelectMany(item => ((Grid)item.panelItem).Children.Cast<UIElement>(), (item, ue) => new { item, ue })
                    .Where(entry => entry.ue is Slider && entry.ue == volSlider)
                    .Select(entry => entry.item.panelItem as Grid)
                    .FirstOrDefault()
                    .Children.Cast<UIElement>()
                    .Where(subChild => subChild is Grid)
                    .SelectMany(subChild => ((Grid)subChild).Children.Cast<UIElement>(), (subChild, ue)=> new {subChild,ue})
                    .Where(pair =>pair.ue is AudioChannel)
                    .Select(pair => pair.ue as AudioChannel)
                    .FirstOrDefault()
                    .GetSelectedAudio();


                if (result != null)
                {
                    setNdiReceiveViewerVolume(result, volumeToSet);
                }
            }
        }

        /// <summary>
        /// The gain is narrowed to float for StreamVolume; at 0 dB it is exactly 1.
        /// </summary>
        private void setNdiReceiveViewerVolume(ReceiveView ndiReceiveViewer, double volumeLevel)
        {
            ndiReceiveViewer.StreamVolume =  (float) volumeLevel ;
        }

        /// <summary>
        /// Master comms level. It uses the same 10^(dB/20) mapping but reads the audioslider field
        /// rather than sender, stores the result in Outputvol and pushes it to all six comms
        /// receivers, zero through five, so they always share one gain.
        /// </summary>
        private void Audioslider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            //convert decibels to linear gain
            audioslider.ToolTip = audioslider.Value.ToString() + "dB";

            if (audioslider.Value == 0)
            {
                Outputvol = 1;
            }
            else
            {
                Outputvol = (float) Math.Pow(10, audioslider.Value / 20.0 );
            }
           
            //set volume on each comms receiver
            
            receiver_Comms_zero.audioVolume(Outputvol);
            receiver_Comms_one.audioVolume(Outputvol);
            receiver_Comms_two.audioVolume(Outputvol);
            receiver_Comms_three.audioVolume(Outputvol);
            receiver_Comms_four.audioVolume(Outputvol);
            receiver_Comms_five.audioVolume(Outputvol);
            
        }

        // studio monitor open - click function
        private void MainViewer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // rec_monitor holds at most one viewer. On a single screen, clicks alternate between
            // adding and removing the clicked viewer, and studio is never shown. With more than
            // one screen, the first click points studio at the clicked viewer's source and shows
            // it; later clicks swap the held viewer and repoint studio without calling Show again.
            ReceiveView recv_monitor = sender as ReceiveView;

            if (rec_monitor.Count == 0)
            {
                rec_monitor.Add(recv_monitor);

                if (System.Windows.Forms.Screen.AllScreens.Length > 1)
                {
                    studio.rec_view(recv_monitor.ConnectedSource.Name, recv_monitor.ConnectedSource.IpAddress);
                    studio.Show();
                }

            }
            else
            {
                rec_monitor.Remove(rec_monitor[0]);
                if (System.Windows.Forms.Screen.AllScreens.Length > 1)
                {
                    studio.rec_view(recv_monitor.ConnectedSource.Name, recv_monitor.ConnectedSource.IpAddress);
                    rec_monitor.Add(recv_monitor);
                }
            }
        }

        /// <summary>
        /// Both BD_Sender calls run before any setup and are not undone if the method returns
        /// early. Channel counts, sample rate, block size and latency are fixed, and only the
        /// interface lookup from Interface's selected index can throw, which leaves the library
        /// uninitialised.
        /// </summary>
        private void Init_Checked(object sender, RoutedEventArgs e)
        {
            BD_Sender();
            BD_Sender_Grp2();

            /* Get the setup variables */
            MeldeFenLog.DanteLog(Dante_Instance.Text);
            string name = Dante_Instance.Text;
            int interface_id, Rx_ch, Tx_ch, sample_rate, audio_samples, latency;

            try
            {
                interface_id = DAL.GetInterfaceIndex(Interface.SelectedIndex);
                Rx_ch = 4;
                Tx_ch = 4;
                sample_rate = 48000;
                audio_samples = 64;
                latency = 192;
            } catch
            {
                return;
            }

            // On success, Callback is registered with Audio as the shared block buffer, and the
            // interface and instance controls stay locked until Init_UnChecked re-enables them. On
            // failure they stay editable and the meter timer is not started.
            if(DAL.Init(name, interface_id, Rx_ch, Tx_ch, sample_rate, audio_samples, latency)){
                DAL.SetCallback(Callback, Audio);
                Interface.IsEnabled = false;
                Dante_Instance.IsEnabled = false;

            } else
            {
                return;
            }

            dispatcherTimerInit.Start();
        }

        /// <summary>
        /// Runs once per Dante block on the library's thread. Receive channels 0-1 are group one's
        /// Dante input and 2-3 group two's; transmit channels 0-1 carry slot one's group and 2-3
        /// slot two's. Samples are 32-bit integers at full scale int.MaxValue, channel by channel
        /// (see the Dante stand-in).
        /// </summary>
        private void Callback(int rxChannels, int txChannels, int samples)
        {
            // Audio is planar: channel c's block starts at c * samples, with receive channels
            // first and transmit channels after them. With 4 receive channels and 64 samples,
            // receive channel 2 starts at 128 and transmit channel 0 at 256.
            for (int c = 0; c < rxChannels; c++)
            {
                int peak = 0;
                for (int s = 0; s < samples; s++)
                {
                    // Clamping to -int.MaxValue before Math.Abs is needed because
                    // Math.Abs(int.MinValue) throws OverflowException; an int.MinValue sample
                    // therefore counts as a peak of int.MaxValue.
                    peak = Math.Max(peak, Math.Abs(Math.Max(Audio[c * samples + s], -int.MaxValue)));
                }
                InputPeak[c] = peak;
            }

            // Each group has its own sender and frame. The off flags are flipped by the Start and
            // Stop handlers at the end of the file and checked fresh on every block.
            if (!danteToNdiOff_GrpOne)
            {
                DanteToNdi(sendInstancePtr, audio_frame_dante, 0, samples, dante_Volume_GrpOne);
            }
            if (!danteToNdiOff_GrpTwo)
            {
                DanteToNdi(sendInstancePtr_new, audio_frame_out_new, 2 * samples, samples, dante_Volume_GrpTwo);
            }

            // A transmit pair is written on every block: when the group's flag is clear,
            // NdiToDante gets null and writes silence, so audio from an earlier block never
            // repeats. The offsets rxChannels * samples and (rxChannels + 2) * samples are
            // transmit channels 0 and 2.
            NdiToDante(ndiToDante_GrpOne ? Grp_One : null, rxChannels * samples, samples);
            NdiToDante(ndiToDante_GrpTwo ? Grp_Two : null, (rxChannels + 2) * samples, samples);

            // Each group passes its own set of device fields by ref, so the two monitors open,
            // keep state and fail independently.
            if (monitorDante_GrpOne)
            {
                MonitorDante(0, samples, ref _haveAudioDevice, ref _waveFormat, ref _bufferedProvider, ref _multiplexProvider, ref _wasapiOut);
            }
            if (monitorDante_GrpTwo)
            {
                MonitorDante(2 * samples, samples, ref _haveAudioDevice_grpTwo, ref _waveFormat_grpTwo, ref _bufferedProvider_grpTwo, ref _multiplexProvider_grpTwo, ref _wasapiOut_grpTwo);
            }
        }

        /// <summary>
        /// Sends a pair of Dante receive channels, starting at first, as planar float audio on an
        /// NDI sender.
        /// </summary>
        private void DanteToNdi(IntPtr sender, NDIlib.audio_frame_v2_t frame, int first, int samples, double volume)
        {
            // The pair is contiguous in the planar buffer, so 2 * samples values starting at first
            // cover both channels. Each sample is scaled to -1..1 and multiplied by volume:
            // int.MaxValue / 2 at volume 0.5 gives 0.25.
            float[] block = new float[2 * samples];
            for (int i = 0; i < block.Length; i++)
            {
                block[i] = (float)(Audio[first + i] / (double)int.MaxValue * volume);
            }
            // frame is a copy of the struct, but p_data still points at the frame's buffer, which
            // has to hold at least 2 * samples floats.
            System.Runtime.InteropServices.Marshal.Copy(block, 0, frame.p_data, block.Length);
            NDIlib.send_send_audio_v2(sender, ref frame);
        }

        /// <summary>
        /// Writes one block of the group's talk ("machine (n)" for GrpID_n) to a pair of transmit
        /// channels starting at first; silence when no group is given.
        /// </summary>
        private void NdiToDante(string grp, int first, int samples)
        {
            // The group string is matched against the six ids by substring, and the first match
            // wins. The index picks both the frame sync and the stored frame; null, or a string
            // containing none of the ids, gives silence.
            int n = grp == null ? -1 : Array.FindIndex(new[] { "GrpID_0", "GrpID_1", "GrpID_2", "GrpID_3", "GrpID_4", "GrpID_5" }, id => grp.Contains(id));
            if (n < 0)
            {
                Array.Clear(Audio, first, 2 * samples);
                return;
            }
            // The frame is taken by ref so that capture fills, and free releases, the group's own
            // stored frame field.
            ref NDIlib.audio_frame_v2_t frame = ref DanteFrame(n);
            // Capture asks for 48000 Hz, 2 channels and exactly samples per channel to match the
            // Dante block, so 2 * samples floats can be copied out.
            NDIlib.framesync_capture_audio(_framesync[n], ref frame, 48000, 2, samples);
            float[] block = new float[2 * samples];
            System.Runtime.InteropServices.Marshal.Copy(frame.p_data, block, 0, block.Length);
            // The frame is freed only after its data has been copied into block.
            NDIlib.framesync_free_audio(_framesync[n], ref frame);
            for (int i = 0; i < block.Length; i++)
            {
                // Clamping to -1..1 keeps the product within int range: 0.5 becomes 1073741823,
                // 1.5 becomes int.MaxValue, and -1 becomes -int.MaxValue.
                Audio[first + i] = (int)(Math.Max(-1.0, Math.Min(1.0, block[i])) * int.MaxValue);
            }
        }

        /// <summary>
        /// Returns a reference to the frame field for group index n, not a copy; index 0, or any
        /// index outside 1-5, falls to audioFrame_dante.
        /// </summary>
        private ref NDIlib.audio_frame_v2_t DanteFrame(int n)
        {
            switch (n)
            {
                case 1: return ref audioFrame_dante_1;
                case 2: return ref audioFrame_dante_2;
                case 3: return ref audioFrame_dante_3;
                case 4: return ref audioFrame_dante_4;
                case 5: return ref audioFrame_dante_5;
                default: return ref audioFrame_dante;
            }
        }

        /// <summary>
        /// Plays a pair of Dante receive channels on this PC's default output, opening it on first
        /// use; without an output device monitoring is skipped from then on.
        /// </summary>
        private void MonitorDante(int first, int samples, ref bool haveDevice, ref NAudio.Wave.WaveFormat format, ref NAudio.Wave.BufferedWaveProvider buffered,
            ref NAudio.Wave.MultiplexingWaveProvider multiplex, ref NAudio.Wave.WasapiOut output)
        {
            // Once a failed open has set haveDevice to false, this returns at once for every later
            // block of that group.
            if (!haveDevice)
            {
                return;
            }
            // A null output means first use. The 48000 Hz float stereo chain is built here and
            // written back through the ref parameters, so later blocks reuse it.
            if (output == null)
            {
                try
                {
                    format = NAudio.Wave.WaveFormat.CreateIeeeFloatWaveFormat(48000, 2);
                    // DiscardOnBufferOverflow drops incoming samples when playback falls behind,
                    // so AddSamples does not throw.
                    buffered = new NAudio.Wave.BufferedWaveProvider(format) { DiscardOnBufferOverflow = true };
                    multiplex = new NAudio.Wave.MultiplexingWaveProvider(new NAudio.Wave.IWaveProvider[] { buffered }, 2);
                    output = new NAudio.Wave.WasapiOut();
                    output.Init(multiplex);
                    output.Play();
                }
                catch (Exception)
                {
                    // Any failure while opening marks the device as missing and skips this block.
                    haveDevice = false;
                    return;
                }
            }
            float[] interleaved = new float[2 * samples];
            for (int i = 0; i < interleaved.Length; i++)
            {
                // Converts the planar pair to interleaved frames: even i reads the first channel
                // at first + i / 2, and odd i reads the second channel at first + samples + i / 2.
                // With 64 samples, i = 0, 1 and 2 read first, first + 64 and first + 1.
                interleaved[i] = (float)(Audio[first + (i % 2) * samples + i / 2] / (double)int.MaxValue);
            }
            byte[] bytes = new byte[interleaved.Length * sizeof(float)];
            Buffer.BlockCopy(interleaved, 0, bytes, 0, bytes.Length);
            buffered.AddSamples(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Every 420 ms while the Dante link is up: the input meters show each group's receive
        /// peaks.
        /// </summary>
        private void Tick_init(object sender, EventArgs e)
        {
            // Peaks are stored as integers by Callback. Each meter takes the louder channel of its
            // pair and scales it to its own Maximum, so a peak of int.MaxValue / 2 on a 0-100
            // meter reads 50.
            Input_One.Value = Math.Max(InputPeak[0], InputPeak[1]) / (double)int.MaxValue * Input_One.Maximum;
            Input_Two.Value = Math.Max(InputPeak[2], InputPeak[3]) / (double)int.MaxValue * Input_Two.Maximum;
        }

        private void Background_Checked(object sender, RoutedEventArgs e)
        {
            /* Set the window background to White */

            System.Windows.Media.Color color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffffff");

            // Eleven elements, uia through uik, each get a new brush of the chosen colour.
            uia.Background = new System.Windows.Media.SolidColorBrush(color);
            uib.Background = new System.Windows.Media.SolidColorBrush(color);
            uic.Background = new System.Windows.Media.SolidColorBrush(color);
            uid.Background = new System.Windows.Media.SolidColorBrush(color);
            uie.Background = new System.Windows.Media.SolidColorBrush(color);
            uif.Background = new System.Windows.Media.SolidColorBrush(color);
            uig.Background = new System.Windows.Media.SolidColorBrush(color);
            uih.Background = new System.Windows.Media.SolidColorBrush(color);
            uii.Background = new System.Windows.Media.SolidColorBrush(color);
            uij.Background = new System.Windows.Media.SolidColorBrush(color);
            uik.Background = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Background_UnChecked(object sender, RoutedEventArgs e)
        {
            /* Set the window background to dark grey */
            System.Windows.Media.Color color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#191919");
            // These are the same eleven elements as in Background_Checked, so the two lists have
            // to change together.
            uia.Background = new System.Windows.Media.SolidColorBrush(color);
            uib.Background = new System.Windows.Media.SolidColorBrush(color);
            uic.Background = new System.Windows.Media.SolidColorBrush(color);
            uid.Background = new System.Windows.Media.SolidColorBrush(color);
            uie.Background = new System.Windows.Media.SolidColorBrush(color);
            uif.Background = new System.Windows.Media.SolidColorBrush(color);
            uig.Background = new System.Windows.Media.SolidColorBrush(color);
            uih.Background = new System.Windows.Media.SolidColorBrush(color);
            uii.Background = new System.Windows.Media.SolidColorBrush(color);
            uij.Background = new System.Windows.Media.SolidColorBrush(color);
            uik.Background = new System.Windows.Media.SolidColorBrush(color);
        }

        private void Init_UnChecked(object sender, RoutedEventArgs e)
        {
            // The Dante link is closed before the two senders are destroyed, because Callback
            // sends on both of them while the link runs. The meters are zeroed here because
            // Tick_init only updates them while the timer runs.
            DAL.Exit();
            Input_One.Value = 0;
            Input_Two.Value = 0;

            Interface.IsEnabled = true;
            Dante_Instance.IsEnabled = true;

            NDIlib.send_destroy(sendInstancePtr);
            NDIlib.send_destroy(sendInstancePtr_new);
            dispatcherTimerInit.Stop();
            
        }

        private void NDI_To_Danta_Checked(object sender, RoutedEventArgs e)
        {
            // Callback reads this on its next block; clearing the flag makes group one's transmit
            // pair silent rather than stopping the writes.
            ndiToDante_GrpOne = true;
        }

        private void NDI_To_Danta_Unchecked(object sender, RoutedEventArgs e)
        {
            ndiToDante_GrpOne = false;
        }
        /// <summary>
        /// Group two's flag, with the same effect on its own transmit pair.
        /// </summary>
        private void NDI_To_Danta_Checked_grpTwo(object sender, RoutedEventArgs e)
        {
            ndiToDante_GrpTwo = true;
        }

        private void NDI_To_Danta_Unchecked_grpTwo(object sender, RoutedEventArgs e)
        {
            ndiToDante_GrpTwo = false;
        }

        private void PGM_Audio(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button aud_btn = sender as System.Windows.Controls.Button;
            // The button's Content doubles as the state and names the next action: "off" turns
            // main viewer audio off and relabels the button "on". Content other than these two
            // strings changes nothing.
            if (aud_btn.Content.Equals("off"))
            {
                btnunmute.ImageSource = Resource_Icon_Volume_White;
                MainViewer.IsAudioEnabled = false;
                aud_btn.Content = "on";
            }
            else if (aud_btn.Content.Equals("on"))
            {
                btnunmute.ImageSource = Resource_Icon_Volume_Green;
                MainViewer.IsAudioEnabled = true;
                aud_btn.Content = "off";
            }
        }

        private void Audio_Dante_GrpOne(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button aud_btn = sender as System.Windows.Controls.Button;
            // Unlike PGM_Audio, the label names the state just entered: "off" starts monitoring
            // and becomes "on". Turning monitoring off only stops Callback from feeding the
            // buffer; the output opened by MonitorDante stays open.
            if (aud_btn.Content.Equals("off"))
            {
                btnGrpone_mute.ImageSource = Resource_Icon_Volume_Green;
                monitorDante_GrpOne = true;
                aud_btn.Content = "on";
            }
            else if (aud_btn.Content.Equals("on"))
            {
                btnGrpone_mute.ImageSource = Resource_Icon_Volume_White;
                monitorDante_GrpOne = false;
                aud_btn.Content = "off";
            }
        }

        private void Audio_Dante_GrpTwo(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button aud_btn = sender as System.Windows.Controls.Button;
            // Same pattern as group one, driving monitorDante_GrpTwo and its icon.
            if (aud_btn.Content.Equals("off"))
            {
                btnGrptwo_mute.ImageSource = Resource_Icon_Volume_Green;
                monitorDante_GrpTwo = true;
                aud_btn.Content = "on";
            }
            else if (aud_btn.Content.Equals("on"))
            {
                btnGrptwo_mute.ImageSource = Resource_Icon_Volume_White;
                monitorDante_GrpTwo = false;
                aud_btn.Content = "off";
            }
        }

        /// <summary>
        /// While the off flag is set, Callback skips DanteToNdi for this group, so its NDI sender
        /// gets no audio blocks; clearing it resumes sending on the next block.
        /// </summary>
        private void StartDalToNDI_GrpOne(object sender, RoutedEventArgs e)
        {
            // Start clears danteToNdiOff_GrpOne and Stop sets it.
            danteToNdiOff_GrpOne = false;
        }

        private void StopDalToNDI_GrpOne(object sender, RoutedEventArgs e)
        {
            danteToNdiOff_GrpOne = true;
        }

        private void StartDalToNDI_GrpTwo(object sender, RoutedEventArgs e)
        {
          
            // Start clears danteToNdiOff_GrpTwo and Stop sets it, as for group one.
            danteToNdiOff_GrpTwo = false;
        }

        private void StopDalToNDI_GrpTwo(object sender, RoutedEventArgs e)
        {
            
            danteToNdiOff_GrpTwo = true;
        }
       
    }
}
