// Stand-in for NDILibDotNet2's WPF viewers. A renderer is not rebuilt: the view draws no picture
// and plays no sound; it holds a receiver on the in-process bus for the source it is given.
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace NewTek.NDI.WPF
{
    public class ReceiveView : UserControl, IDisposable
    {
        IntPtr _receiver;
        Source _source;

        public string ReceiverName { get; set; }
        public bool IsAudioEnabled { get; set; } = true;
        public float StreamVolume { get; set; } = 1.0f;

        /// <summary>
        /// Hands on the metadata text that the connected source sends.
        /// </summary>
        public event EventHandler<string> MetaDataChanged;

        /// <summary>
        /// Setting a source connects a receiver to it; null drops the connection.
        /// </summary>
        public Source ConnectedSource
        {
            get => _source;
            set
            {
                Disconnect();
                _source = value;
                if (value == null) return;
                var create = new NDIlib.recv_create_v3_t { source_to_connect_to = new NDIlib.source_t { p_ndi_name = UTF.StringToUtf8(value.Name) } };
                _receiver = NDIlib.recv_create_v3(ref create);
                Marshal.FreeHGlobal(create.source_to_connect_to.p_ndi_name);
            }
        }

        public void Disconnect()
        {
            NDIlib.recv_destroy(_receiver);
            _receiver = IntPtr.Zero;
            _source = null;
        }

        public void Dispose() => Disconnect();
    }

    public class ReceiveViewFull : ReceiveView
    {
    }
}
