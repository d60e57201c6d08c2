/*
 * Mixes NDI audio for up to six slots. Each slot is a receiver and framesync for one named source,
 * plus a sender that goes back out under that source's name. FrameSync opens receivers for this
 * machine's mic_audio and two Dante group sources, then starts a thread running status. Every pass
 * of that thread builds and sends each active slot's mix and sends the sum of the sources on the
 * Dante sender. Mic_Audio captures a sound device and sends it as mic_audio, so it comes back
 * through FrameSync's receiver. Connect and DisconnectSource hand slots to and from that thread
 * through the sendcheck flags.
 */
using NAudio.CoreAudioApi;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

namespace FindSources
{
    class Receiver_Comms
    {

        public  bool exit = false;

        /// <summary>
        /// While true, waveSource_DataAvailable ignores each captured buffer.
        /// </summary>
        public bool IsStop
        {
            get { return _stop; }
        }

        /// <summary>
        /// One Update_Grp record per connection made through BD_Group; records are removed by name
        /// when BD_Group runs with check false and no grp.
        /// </summary>
        public List<DradaVel.Update_Grp> Rec_Grp = new List<DradaVel.Update_Grp>();

        public WaveIn waveSource;
        WaveInEvent waveInEvent;
        WaveInProvider waveInProvider;
        bool _stop = false;
        public WaveFileWriter waveFile;

        BufferedWaveProvider bwp = null;
        /// <summary>
        /// Frames per channel in every chunk the code moves: 1600 at 48 kHz is about 33.3 ms, and a
        /// stereo float buffer of this size is 2 × 1600 × 4 = 12800 bytes.
        /// </summary>
        private int _numOfFramesPerSample = 1600;

        private IntPtr _recvInstancePtr_audio;
        private IntPtr _recvInstancePtr_Dante_GrpOne;
        private IntPtr _recvInstancePtr_Dante_GrpTwo;

        /// <summary>
        /// Index i across the six-entry arrays describes one slot. A zero _recvInstancePtr[i] marks
        /// the slot free for AddConnection, and Connect and DisconnectSource set or clear the
        /// matching entries together.
        /// </summary>
        private IntPtr[] _recvInstancePtr = new IntPtr[6];
        private IntPtr[] _framesync = new IntPtr[6];
        private IntPtr _framesync_audio;
        private IntPtr _framesync_Dante_GrpOne;
        private IntPtr _framesync_Dante_GrpTwo;
        private IntPtr[] sendInstancePtr = new IntPtr[6];
        private IntPtr sendInstancePtr_Dante;
        private IntPtr sendInstancePtr_mic;
        /// <summary>
        /// When true the mic frame goes into every active slot, whatever its talk_Source flag.
        /// </summary>
        public bool mic_play = false;
        /// <summary>
        /// When true, status adds that Dante group's audio to every active slot's output.
        /// </summary>
        public bool Dante_mic_play_GrpOne = false;
        public bool Dante_mic_play_Grptwo = false;

        /// <summary>
        /// sendcheck[i] true lets the comms thread read, mix into and send slot i. The thread sets
        /// sendcheck_release[i] once it has passed over slot i as inactive, which signals that the
        /// slot's buffer and handles may be freed.
        /// </summary>
        private bool[]  sendcheck = new bool[6];
        private bool[] sendcheck_release = new bool[6];
        public bool group_enabled;
        /// <summary>
        /// mix_Source[i] lets slot i's audio into the other slots' outputs; talk_Source[i] lets the
        /// mic into slot i's output. Connect and DisconnectSource leave both untouched, so a slot
        /// keeps them across reconnections.
        /// </summary>
        private bool[] mix_Source = new bool[6];
        private bool[] talk_Source = new bool[6];

        /// <summary>
        /// audio_frame_out[i] owns the buffer allocated in Connect, holding channel 0 then channel
        /// 1 (stride 6400 bytes); audio_frame_in[i] is refilled from the framesync each pass.
        /// </summary>
        private NewTek.NDIlib.audio_frame_v2_t[] audio_frame_in = new NewTek.NDIlib.audio_frame_v2_t[6];
        private NewTek.NDIlib.audio_frame_v2_t[] audio_frame_out = new NewTek.NDIlib.audio_frame_v2_t[6];
        private NewTek.NDIlib.audio_frame_v2_t audio;
        private NewTek.NDIlib.audio_frame_v2_t dante_GrpOne_audio;
        private NewTek.NDIlib.audio_frame_v2_t dante_GrpTwo_audio;
        /// <summary>
        /// This pass's mix of every connected source, sent to the Dante side by Mix_Dante.
        /// </summary>
        private NewTek.NDIlib.audio_frame_v2_t dante_out;

        public static float divisor = 32768f;
        // Audio level
        private float Outputvol=1.0f;

        /// <summary>
        /// Source name per slot, null once DisconnectSource frees it; the mute and talk methods
        /// match against these names.
        /// </summary>
        private string[] _source = new string[6];
        private Thread _CommsThread;
        private bool _exitThread;



        /// <summary>
        /// Highest positive sample of each of the first two mic channels over the latest chunk.
        /// </summary>
        public float[] InputPeak = new float[2];

        /// <summary>
        /// When grp is given, each listed entry whose flag for the matching group holds "True" gets
        /// a slot. Without grp, check true connects recName alone, and check false disconnects
        /// every Rec_Grp entry named recName, ignoring case.
        /// </summary>
        public void BD_Group(string GrpID, string recName, bool check,  ObservableCollection<DradaVel.Grp_Src> grp = null)
        {
            // Every entry whose matching flag holds "True" is connected, so one call can fill
            // several slots. The record is added before AddConnection, so it stays in Rec_Grp even
            // when all six slots are taken and nothing connects.
            if (grp!=null)
            {
                foreach (DradaVel.Grp_Src Entries_Grp in grp)
                {
                    // string.Contains is case-sensitive, so a flag reading "true" does not count.
                    if (Entries_Grp.GrpID_0.Contains("True") && GrpID.Contains("GrpID_0"))
                    {
                        Rec_Grp.Add(new DradaVel.Update_Grp(GrpID, Entries_Grp.CommsSN, check));
                        AddConnection(Entries_Grp.CommsSN, "GrpID_0");
                    }
                    if (Entries_Grp.GrpID_1.Contains("True") && GrpID.Contains("GrpID_1"))
                    {
                        Rec_Grp.Add(new DradaVel.Update_Grp(GrpID, Entries_Grp.CommsSN, check));
                        AddConnection(Entries_Grp.CommsSN, "GrpID_1");
                    }
                    if (Entries_Grp.GrpID_2.Contains("True") && GrpID.Contains("GrpID_2"))
                    {
                        Rec_Grp.Add(new DradaVel.Update_Grp(GrpID, Entries_Grp.CommsSN, check));
                        AddConnection(Entries_Grp.CommsSN, "GrpID_2");
                    }
                    if (Entries_Grp.GrpID_3.Contains("True") && GrpID.Contains("GrpID_3"))
                    {
                        Rec_Grp.Add(new DradaVel.Update_Grp(GrpID, Entries_Grp.CommsSN, check));
                        AddConnection(Entries_Grp.CommsSN, "GrpID_3");
                    }
                    if (Entries_Grp.GrpID_4.Contains("True") && GrpID.Contains("GrpID_4"))
                    {
                        Rec_Grp.Add(new DradaVel.Update_Grp(GrpID, Entries_Grp.CommsSN, check));
                        AddConnection(Entries_Grp.CommsSN, "GrpID_4");
                    }
                    if (Entries_Grp.GrpID_5.Contains("True") && GrpID.Contains("GrpID_5"))
                    {
                        Rec_Grp.Add(new DradaVel.Update_Grp(GrpID, Entries_Grp.CommsSN, check));
                        AddConnection(Entries_Grp.CommsSN, "GrpID_5");
                    }

                }
            }
            else
            {
                if(check==true)
                {
                    Rec_Grp.Add(new DradaVel.Update_Grp(GrpID, recName, check));
                    AddConnection(recName, GrpID);
                }
                else
                {
                    // Walks backwards so removing an entry does not shift the ones still to visit.
                    for(int i = Rec_Grp.Count - 1; i >= 0; i--)
                    {
                        if(Rec_Grp[i].Name.ToLower().Equals(recName.ToLower()))
                        {
                            // DisconnectSource compares slot names exactly, while the test above
                            // ignores case.
                            for (int j = 0; j < 6; j++) { DisconnectSource(recName, j); }
                            Rec_Grp.Remove(Rec_Grp[i]);
                        }
                    }
                }
 
            }
            
        }

        /// <summary>
        /// Matching is by the whole name, so a name inside another source's name affects only its
        /// own slot.
        /// </summary>
        public void UnMute_Source(string source)
        {

                // Empty slots are skipped, and a name held by no slot changes nothing.
                for (int j = 0; j < 6; j++)
                {
                    if (_source[j] != null)
                    {
                        if (_source[j].Equals(source))
                        {
                            mix_Source[j] = true;
                        }
                    }
                }
            
        }
        /// <summary>
        /// Clears mix_Source for every slot named exactly source. Its audio then stops reaching
        /// other slots but still goes into the Dante mix.
        /// </summary>
        public void Mute_Source(string source)
        {

                for (int j = 0; j < 6; j++)
                {
                    if (_source[j] != null)
                    {
                        if (_source[j].Equals(source))
                        {
                            mix_Source[j] = false;
                        }
                    }
                }

        }
        /// <summary>
        /// Valid only between FrameSync and Dispose; outside that window _CommsThread is null and
        /// the call throws.
        /// </summary>
        public bool Check_Thread_Alive()
        {
            return _CommsThread.IsAlive;
        }
        /// <summary>
        /// Sets talk_Source, letting the mic into every slot named exactly source; mic_play
        /// overrides these flags for all slots.
        /// </summary>
        public void UnMute_BD(string source)
        {

            for (int j = 0; j < 6; j++)
            {
                if (_source[j] != null)
                {
                    if (_source[j].Equals(source))
                    {
                        talk_Source[j] = true;
                    }
                }
            }

        }
        /// <summary>
        /// Those slots then start each pass from silence, unless mic_play is on.
        /// </summary>
        public void Mute_BD(string source)
        {

            for (int j = 0; j < 6; j++)
            {
                if (_source[j] != null)
                {
                    if (_source[j].Equals(source))
                    {
                        talk_Source[j] = false;
                    }
                }
            }

        }


        /// <summary>
        /// Takes the lowest-numbered slot with a zero receiver pointer. With all six in use nothing
        /// connects and no error is raised.
        /// </summary>
        public void AddConnection(string src, string GrpID)
        {

                for (int i = 0; i < 6; i++)
                {
                    if (_recvInstancePtr[i] == IntPtr.Zero)
                    {
                        Connect(src, i, GrpID);
                        break;
                    }
                }


        }
        /// <summary>
        /// Frees slot i only when it holds exactly name. Any exception, including one from an i
        /// outside 0–5, is swallowed.
        /// </summary>
        public void DisconnectSource(string name, int i)
        {
            try
            {
                if(_source[i] != null)
                {
                    if (_source[i].Equals(name))
                    {
                        // The slot is first marked inactive, then this waits until the comms
                        // thread acknowledges it in its send loop. That way no pass is still
                        // mixing into or sending from what is freed below. Only that thread sets
                        // the acknowledgement, so the wait ends only while status is running.
                        sendcheck[i] = false;
                        while (!sendcheck_release[i]) { Thread.Sleep(30); }
                        Marshal.FreeHGlobal(bufferPtr);
                        Marshal.FreeHGlobal(audio_frame_out[i].p_data);
                        audio_frame_out[i].p_data = IntPtr.Zero;
                        NewTek.NDIlib.send_destroy(sendInstancePtr[i]);
                        NewTek.NDIlib.recv_destroy(_recvInstancePtr[i]);
                        NewTek.NDIlib.framesync_destroy(_framesync[i]);
                        // Zeroing the receiver pointer is what lets AddConnection reuse the slot.
                        _recvInstancePtr[i] = IntPtr.Zero;
                        sendInstancePtr[i] = IntPtr.Zero;
                        _framesync[i] = IntPtr.Zero;
                        _source[i] = null;
                    }
                }
 
            }
            catch
            {
            }


        }
        /// <summary>
        /// Stored without a range check; it applies from the next captured mic chunk.
        /// </summary>
        public void audioVolume(float sound)
        {
            Outputvol= sound;
        }

        /// <summary>
        /// Must run before slots carry audio. It creates the mic and Dante receivers and the Dante
        /// mix buffer, then starts the comms thread.
        /// </summary>
        public void FrameSync()
        {

            // An NDI full source name is the machine name followed by the sender name in
            // parentheses, so this finds the mic_audio sender that BD_Sender() creates on this
            // machine.
            var source = new NewTek.NDIlib.source_t
            {
                p_ndi_name = NewTek.NDI.UTF.StringToUtf8(Environment.MachineName + " (mic_audio)")
            };
            var recvCreate = new NewTek.NDIlib.recv_create_v3_t
            {
                source_to_connect_to = source,
                color_format = NewTek.NDIlib.recv_color_format_e.recv_color_format_fastest,
                bandwidth = NewTek.NDIlib.recv_bandwidth_e.recv_bandwidth_highest,
                allow_video_fields = false
            };
            _recvInstancePtr_audio = NewTek.NDIlib.recv_create_v3(ref recvCreate);
            _framesync_audio = NewTek.NDIlib.framesync_create(_recvInstancePtr_audio);
            Marshal.FreeHGlobal(source.p_ndi_name);
            Marshal.FreeHGlobal(recvCreate.p_ndi_recv_name);
            // Creation failures are only written to the console, and setup carries on.
            if (_recvInstancePtr_audio == IntPtr.Zero)
            {
                Console.WriteLine("Failed to create NDI receive instance.");
            }
            if (_framesync_audio == IntPtr.Zero)
            {
                Console.WriteLine("Failed to create NDI receive instance.");
            }
            DanteGrpOne();
            DanteGrpTwo();
            // Allocated and cleared before the thread starts, because the first pass already mixes
            // sources into it; channel 1 starts 6400 bytes in.
            dante_out = new NewTek.NDIlib.audio_frame_v2_t { sample_rate = 48000, no_channels = 2, no_samples = _numOfFramesPerSample, timecode = NewTek.NDIlib.send_timecode_synthesize,
                channel_stride_in_bytes = _numOfFramesPerSample * sizeof(float), p_data = Marshal.AllocHGlobal(2 * _numOfFramesPerSample * sizeof(float)) };
            clear(dante_out.p_data, _numOfFramesPerSample * 2);
            _CommsThread = new Thread(status);
            _CommsThread.Start();
        }
        /// <summary>
        /// Each pass handles one 1600-frame chunk in this order: set up slot outputs, add sources,
        /// send the Dante mix, add the Dante groups, then send each slot. Because of this order the
        /// Dante mix never holds mic or group audio, and every slot's output is rebuilt each pass.
        /// </summary>
        public void status()
        {
            while (!_exitThread)
            {
                NewTek.NDIlib.framesync_capture_audio(_framesync_audio, ref audio,48000, 2, _numOfFramesPerSample);
                // Each active slot's output starts as a copy of the mic frame, when mic_play or
                // its talk flag is set, or as silence, so the Mix calls below add onto a fresh
                // buffer.
                for (int j = 0; j <= 5; j++)
                {
                    if (sendcheck[j]==true)
                    {
                        if (mic_play == true || talk_Source [j]==true)
                        {
                            AudioBufferInit(audio_frame_out[j].p_data, audio.p_data, _numOfFramesPerSample * 2);
                        }
                        else
                        {
                            clear(audio_frame_out[j].p_data, _numOfFramesPerSample * 2);
                        }
                        
                    }
                }
                NewTek.NDIlib.framesync_free_audio(_framesync_audio, ref audio);

                for (int i = 0; i < _recvInstancePtr.Length; i++)
                {
                    // A slot that is being set up or released is left alone: its receiver and
                    // framesync may not exist.
                    if (sendcheck[i] == false) continue;
                    // A slot contributes only when its receiver reports exactly one connection;
                    // otherwise its source adds nothing this pass.
                    int Sourcecount = NewTek.NDIlib.recv_get_no_connections(_recvInstancePtr[i]);
                    if (Sourcecount == 1)
                    {
                        NewTek.NDIlib.framesync_capture_audio(_framesync[i], ref audio_frame_in[i], 48000, 2, _numOfFramesPerSample);
                        if (audio_frame_in[i].p_data != IntPtr.Zero)
                        {
                            // Every contributing source goes into the Dante mix, muted or not;
                            // mix_Source gates only the slot outputs.
                            Mix(dante_out.p_data, audio_frame_in[i].p_data, _numOfFramesPerSample * 2);
                        }
                        // Source i reaches every other active slot but never its own. With slots
                        // 0, 1 and 2 active, mix flags on and talk on only for 0: out0 = mic + s1
                        // + s2, out1 = s0 + s2, out2 = s0 + s1.
                        for (int j = 0; audio_frame_in[i].p_data != IntPtr.Zero && j <= 5; j++)
                        {
                            if (j != i && sendcheck[j] ==true && mix_Source [i] == true)
                            {
                                Mix(audio_frame_out[j].p_data, audio_frame_in[i].p_data, _numOfFramesPerSample * 2);
                            }
                        }
                        NewTek.NDIlib.framesync_free_audio(_framesync[i], ref audio_frame_in[i]);
                    }
                }
                Mix_Dante();

                if (Dante_mic_play_GrpOne == true)
                {
                    NewTek.NDIlib.framesync_capture_audio(_framesync_Dante_GrpOne, ref dante_GrpOne_audio, 48000, 2, _numOfFramesPerSample);
                    for (int j = 0; dante_GrpOne_audio.p_data != IntPtr.Zero && j <= 5; j++)
                    {
                        if (sendcheck[j] == true)
                        {
                            Mix(audio_frame_out[j].p_data, dante_GrpOne_audio.p_data, _numOfFramesPerSample * 2);
                        }
                    }
                    NewTek.NDIlib.framesync_free_audio(_framesync_Dante_GrpOne, ref dante_GrpOne_audio);
                }
                if (Dante_mic_play_Grptwo == true)
                {
                    NewTek.NDIlib.framesync_capture_audio(_framesync_Dante_GrpTwo, ref dante_GrpTwo_audio, 48000, 2, _numOfFramesPerSample);
                    for (int j = 0; dante_GrpTwo_audio.p_data != IntPtr.Zero && j <= 5; j++)
                    {
                        if (sendcheck[j] == true)
                        {
                            Mix(audio_frame_out[j].p_data, dante_GrpTwo_audio.p_data, _numOfFramesPerSample * 2);
                        }
                    }
                    NewTek.NDIlib.framesync_free_audio(_framesync_Dante_GrpTwo, ref dante_GrpTwo_audio);
                }

                bool sent = false;
                // Inactive slots are acknowledged here. This is the only place sendcheck_release
                // becomes true, which ends the waits in DisconnectSource and Disconnect.
                for (int i = 0; i <= 5; i++)
                {
                    if (sendcheck[i] == true)
                    {
                        sent = true;
                        NewTek.NDIlib.send_send_audio_v2(sendInstancePtr[i], ref audio_frame_out[i]);
                    }
                    else
                    {
                        sendcheck_release[i] = true;
                    }

                }
                
                // With no active slot nothing is sent, so the loop sleeps 30 ms, just under the
                // 33.3 ms a chunk lasts, instead of spinning.
                if(sent == false)
                {
                    Thread.Sleep(30);
                }
            }
        }

        /// <summary>
        /// Join waits for the current pass to finish. Handles and buffers stay allocated for
        /// Disconnect, which no longer waits for acknowledgements once _CommsThread is null.
        /// </summary>
        public void Dispose()
        {

            _exitThread = true;
            if (_CommsThread != null)
            {
                _CommsThread.Join();
                _CommsThread.Abort();
                _CommsThread = null;
            }
        }
        /// <summary>
        /// Sends this pass's mix of the connected sources on the Dante sender ("machine (n)"), then
        /// starts the next mix from silence. The Dante groups' own audio is never in it.
        /// </summary>
        public void Mix_Dante()
        {
            NewTek.NDIlib.send_send_audio_v2(sendInstancePtr_Dante, ref dante_out);
            clear(dante_out.p_data, _numOfFramesPerSample * 2);
        }
        /// <summary>
        /// Opens a receiver and framesync for this machine's Dante_GrpOne sender; status reads it
        /// only while Dante_mic_play_GrpOne is true.
        /// </summary>
        public void DanteGrpOne()
        {
            var source = new NewTek.NDIlib.source_t
            {
                p_ndi_name = NewTek.NDI.UTF.StringToUtf8(Environment.MachineName + " (Dante_GrpOne)")
            };
            var recvCreate = new NewTek.NDIlib.recv_create_v3_t
            {
                source_to_connect_to = source,
                color_format = NewTek.NDIlib.recv_color_format_e.recv_color_format_fastest,
                bandwidth = NewTek.NDIlib.recv_bandwidth_e.recv_bandwidth_highest,
                allow_video_fields = false
            };
            _recvInstancePtr_Dante_GrpOne = NewTek.NDIlib.recv_create_v3(ref recvCreate);
            _framesync_Dante_GrpOne = NewTek.NDIlib.framesync_create(_recvInstancePtr_Dante_GrpOne);
            Marshal.FreeHGlobal(source.p_ndi_name);
            Marshal.FreeHGlobal(recvCreate.p_ndi_recv_name);
            if (_recvInstancePtr_Dante_GrpOne == IntPtr.Zero)
            {
                Console.WriteLine("Failed to create NDI receive instance.");
            }
            if (_framesync_Dante_GrpOne == IntPtr.Zero)
            {
                Console.WriteLine("Failed to create NDI receive instance.");
            }
        }
        /// <summary>
        /// Opens a receiver and framesync for this machine's Dante_GrpTwo sender; status reads it
        /// only while Dante_mic_play_Grptwo is true.
        /// </summary>
        public void DanteGrpTwo()
        {
            var source = new NewTek.NDIlib.source_t
            {
                p_ndi_name = NewTek.NDI.UTF.StringToUtf8(Environment.MachineName + " (Dante_GrpTwo)")
            };
            var recvCreate = new NewTek.NDIlib.recv_create_v3_t
            {
                source_to_connect_to = source,
                color_format = NewTek.NDIlib.recv_color_format_e.recv_color_format_fastest,
                bandwidth = NewTek.NDIlib.recv_bandwidth_e.recv_bandwidth_highest,
                allow_video_fields = false
            };
            _recvInstancePtr_Dante_GrpTwo = NewTek.NDIlib.recv_create_v3(ref recvCreate);
            _framesync_Dante_GrpTwo = NewTek.NDIlib.framesync_create(_recvInstancePtr_Dante_GrpTwo);
            Marshal.FreeHGlobal(source.p_ndi_name);
            Marshal.FreeHGlobal(recvCreate.p_ndi_recv_name);
            if (_recvInstancePtr_Dante_GrpTwo == IntPtr.Zero)
            {
                Console.WriteLine("Failed to create NDI receive instance.");
            }
            if (_framesync_Dante_GrpTwo == IntPtr.Zero)
            {
                Console.WriteLine("Failed to create NDI receive instance.");
            }
        }

        /// <summary>
        /// Overwrites rather than adds. Both buffers must hold total_samp floats; status passes
        /// 3200, the two channel blocks of one chunk.
        /// </summary>
        public unsafe void AudioBufferInit(IntPtr audio_frame_out, IntPtr audio_frame_in, int total_samp)
        {
            float* samplesOut = (float*)audio_frame_out.ToPointer();
            float* samplesIn = (float*)audio_frame_in.ToPointer();

            for (int i = 0; i < total_samp; ++i)
            {
                samplesOut[i] = samplesIn[i];
            }
        }

        /// <summary>
        /// Averages the out buffer with five inputs, then clamps to [-1, 1]. Six samples of 0.6
        /// give 0.6, while one 0.6 with five zeros gives 0.1.
        /// </summary>
        public unsafe void MixSix(IntPtr audio_frame_out, IntPtr audio_frame_in_one, IntPtr audio_frame_in_two, IntPtr audio_frame_in_three, IntPtr audio_frame_in_four, IntPtr audio_frame_in_five, int total_samp)
        {
            float* samplesOut = (float*)audio_frame_out.ToPointer();
            float* samplesIn1 = (float*)audio_frame_in_one.ToPointer();
            float* samplesIn2 = (float*)audio_frame_in_two.ToPointer();
            float* samplesIn3 = (float*)audio_frame_in_three.ToPointer();
            float* samplesIn4 = (float*)audio_frame_in_four.ToPointer();
            float* samplesIn5 = (float*)audio_frame_in_five.ToPointer();
            for (int i = 0; i < total_samp; ++i)
            {
                samplesOut[i] = (samplesOut[i] + samplesIn1[i] + samplesIn2[i] + samplesIn3[i] + samplesIn4[i] + samplesIn5[i])/6.0f;
                if(samplesOut[i] > 1.0f)
                {
                    samplesOut[i] = 1.0f;
                }
                else if (samplesOut[i] < -1.0f)
                {
                    samplesOut[i] = -1.0f;
                }
            }
        }


        /// <summary>
        /// Adds in to out in place. When the sum would leave [-1, 1], it keeps whichever sample
        /// lies further out in that direction instead: 0.7 + 0.6 gives 0.7 and -0.8 + -0.5 gives
        /// -0.8, while 0.3 + 0.4 gives 0.7.
        /// </summary>
        public unsafe void Mix(IntPtr audio_frame_out, IntPtr audio_frame_in, int total_samp)
        {
            float* samplesOut = (float*)audio_frame_out.ToPointer();
            float* samplesIn = (float*)audio_frame_in.ToPointer();

            for (int i = 0; i < total_samp; ++i)
            {
                float result = samplesOut[i] + samplesIn[i];
                if (result < -1.0f)
                {
                    samplesOut[i] = Math.Min(samplesOut[i], samplesIn[i]);
                }
                else if (result > 1.0f)
                {
                    samplesOut[i] = Math.Max(samplesOut[i], samplesIn[i]);
                }
                else
                {
                    samplesOut[i] = result;
                }
            }
        }
        /// <summary>
        /// Zeroes total_samp floats; status uses it to start slot outputs and the Dante mix from
        /// silence.
        /// </summary>
        public unsafe void clear(IntPtr audio_frame_out, int total_samp)
        {
            float* samplesOut = (float*)audio_frame_out.ToPointer();
            for (int i = 0; i < total_samp; ++i)
            {
                samplesOut[i]= 0.0f;
            }
        }



        /// <summary>
        /// Builds slot i from scratch: output frame and buffer, a sender under source's name, then
        /// receiver and framesync. It assumes slot i is free, as AddConnection ensures.
        /// </summary>
        public void Connect(string source, int i, string GrpID)
        {
            // Two planar channels of 1600 frames: a stride of 6400 bytes puts channel 1 halfway
            // into the 12800-byte buffer.
            audio_frame_out[i].sample_rate = 48000;
            audio_frame_out[i].no_channels = 2;
            audio_frame_out[i].no_samples = _numOfFramesPerSample;
            audio_frame_out[i].timecode = NewTek.NDIlib.send_timecode_synthesize;
            audio_frame_out[i].channel_stride_in_bytes = audio_frame_out[i].no_samples * sizeof(float);
            audio_frame_out[i].p_metadata = IntPtr.Zero;
            audio_frame_out[i].timestamp = 0;

            // Not zeroed here; status copies the mic frame in or clears it at the start of each
            // pass.
            audio_frame_out[i].p_data = Marshal.AllocHGlobal(audio_frame_out[i].no_channels * _numOfFramesPerSample * 4);


            var source_2 = new NewTek.NDIlib.source_t
            {
                p_ndi_name = NewTek.NDI.UTF.StringToUtf8(source)
            };
            var recvCreate = new NewTek.NDIlib.recv_create_v3_t
            {
                source_to_connect_to = source_2,
                color_format = NewTek.NDIlib.recv_color_format_e.recv_color_format_fastest,
                bandwidth = NewTek.NDIlib.recv_bandwidth_e.recv_bandwidth_highest,
                allow_video_fields = false
            };
            BD_Sender(source, i);
            _recvInstancePtr[i] = NewTek.NDIlib.recv_create_v3(ref recvCreate);
            _framesync[i] = NewTek.NDIlib.framesync_create(_recvInstancePtr[i]);
            _source[i] = source;
            // Set last, so status mixes and sends the slot only once its sender, receiver and
            // framesync exist.
            sendcheck[i] = true;
            // Reset so a later DisconnectSource waits for a fresh acknowledgement.
            sendcheck_release[i] = false;

            Marshal.FreeHGlobal(source_2.p_ndi_name);
            Marshal.FreeHGlobal(recvCreate.p_ndi_recv_name);
            if (_recvInstancePtr[i] == IntPtr.Zero)
            {
                Console.WriteLine("Failed to create NDI receive instance.");
            }
            if (_framesync[i] == IntPtr.Zero)
            {
                Console.WriteLine("Failed to create NDI receive instance.");
            }


        }
        //create send instance for comms back to selected sources
        public void BD_Sender(string source, int i)
        {

            var p_send_name = NewTek.NDI.UTF.StringToUtf8(source);  // Name it for comms

            // The sender joins this fixed NDI group, so only finders searching that group list it.
            var p_send_group = NewTek.NDI.UTF.StringToUtf8("MeldeFen-Send-Comms");  // Name it for comms
            var sendCreate = new NewTek.NDIlib.send_create_t()
            {
                p_ndi_name = p_send_name,
                p_groups = p_send_group,
                clock_video = false,
                clock_audio = true
            };
            sendInstancePtr[i] = NewTek.NDIlib.send_create(ref sendCreate);
            Marshal.FreeHGlobal(p_send_name);
            Marshal.FreeHGlobal(p_send_group);
        }
        /// <summary>
        /// Creates the ungrouped sender that Mix_Dante sends on each pass.
        /// </summary>
        public void BD_Sender_Dante(string source)
        {
            var p_send_name = NewTek.NDI.UTF.StringToUtf8(source);  // Name it for comms
            var sendCreate = new NewTek.NDIlib.send_create_t()
            {
                p_ndi_name = p_send_name,
                p_groups = IntPtr.Zero,
                clock_video = false,
                clock_audio = true
            };
            sendInstancePtr_Dante = NewTek.NDIlib.send_create(ref sendCreate);
            Marshal.FreeHGlobal(p_send_name);
        }

        /// <summary>
        /// Creates the mic_audio sender used by waveSource_DataAvailable; on the network it appears
        /// as this machine's mic_audio, the source FrameSync receives.
        /// </summary>
        public void BD_Sender()
        {

            var p_send_name = NewTek.NDI.UTF.StringToUtf8("mic_audio");  // Name mic audio
            var sendCreate = new NewTek.NDIlib.send_create_t()
            {
                p_ndi_name = p_send_name,
                p_groups = IntPtr.Zero,
                clock_video = false,
                clock_audio = true
            };
            sendInstancePtr_mic = NewTek.NDIlib.send_create(ref sendCreate);
            Marshal.FreeHGlobal(p_send_name);
        }

        /// <summary>
        /// Tears down all six slots, used or not, then shuts the NDI library down with destroy.
        /// </summary>
        public void Disconnect()
        {

            for (int i = 0; i < _recvInstancePtr.Length; i++)
            {
                // As in DisconnectSource, a running comms thread lets go of the slot first.
                sendcheck[i] = false;
                while (_CommsThread != null && !sendcheck_release[i]) { Thread.Sleep(30); }
                NewTek.NDIlib.recv_destroy(_recvInstancePtr[i]);
                NewTek.NDIlib.framesync_destroy(_framesync[i]);
                NewTek.NDIlib.send_destroy(sendInstancePtr[i]);
                Marshal.FreeHGlobal(audio_frame_out[i].p_data);
                _recvInstancePtr[i] = IntPtr.Zero;
                _framesync[i] = IntPtr.Zero;
                sendInstancePtr[i] = IntPtr.Zero;
                audio_frame_out[i].p_data = IntPtr.Zero;
            }
            NewTek.NDIlib.destroy();
             
        }


        IntPtr bufferPtr = IntPtr.Zero;
        /// <summary>
        /// Captures device 0 at 48 kHz 24-bit. The handler below takes the device's channels, 3
        /// bytes a sample.
        /// </summary>
        public void Mic_Audio()
        {
            int DeviceSelected = 0;
            waveInEvent = new WaveInEvent();
            waveInEvent.DeviceNumber = DeviceSelected;
            waveInEvent.WaveFormat = new WaveFormat(48000, 24, WaveIn.GetCapabilities(DeviceSelected).Channels);
            waveInEvent.NumberOfBuffers = 10;
            waveInEvent.DataAvailable += new EventHandler<WaveInEventArgs>(waveSource_DataAvailable);
            waveInEvent.RecordingStopped += new EventHandler<StoppedEventArgs>(waveSource_RecordingStopped);
            waveInProvider = new WaveInProvider(waveInEvent);


            // Same format as the capture; DiscardOnBufferOverflow drops excess bytes instead of
            // throwing when the buffer fills.
            bwp = new BufferedWaveProvider(waveInProvider.WaveFormat);
            bwp.DiscardOnBufferOverflow = true;
            waveInEvent.StartRecording();

            BD_Sender();

        }


        /// <summary>
        /// Runs for each filled capture buffer. It cuts the data into 1600-frame chunks, converts
        /// each to floats at Outputvol, updates InputPeak and sends each chunk on the mic sender.
        /// </summary>
        private void waveSource_DataAvailable(object sender, WaveInEventArgs e)
        {
            NewTek.NDIlib.audio_frame_v2_t ndiAudioFrame = new NewTek.NDIlib.audio_frame_v2_t();
            if (e.Buffer != null && e.Buffer.Length != 0 && IsStop != true)
            {
                // Each callback adds and reads back the same count, so bigtempbuffer holds this
                // callback's bytes.
                bwp.AddSamples(e.Buffer, 0, e.BytesRecorded);
                byte[] bigtempbuffer = new byte[e.BytesRecorded];
                byte[] temp = new byte[e.BytesRecorded];

                bwp.Read(bigtempbuffer, 0, e.BytesRecorded);

                int length = e.BytesRecorded;
                int _numOfChannels = waveInEvent.WaveFormat.Channels;
                // 3 bytes per 24-bit sample times 2 channels gives 6 bytes per frame. A stereo
                // chunk of 1600 frames is therefore 9600 bytes.
                int _bytesPerSample = 3 * _numOfChannels;
                int _sampleBufferSize = _numOfFramesPerSample * _bytesPerSample;
                // Integer division, so bytes beyond a whole number of chunks are not sent from
                // this call. A callback under one chunk sends nothing.
                int _noOfSampleSets = length / _sampleBufferSize;
                int index = 0;
                if (bigtempbuffer != null)
                {
                    // A stereo 28800-byte callback gives three chunks, at index 0, 9600 and 19200.
                    for (int j = 0; j < _noOfSampleSets; j++)
                    {
                        byte[] temp24BitBuffer = new byte[_sampleBufferSize];
                        Buffer.BlockCopy(bigtempbuffer, index, temp24BitBuffer, 0, _sampleBufferSize);
                        float[] floatArray = AudioSupport.convertAudioToInterleavedFloatData(_numOfFramesPerSample,
                            _bytesPerSample, temp24BitBuffer, _numOfChannels, Outputvol);
                      

                        ndiAudioFrame.sample_rate = 48000;
                        ndiAudioFrame.no_channels =  _numOfChannels;
                        ndiAudioFrame.no_samples = _numOfFramesPerSample;
                        ndiAudioFrame.p_data = Marshal.AllocHGlobal(ndiAudioFrame.no_channels *  _numOfFramesPerSample * sizeof(float));
                        int sizeInBytes = ndiAudioFrame.no_samples * sizeof(float);
                        ndiAudioFrame.channel_stride_in_bytes = sizeInBytes;

                        if (ndiAudioFrame.p_data != IntPtr.Zero)
                        {
                            // floatArray is copied in runs of no_samples, one channel after
                            // another; in stereo, floats 1600–3199 land at byte offset 6400.
                            int floatIndex = 0;
                            for (int chan = 0; chan < ndiAudioFrame.no_channels; chan++)
                            {
                                IntPtr destFakeAudioBuffer = new IntPtr(ndiAudioFrame.p_data.ToInt64() + (chan * sizeInBytes));

                                Marshal.Copy(floatArray, floatIndex, destFakeAudioBuffer, ndiAudioFrame.no_samples);
                                ndiAudioFrame.timecode = NewTek.NDIlib.send_timecode_synthesize;

                                // The meters show the first two channels.
                                if (chan < InputPeak.Length) InputPeak[chan] = 0.0f;
                                for (int i = 0; chan < InputPeak.Length && i < ndiAudioFrame.no_samples; i++)
                                {
                                    // Only values above the running peak count, so a chunk that
                                    // never rises above zero reads 0.
                                    if (InputPeak[chan] < floatArray[chan * ndiAudioFrame.no_samples + i])
                                    {
                                        InputPeak[chan] = floatArray[chan * ndiAudioFrame.no_samples + i];
                                    }
                                    
                                }
                                floatIndex += ndiAudioFrame.no_samples;
                            }
                            NewTek.NDIlib.send_send_audio_v2(sendInstancePtr_mic, ref ndiAudioFrame);
                        }
                        Marshal.FreeHGlobal(ndiAudioFrame.p_data);
                        ndiAudioFrame.p_data = IntPtr.Zero;
                        index += _sampleBufferSize;
                    }
              
                // Drains the same byte count from waveInProvider, which also buffers every capture
                // callback, so it does not fill up.
                waveInProvider.Read(temp, 0, e.BytesRecorded);
                }



            }
        }
        /// <summary>
        /// Disposes whichever of waveSource and waveFile is set and nulls it, so a repeated stop
        /// finds nothing to dispose.
        /// </summary>
        private void waveSource_RecordingStopped(object sender, StoppedEventArgs e)
        {
            if (waveSource != null)
            {
                waveSource.Dispose();
                waveSource = null;
            }

            if (waveFile != null)
            {
                waveFile.Dispose();
                waveFile = null;
            }
        }


    }
}
