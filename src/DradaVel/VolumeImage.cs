/*
 * An Image that routes audio to either the main or the comms receiver and remembers a mute state.
 * Switch changes the route only while unmuted, so a muted pair stays silent until volumeEnabled
 * runs.
 */
using NewTek;
using NewTek.NDI.WPF;
using System.Windows.Controls;

namespace DradaVel
{
    public class VolumeImage : Image
    {
        ReceiveView m_ndiReceiveViewer;
        ReceiveView comms_ndiReceiver;
        /// <summary>
        /// Starts false, so Switch routes audio before any mute has happened.
        /// </summary>
        bool _isMute;
       
        public VolumeImage(ReceiveView ndiReceiveViewer,ReceiveView comms_Receiver) { 

            m_ndiReceiveViewer = ndiReceiveViewer;
           comms_ndiReceiver = comms_Receiver;
        }

        /// <summary>
        /// Exactly one receiver plays: true selects comms and false selects main. This also clears
        /// the mute state.
        /// </summary>
        public void volumeEnabled(bool IsCommsSelected) {

            m_ndiReceiveViewer.IsAudioEnabled = !IsCommsSelected;
            comms_ndiReceiver.IsAudioEnabled = IsCommsSelected;

            _isMute = false;
            tally();

        }

        public void Switch(bool IsCommsSelected) {
            if (!_isMute)
            {
                volumeEnabled(IsCommsSelected);
            }
        }

        public void volumeDisabled() {

            m_ndiReceiveViewer.IsAudioEnabled = false;
            comms_ndiReceiver.IsAudioEnabled = false;

            _isMute = true;
           tally();

        }

        private void tally() {

            NDIlib.tally_t tally_state = new NDIlib.tally_t();

            NDIlib.send_get_tally(System.IntPtr.Zero, ref tally_state, 0);
        }

        }

    }
