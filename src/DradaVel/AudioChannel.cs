/*
 * An Image holding a main NDI receiver and a comms receiver, plus a flag that picks which one
 * GetSelectedAudio returns.
 */
using NewTek;
using NewTek.NDI.WPF;
using System;
using System.Windows.Controls;

namespace DradaVel
{
    public class AudioChannel : Image
    {
         private bool _playComms;

        private ReceiveView bd_ndiReceiveViewer;
        private ReceiveView bd_commsReceiveViewer;

        /// <summary>
        /// Both receivers stay null here, so GetSelectedAudio and GetComms return null on an
        /// instance built this way.
        /// </summary>
        public AudioChannel() {

            _playComms = false;
                 }

        /// <summary>
        /// Only the main receiver starts with audio on, which agrees with the flag's default of
        /// false.
        /// </summary>
        public AudioChannel(ReceiveView bdReceiveViewer, ReceiveView bdCommsView) { 

            bd_ndiReceiveViewer = bdReceiveViewer;

            bd_commsReceiveViewer = bdCommsView;
            bd_ndiReceiveViewer.IsAudioEnabled         = true;
            bd_commsReceiveViewer.IsAudioEnabled = false;


        }

        /// <summary>
        /// Only the flag changes here; IsAudioEnabled is left as it is on both receivers.
        /// </summary>
        public void audioToMeldeFenComms() {

            _playComms = true;
        }

        public bool IsCommsSelected()
        {
            return _playComms;
        }

        public ReceiveView GetSelectedAudio() {

            if (!IsCommsSelected())
            {
               
                return bd_ndiReceiveViewer;
            }
            else {
                return bd_commsReceiveViewer;
            }

        }

        public ReceiveView GetComms() {
            return bd_commsReceiveViewer;
        }

        private void tally() {

            NDIlib.tally_t tally_state = new NDIlib.tally_t();

            NDIlib.send_get_tally(System.IntPtr.Zero, ref tally_state, 0);
        }

        public void audioToMeldeFenAudio() {
            _playComms = false;

        }

    }
}
