/*
 * An Image that switches audio on or off for one NDI receiver; enabling also fills a local tally
 * struct.
 */
using NewTek.NDI.WPF;
using NewTek;
using System;
using System.Windows.Controls;

namespace DradaVel
{
    class MainViewerVolumeImage : Image
    {

        ReceiveView m_ndiReceiveViewer;

        /// <summary>
        /// Keeps the given receiver, which both methods act on.
        /// </summary>
        public MainViewerVolumeImage(ReceiveView ndiReceiveViewer) {

            m_ndiReceiveViewer = ndiReceiveViewer;

        }

        public void volumeEnabled() {

            m_ndiReceiveViewer.IsAudioEnabled = true;
            NDIlib.tally_t tally_state = new NDIlib.tally_t();

            NDIlib.send_get_tally(System.IntPtr.Zero, ref tally_state, 0);

        }

        public void volumeDisabled()
        {

            m_ndiReceiveViewer.IsAudioEnabled = false;

        }
    }
}
