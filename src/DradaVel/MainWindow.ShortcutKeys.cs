/*
 * Turns Alt+digit and Alt+Shift+digit key presses into per-preview actions on the main window.
 * Digits 1 to 6 map to positions 0 to 5 of m_previewGpOne. Alt+digit hands that preview's
 * VolumeImage to volume_mute. Alt+Shift+digit hands its Audiochannel to Toggle_Audio, which reuses
 * the headset click handler. ShortCutKeys must run before any gesture responds, and every handler
 * checks the list length first, so a digit past the number of previews does nothing.
 * Toggle_Audio_GPTwo does the headset switch for group two by walking GroupTwoStackPanel's layout
 * to find the channel's volume image and slider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace DradaVel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Private Methods

        /// <summary>
        /// Each RoutedCommand gets exactly one KeyGesture and is added to this window's
        /// CommandBindings, so the gesture fires while keyboard focus is anywhere inside the
        /// window. Each call adds a fresh set of commands and bindings.
        /// </summary>
        private void ShortCutKeys()
        {
            try
            {
                // The local shares its name with the handler method, so the binding writes
                // this.GpOneMute to reach the method rather than the local command.
                var GpOneMute = new RoutedCommand();
                GpOneMute.InputGestures.Add(new KeyGesture(Key.D1, ModifierKeys.Alt));
                this.CommandBindings.Add(new CommandBinding(GpOneMute, this.GpOneMute));

                RoutedCommand GpOneMute2 = new RoutedCommand();
                GpOneMute2.InputGestures.Add(new KeyGesture(Key.D2, ModifierKeys.Alt));
                this.CommandBindings.Add(new CommandBinding(GpOneMute2, this.GpOneMuteTwo));

                RoutedCommand GpOneMute3 = new RoutedCommand();
                GpOneMute3.InputGestures.Add(new KeyGesture(Key.D3, ModifierKeys.Alt));
                this.CommandBindings.Add(new CommandBinding(GpOneMute3, this.GpOneMuteThree));

                RoutedCommand GpOneMute4 = new RoutedCommand();
                GpOneMute4.InputGestures.Add(new KeyGesture(Key.D4, ModifierKeys.Alt));
                this.CommandBindings.Add(new CommandBinding(GpOneMute4, this.GpOneMuteFour));

                RoutedCommand GpOneMute5 = new RoutedCommand();
                GpOneMute5.InputGestures.Add(new KeyGesture(Key.D5, ModifierKeys.Alt));
                this.CommandBindings.Add(new CommandBinding(GpOneMute5, this.GpOneMuteFive));

                RoutedCommand GpOneMute6 = new RoutedCommand();
                GpOneMute6.InputGestures.Add(new KeyGesture(Key.D6, ModifierKeys.Alt));
                this.CommandBindings.Add(new CommandBinding(GpOneMute6, this.GpOneMuteSix));

                RoutedCommand AudioOne = new RoutedCommand();
                // These reuse digits 1 to 6 with Shift added. A KeyGesture matches its modifiers
                // exactly, so Alt+1 and Alt+Shift+1 reach different handlers.
                AudioOne.InputGestures.Add(new KeyGesture(Key.D1, ModifierKeys.Alt | ModifierKeys.Shift));
                this.CommandBindings.Add(new CommandBinding(AudioOne, this.ToggleGpOneAudio));

                RoutedCommand AudioTwo = new RoutedCommand();
                AudioTwo.InputGestures.Add(new KeyGesture(Key.D2, ModifierKeys.Alt | ModifierKeys.Shift));
                this.CommandBindings.Add(new CommandBinding(AudioTwo, this.ToggleGpOneAudioTwo));

                RoutedCommand AudioThree = new RoutedCommand();
                AudioThree.InputGestures.Add(new KeyGesture(Key.D3, ModifierKeys.Alt | ModifierKeys.Shift));
                this.CommandBindings.Add(new CommandBinding(AudioThree, this.ToggleGpOneAudiothree));

                RoutedCommand AudioFour = new RoutedCommand();
                AudioFour.InputGestures.Add(new KeyGesture(Key.D4, ModifierKeys.Alt | ModifierKeys.Shift));
                this.CommandBindings.Add(new CommandBinding(AudioFour, this.ToggleGpOneAudiofour));

                RoutedCommand AudioFive = new RoutedCommand();
                AudioFive.InputGestures.Add(new KeyGesture(Key.D5, ModifierKeys.Alt | ModifierKeys.Shift));
                this.CommandBindings.Add(new CommandBinding(AudioFive, this.ToggleGpOneAudiofive));

                RoutedCommand AudioSix = new RoutedCommand();
                AudioSix.InputGestures.Add(new KeyGesture(Key.D6, ModifierKeys.Alt | ModifierKeys.Shift));
                this.CommandBindings.Add(new CommandBinding(AudioSix, this.ToggleGpOneAudioSix));
            }
            catch (Exception error)
            {
                // A failure here is only written to the console. Bindings added before the
                // exception stay in place and later ones are never added.
                Console.WriteLine(error.Message);
            }
        }

        /// <summary>
        /// Alt+1 handler. Count &gt; 0 is the same test as Count &gt;= 1, guarding index 0.
        /// </summary>
        private void GpOneMute(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_previewGpOne.Count > 0)
            {
                volume_mute(m_previewGpOne[0].VolumeImage);
            }
        }
        private void GpOneMuteTwo(object sender, ExecutedRoutedEventArgs e)
        {
            // The guard Count >= n keeps index n-1 in range. For example, with three previews
            // Alt+2 acts on index 1, while Alt+4 and above fall through silently.
            if (m_previewGpOne.Count >= 2)
            {
                volume_mute(m_previewGpOne[1].VolumeImage);
            }
        }
        private void GpOneMuteThree(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_previewGpOne.Count >= 3)
            {
                volume_mute(m_previewGpOne[2].VolumeImage);
            }
        }
        private void GpOneMuteFour(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_previewGpOne.Count >= 4)
            {
                volume_mute(m_previewGpOne[3].VolumeImage);
            }
        }
        private void GpOneMuteFive(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_previewGpOne.Count >= 5)
            {
                volume_mute(m_previewGpOne[4].VolumeImage);
            }
        }
        private void GpOneMuteSix(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_previewGpOne.Count >= 6)
            {
                volume_mute(m_previewGpOne[5].VolumeImage);
            }
        }

        /// <summary>
        /// Alt+Shift+1 handler, guarded the same way as the mute handlers, for preview index 0.
        /// </summary>
        private void ToggleGpOneAudio(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_previewGpOne.Count > 0)
            {
                Toggle_Audio(m_previewGpOne[0].Audiochannel);
            }
        }
        private void ToggleGpOneAudioTwo(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_previewGpOne.Count >= 2)
            {
                Toggle_Audio(m_previewGpOne[1].Audiochannel);
            }
        }
        private void ToggleGpOneAudiothree(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_previewGpOne.Count >= 3)
            {
                Toggle_Audio(m_previewGpOne[2].Audiochannel);
            }
        }
        private void ToggleGpOneAudiofour(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_previewGpOne.Count >= 4)
            {
                Toggle_Audio(m_previewGpOne[3].Audiochannel);
            }
        }
        private void ToggleGpOneAudiofive(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_previewGpOne.Count >= 5)
            {
                Toggle_Audio(m_previewGpOne[4].Audiochannel);
            }
        }
        private void ToggleGpOneAudioSix(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_previewGpOne.Count >= 6)
            {
                Toggle_Audio(m_previewGpOne[5].Audiochannel);
            }
        }

        /// <summary>
        /// Group one's twin of Toggle_Audio_GPTwo: the same switch as clicking that feed's headset.
        /// </summary>
        private void Toggle_Audio(AudioChannel audioChannel)
        {
            // A preview whose Audiochannel is null is skipped. Otherwise the channel is passed as
            // the sender with null event arguments, imitating a click on that headset.
            if (audioChannel != null)
            {
                HeadsetImage_MouseDown(audioChannel, null);
            }
        }

        private void Toggle_Audio_GPTwo(AudioChannel audioChannel)
        {
            // The captured Source decides which way the switch goes, so it is read before the icon
            // is changed below.
            AudioChannel image = audioChannel;
            if (image != null)
            {
                var currentSource = image.Source;
                // Only direct StackPanel children of GroupTwoStackPanel are searched. Each one is
                // expected to hold the per-feed Grids.
                List<StackPanel> childrenStackPanel = GroupTwoStackPanel.Children
                                                                        .Cast<UIElement>()
                                                                        .Where(element => element is StackPanel)
                                                                        .Select(element => element as StackPanel)
                                                                        .ToList();

                // Walks StackPanel, outer Grid, inner Grid, and AudioChannel, matching the channel
                // by reference. It yields the inner Grid that directly contains this channel,
                // which is also where the volume image lives.
                Grid imgBtnGrd = childrenStackPanel
                    .SelectMany(panel => panel.Children.Cast<UIElement>())
                    .Where(child => child is Grid)
                    .SelectMany(child => ((Grid)child).Children.Cast<UIElement>()
                                .Where(subChild => subChild is Grid)
                                .SelectMany(subChild => ((Grid)subChild).Children.Cast<UIElement>()
                                            .Where(img => img is AudioChannel && img == image)
                                            .Select(img => subChild as Grid)))
                    .FirstOrDefault();

                // The first VolumeImage sitting beside the channel in that inner Grid.
                VolumeImage vol = imgBtnGrd.Children.Cast<UIElement>()
                    .Where(ue => ue is VolumeImage)
                    .Select(ue => ue as VolumeImage)
                    .FirstOrDefault();

                // Goes back up one level to the outer Grid whose children include imgBtnGrd, then
                // takes the first Slider in it. The slider is a sibling of the inner Grid, not of
                // the channel.
                Slider vls = childrenStackPanel
                   .SelectMany(panel => panel.Children.Cast<UIElement>())
                   .Where(panelItem => panelItem is Grid)
                   .SelectMany(panelItem => ((Grid)panelItem).Children.Cast<UIElement>()
                               .Where(imgGrid => imgGrid is Grid && imgGrid == imgBtnGrd)
                               .Select(imgGrid => panelItem as Grid))
                   .FirstOrDefault()
                   .Children
                   .Cast<UIElement>()
                   .Where(ue => ue is Slider)
                   .Select(ue => ue as Slider)
                   .FirstOrDefault();

                // A reference comparison against the white headset resource. Any other source,
                // green or not, takes the else branch and ends up white.
                if (currentSource == Resource_Icon_Headset_White)
                {
                    image.Source = Resource_Icon_Headset_Green;
                    // White means the channel switches to comms: the icon turns green and
                    // audioToMeldeFenComms is called. The else branch does the reverse with
                    // audioToMeldeFenAudio.
                    image.audioToMeldeFenComms();
                }
                else
                {
                    image.Source = Resource_Icon_Headset_White;
                    image.audioToMeldeFenAudio();
                }
                // Runs after the switch, so the volume image receives the new comms state.
                vol.Switch(image.IsCommsSelected());

                var getSelectedReceiver = image.GetSelectedAudio();
                if (getSelectedReceiver != null)
                {
                    // The slider value is scaled by 0.01, so 50 gives 0.5 and 100 gives 1.0. A
                    // slider at 0 is sent as 0.01 instead of 0, the same level as a slider at 1.
                    if (vls.Value == 0)
                    {
                        setNdiReceiveViewerVolume(getSelectedReceiver, 0.01f);
                    }
                    else
                    {
                        setNdiReceiveViewerVolume(getSelectedReceiver, vls.Value * 0.01f);
                    }
                }
            }
        }

        #endregion
    }
}
