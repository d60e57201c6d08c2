using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using NewTek;
using NewTek.NDI;
using Xunit;

// The NDI stand-in's bus and the working directory are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DradaVel.Tests
{
    /// <summary>
    /// Test helpers: a fresh working directory, and senders and listeners on the NDI stand-in.
    /// </summary>
    static class Bus
    {
        public static string Host => Environment.MachineName;

        public static void FreshDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dradavel-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
        }

        public static IntPtr Sender(string name, string groups)
        {
            var create = new NDIlib.send_create_t { p_ndi_name = UTF.StringToUtf8(name), p_groups = groups == null ? IntPtr.Zero : UTF.StringToUtf8(groups) };
            IntPtr sender = NDIlib.send_create(ref create);
            Marshal.FreeHGlobal(create.p_ndi_name);
            Marshal.FreeHGlobal(create.p_groups);
            return sender;
        }

        /// <summary>
        /// Sends one stereo frame holding the same value in every sample.
        /// </summary>
        public static void Send(IntPtr sender, float value)
        {
            var samples = new float[2 * 1600];
            for (int i = 0; i < samples.Length; i++) samples[i] = value;
            var frame = new NDIlib.audio_frame_v2_t { sample_rate = 48000, no_channels = 2, no_samples = 1600, channel_stride_in_bytes = 1600 * 4, p_data = Marshal.AllocHGlobal(samples.Length * 4) };
            Marshal.Copy(samples, 0, frame.p_data, samples.Length);
            NDIlib.send_send_audio_v2(sender, ref frame);
            Marshal.FreeHGlobal(frame.p_data);
        }

        /// <summary>
        /// The first sample that the sender of this full name sends now; NaN when it is not there.
        /// </summary>
        public static float Hear(string fullName)
        {
            var create = new NDIlib.recv_create_v3_t { source_to_connect_to = new NDIlib.source_t { p_ndi_name = UTF.StringToUtf8(fullName) } };
            IntPtr receiver = NDIlib.recv_create_v3(ref create);
            Marshal.FreeHGlobal(create.source_to_connect_to.p_ndi_name);
            IntPtr framesync = NDIlib.framesync_create(receiver);
            var frame = new NDIlib.audio_frame_v2_t();
            NDIlib.framesync_capture_audio(framesync, ref frame, 48000, 2, 1600);
            var sample = new float[1];
            Marshal.Copy(frame.p_data, sample, 0, 1);
            float heard = NDIlib.recv_get_no_connections(receiver) == 1 ? sample[0] : float.NaN;
            NDIlib.framesync_free_audio(framesync, ref frame);
            NDIlib.framesync_destroy(framesync);
            NDIlib.recv_destroy(receiver);
            return heard;
        }

        /// <summary>
        /// Waits up to three seconds for the sender of this full name to send the expected value.
        /// </summary>
        public static float HearSoon(string fullName, float expected)
        {
            float heard = float.NaN;
            for (int i = 0; i < 150; i++)
            {
                heard = Hear(fullName);
                if (Math.Abs(heard - expected) < 1e-4) break;
                Thread.Sleep(20);
            }
            return heard;
        }
    }
}
