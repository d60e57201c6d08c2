// Stand-in for the NDI runtime and its .NET wrapper (NDILibDotNet2). There is no NDI network here:
// senders, receivers and framesyncs meet on a bus inside this process, which carries the latest
// audio frame of each sender. A sender's full name is "<machine name> (<its name>)". Handles are
// small numbers; a zero handle is ignored by every call.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace NewTek
{
    public static class NDIlib
    {
        public const long send_timecode_synthesize = long.MaxValue;

        public enum recv_color_format_e { recv_color_format_BGRX_BGRA, recv_color_format_fastest }
        public enum recv_bandwidth_e { recv_bandwidth_lowest, recv_bandwidth_highest }

        [StructLayout(LayoutKind.Sequential)]
        public struct source_t
        {
            public IntPtr p_ndi_name;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct recv_create_v3_t
        {
            public source_t source_to_connect_to;
            public recv_color_format_e color_format;
            public recv_bandwidth_e bandwidth;
            public bool allow_video_fields;
            public IntPtr p_ndi_recv_name;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct send_create_t
        {
            public IntPtr p_ndi_name;
            public IntPtr p_groups;
            public bool clock_video;
            public bool clock_audio;
        }

        /// <summary>
        /// Planar float audio: channel c starts at p_data + c * channel_stride_in_bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct audio_frame_v2_t
        {
            public int sample_rate;
            public int no_channels;
            public int no_samples;
            public long timecode;
            public IntPtr p_data;
            public int channel_stride_in_bytes;
            public IntPtr p_metadata;
            public long timestamp;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct video_frame_v2_t
        {
            public int xres;
            public int yres;
            public IntPtr p_data;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct tally_t
        {
            public bool on_program;
            public bool on_preview;
        }

        internal class Sender
        {
            public string Name;
            public string[] Groups;
            public bool ClockAudio;
            public float[][] Audio;
            public long NextDue;
        }

        static readonly object bus = new object();
        static readonly Dictionary<IntPtr, Sender> senders = new Dictionary<IntPtr, Sender>();
        static readonly Dictionary<IntPtr, string> receivers = new Dictionary<IntPtr, string>();
        static readonly Dictionary<IntPtr, IntPtr> framesyncs = new Dictionary<IntPtr, IntPtr>();
        static long lastHandle;

        /// <summary>
        /// Raised, outside the bus lock, whenever a sender is created or destroyed.
        /// </summary>
        internal static event Action SendersChanged;

        static IntPtr NewHandle() => new IntPtr(Interlocked.Increment(ref lastHandle));

        internal static List<Sender> Senders()
        {
            lock (bus) { return senders.Values.ToList(); }
        }

        /// <summary>
        /// Fixed true in this stub; the NDI runtime's initialize returns false when it cannot run,
        /// such as on a CPU it does not support, and is_supported_CPU likewise answers from the
        /// machine.
        /// </summary>
        public static bool initialize() => true;
        public static bool is_supported_CPU() => true;
        /// <summary>
        /// Empty here, as there is no runtime to release; senders, receivers and framesyncs stay on
        /// the bus.
        /// </summary>
        public static void destroy() { }

        public static IntPtr send_create(ref send_create_t create)
        {
            string groups = NDI.UTF.Utf8ToString(create.p_groups);
            var sender = new Sender
            {
                Name = Environment.MachineName + " (" + NDI.UTF.Utf8ToString(create.p_ndi_name) + ")",
                Groups = string.IsNullOrEmpty(groups) ? new[] { "public" } : groups.Split(',').Select(g => g.Trim()).ToArray(),
                ClockAudio = create.clock_audio
            };
            IntPtr handle = NewHandle();
            lock (bus) { senders[handle] = sender; }
            SendersChanged?.Invoke();
            return handle;
        }

        public static void send_destroy(IntPtr sender)
        {
            bool removed;
            lock (bus) { removed = senders.Remove(sender); }
            if (removed) SendersChanged?.Invoke();
        }

        /// <summary>
        /// Keeps a copy of the frame as the sender's latest audio. A sender made with clock_audio
        /// waits until the frame is due, so a loop that sends stays at real time.
        /// </summary>
        public static void send_send_audio_v2(IntPtr sender, ref audio_frame_v2_t frame)
        {
            Sender s;
            lock (bus) { if (!senders.TryGetValue(sender, out s)) return; }
            var audio = new float[frame.no_channels][];
            for (int c = 0; c < frame.no_channels; c++)
            {
                audio[c] = new float[frame.no_samples];
                Marshal.Copy(frame.p_data + c * frame.channel_stride_in_bytes, audio[c], 0, frame.no_samples);
            }
            lock (bus) { s.Audio = audio; }
            if (s.ClockAudio && frame.sample_rate > 0)
            {
                long now = Stopwatch.GetTimestamp();
                long wait = s.NextDue - now;
                if (wait > 0) Thread.Sleep((int)(wait * 1000 / Stopwatch.Frequency));
                s.NextDue = Math.Max(now, s.NextDue) + Stopwatch.Frequency * frame.no_samples / frame.sample_rate;
            }
        }

        /// <summary>
        /// This stub answers at once with both tally flags off and false, ignoring timeout_in_ms,
        /// whereas the NDI runtime waits up to that timeout for a tally change.
        /// </summary>
        public static bool send_get_tally(IntPtr sender, ref tally_t tally, uint timeout_in_ms)
        {
            tally = new tally_t();
            return false;
        }

        public static IntPtr recv_create_v3(ref recv_create_v3_t create)
        {
            IntPtr handle = NewHandle();
            lock (bus) { receivers[handle] = NDI.UTF.Utf8ToString(create.source_to_connect_to.p_ndi_name); }
            return handle;
        }

        public static void recv_destroy(IntPtr receiver)
        {
            lock (bus) { receivers.Remove(receiver); }
        }

        /// <summary>
        /// 1 while a sender with the receiver's source name exists, else 0.
        /// </summary>
        public static int recv_get_no_connections(IntPtr receiver)
        {
            return ConnectedSender(receiver) != null ? 1 : 0;
        }

        internal static Sender ConnectedSender(IntPtr receiver)
        {
            lock (bus)
            {
                string name;
                if (!receivers.TryGetValue(receiver, out name)) return null;
                return senders.Values.FirstOrDefault(s => s.Name == name);
            }
        }

        public static IntPtr framesync_create(IntPtr receiver)
        {
            if (receiver == IntPtr.Zero) return IntPtr.Zero;
            IntPtr handle = NewHandle();
            lock (bus) { framesyncs[handle] = receiver; }
            return handle;
        }

        public static void framesync_destroy(IntPtr framesync)
        {
            lock (bus) { framesyncs.Remove(framesync); }
        }

        /// <summary>
        /// Fills a new planar buffer of channels x samples floats with the connected sender's
        /// latest audio, silence where it has none.
        /// </summary>
        public static void framesync_capture_audio(IntPtr framesync, ref audio_frame_v2_t frame, int sample_rate, int no_channels, int no_samples)
        {
            IntPtr receiver;
            float[][] audio = null;
            lock (bus)
            {
                if (framesyncs.TryGetValue(framesync, out receiver)) audio = ConnectedSender(receiver)?.Audio;
            }
            // Unlike an NDI framesync, which resamples and buffers the source's audio to the asked
            // rate and length, this stub copies the latest frame as it stands, whatever its rate,
            // cut to no_samples or padded with zeros, and repeats it on every call until the
            // sender sends another.
            frame.sample_rate = sample_rate;
            frame.no_channels = no_channels;
            frame.no_samples = no_samples;
            frame.channel_stride_in_bytes = no_samples * sizeof(float);
            frame.p_data = Marshal.AllocHGlobal(no_channels * frame.channel_stride_in_bytes);
            for (int c = 0; c < no_channels; c++)
            {
                var channel = new float[no_samples];
                if (audio != null && c < audio.Length)
                    Array.Copy(audio[c], channel, Math.Min(no_samples, audio[c].Length));
                Marshal.Copy(channel, 0, frame.p_data + c * frame.channel_stride_in_bytes, no_samples);
            }
        }

        public static void framesync_free_audio(IntPtr framesync, ref audio_frame_v2_t frame)
        {
            Marshal.FreeHGlobal(frame.p_data);
            frame.p_data = IntPtr.Zero;
        }
    }
}

namespace NewTek.NDI
{
    public static class UTF
    {
        /// <summary>
        /// A zero-terminated UTF-8 copy in HGlobal memory; the caller frees it.
        /// </summary>
        public static IntPtr StringToUtf8(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
            IntPtr p = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, p, bytes.Length);
            Marshal.WriteByte(p, bytes.Length, 0);
            return p;
        }

        internal static string Utf8ToString(IntPtr p)
        {
            if (p == IntPtr.Zero) return null;
            int length = 0;
            while (Marshal.ReadByte(p, length) != 0) length++;
            byte[] bytes = new byte[length];
            Marshal.Copy(p, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
