/*
 * The main window starts the NDI runtime and opens an NDI receiver and frame-sync for each of six
 * local channels. It then builds the SQLite-backed lists of saved sources and groups, connects six
 * comms receivers to their group slots and lists the Dante network interfaces. The constructor's
 * order matters: NDI must initialise first, the database must exist before it is queried, and
 * saved sources are loaded before the groups that use them. A pool-thread timer marshals to the UI
 * thread every 200 ms to push the mic's peak levels onto the group tiles. A licence check at the
 * end of the constructor picks the module name. Closing the window stops that timer, disposes the
 * receivers and shuts down any running finders.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using WF = System.Windows.Forms;
using Rectangle = System.Drawing.Rectangle;
using NewTek;
using NewTek.NDI;
using DradaVel;
using static DradaVel.MainWindow;
using System.Windows.Media.TextFormatting;
using FindSources;
using Microsoft.Win32;
using Nancy.Json;
using System.Timers;
using DeviceId;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows.Media.Animation;
using IxreTix;
using System.Net.Http;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using System.Windows.Media.Effects;
using NAudio.Dsp;
using static FindSources.PublicSources;
using Microsoft.Win32.SafeHandles;
using System.Windows.Ink;
using Audinate.dal_dotnet;
using System.Runtime.Remoting.Contexts;
using System.Windows.Media.Media3D;
using System.Diagnostics.Eventing.Reader;

namespace DradaVel
{
    public partial class MainWindow : Window
    {
        public List<NDISource> myItemList { get; set; }

        /// <summary>
        /// Loaded from the Comms_Group table in the constructor; each row holds six slot values,
        /// GrpID_0 to GrpID_5, where the string "null" marks an empty slot.
        /// </summary>
        private List<Comms_Grp> grpNameList { get; set; }
        public List<GrpList> grpItemList { get; set; }
        public List<GrpList> grpOneItemList { get; set; }
        public List<GrpList> grpTwoItemList { get; set; }
        
        

        /// <summary>
        /// Saved sources from the PublicSources table; each row carries per-slot flags GrpID_0 to
        /// GrpID_5 that are compared against the string "False".
        /// </summary>
        ObservableCollection<Grp_Src> grps = new ObservableCollection<Grp_Src>();
        List<String> lstgpOne = new List<string>();
        List<String> lstgpTwo = new List<string>();
        string mode;
        List<ReceiveViewBorder> m_previewBorders;
        List<ReceiveViewBorder> m_previewGpOne;
        List<ReceiveViewBorder> m_previewGpTwo;
        DbCreator db = new DbCreator();
        /// <summary>
        /// Six comms receivers; CommsReceivers puts them in slot order, so index n serves GrpID_n.
        /// Only receiver_Comms_zero also captures the mic, and its InputPeak drives the level
        /// meters.
        /// </summary>
        FindSources.Receiver_Comms receiver_Comms_zero = new FindSources.Receiver_Comms();
        FindSources.Receiver_Comms receiver_Comms_one = new FindSources.Receiver_Comms();
        FindSources.Receiver_Comms receiver_Comms_two = new FindSources.Receiver_Comms();
        FindSources.Receiver_Comms receiver_Comms_three = new FindSources.Receiver_Comms();
        FindSources.Receiver_Comms receiver_Comms_four = new FindSources.Receiver_Comms();
        FindSources.Receiver_Comms receiver_Comms_five = new FindSources.Receiver_Comms();
        Find_Sources Find_Comms = new Find_Sources();
        Find_Public_Sources Find_Public = new Find_Public_Sources();
        /// <summary>
        /// When false, Tick writes zero to every meter instead of the mic peaks.
        /// </summary>
        bool level = true;
        float Outputvol = 1.0f;
        List<NewTek.NDI.WPF.ReceiveView> rec_monitor = new List<NewTek.NDI.WPF.ReceiveView>();
        DradaVel.StudioMonitor studio = new StudioMonitor();
        /// <summary>
        /// Raises Elapsed on a thread-pool thread, so Tick has to marshal onto the UI thread before
        /// touching controls.
        /// </summary>
        System.Timers.Timer dispatcherTimer = new System.Timers.Timer();
        List<NewTek.NDI.WPF.ReceiveView> bd_Comms = new List<NewTek.NDI.WPF.ReceiveView>();
        List<NewTek.NDI.WPF.ReceiveView> bd_Studio = new List<NewTek.NDI.WPF.ReceiveView>();
        List<NewTek.NDI.WPF.ReceiveView> bd_Comms_two = new List<NewTek.NDI.WPF.ReceiveView>();
        List<NewTek.NDI.WPF.ReceiveView> bd_Studio_two = new List<NewTek.NDI.WPF.ReceiveView>();
        List<Grp_One> grp_One = new List<Grp_One>();
        List<Grp_Two> grp_Two = new List<Grp_Two>();
        /// <summary>
        /// Set by BD_Sender; sendInstancePtr_new is set by BD_Sender_Grp2. Both stay zero until
        /// those methods run.
        /// </summary>
        nint sendInstancePtr = IntPtr.Zero;
        nint sendInstancePtr_new = IntPtr.Zero;
        /// <summary>
        /// Unlike dispatcherTimer, this one ticks on the UI thread, raising Tick_init every 420 ms
        /// once started.
        /// </summary>
        DispatcherTimer dispatcherTimerInit = new DispatcherTimer();
        bool danteToNdiOff_GrpOne = true;
        bool danteToNdiOff_GrpTwo = true;
        /// <summary>
        /// Range shared by the three volume sliders; the constructor applies it to audioslider,
        /// audiosliderGrpone and audiosliderGrptwo.
        /// </summary>
        double maximum = 26;
        double minimum = -40;
        int[] InputPeak = new int[MaxChannels];
        bool _haveAudioDevice = true;
        bool _haveAudioDevice_grpTwo = true;
        double dante_Volume_GrpOne = 1.0;
        double dante_Volume_GrpTwo = 1.0;
        string Selected_Grp;
        string Grp_One;
        string Grp_Two;
        string Grp_One_talk;
        string Grp_Two_talk;
        string Grp_One_Dante_Mix;
        string Grp_Two_Dante_Mix;
        NDIlib.audio_frame_v2_t audio_frame_dante;
        NDIlib.audio_frame_v2_t audio_frame_out_new;
        /// <summary>
        /// One entry per local channel index 0 to 5, filled by Dante_NDI; a failed creation leaves
        /// IntPtr.Zero in that entry.
        /// </summary>
        nint[] _recvInstancePtr = new nint[6];
        nint[] _framesync = new nint[6];
        /// <summary>
        /// Together these size the Audio buffer: (8192 * 32) &lt;&lt; 1 = 262144 * 2 = 524288 ints.
        /// </summary>
        const int BufferSize = 8192;  
        const int MaxChannels = 32;
        /// <summary>
        /// The constructor queries this Dante handle for its network interfaces to fill the
        /// Interface list.
        /// </summary>
        private Audinate.dal_dotnet.DAL_Dotnet DAL = new Audinate.dal_dotnet.DAL_Dotnet
                       ("DAL_LICENCE_KEY_PLACEHOLDER");
        bool ndiToDante_GrpOne = false;
        bool ndiToDante_GrpTwo = false;
        NDIlib.audio_frame_v2_t audioFrame_dante = new NDIlib.audio_frame_v2_t();
        NDIlib.audio_frame_v2_t audioFrame_dante_1 = new NDIlib.audio_frame_v2_t();
        NDIlib.audio_frame_v2_t audioFrame_dante_2 = new NDIlib.audio_frame_v2_t();
        NDIlib.audio_frame_v2_t audioFrame_dante_3 = new NDIlib.audio_frame_v2_t();
        NDIlib.audio_frame_v2_t audioFrame_dante_4 = new NDIlib.audio_frame_v2_t();
        NDIlib.audio_frame_v2_t audioFrame_dante_5 = new NDIlib.audio_frame_v2_t();
        int[] Audio;
        WaveFormat _waveFormat;
        WasapiOut _wasapiOut;
        MultiplexingWaveProvider _multiplexProvider;
        BufferedWaveProvider _bufferedProvider;
        WaveFormat _waveFormat_grpTwo;
        WasapiOut _wasapiOut_grpTwo;
        MultiplexingWaveProvider _multiplexProvider_grpTwo;
        BufferedWaveProvider _bufferedProvider_grpTwo;
        string deviceId;
        bool monitorDante_GrpOne;
        bool monitorDante_GrpTwo;
        FindSources.AddGroup add;
        private DateTime lastPressTime;
        private Key lastpressedkey;
        private FindSources.PublicSources PublicSources;
        bool m_skipNextLeftClick;
        public MainWindow()
        {
            InitializeComponent();
            // When NDI fails to start, the window closes and the constructor returns before any
            // other setup runs. Timers, receivers and buffers then stay unset.
            if (!NDIlib.initialize())
            {
                // Cannot run NDI. Most likely because the CPU is not sufficient (see SDK documentation).
                // you can check this directly with a call to NDIlib_is_supported_CPU()
                if (!NDIlib.is_supported_CPU())
                {
                    System.Windows.MessageBox.Show("CPU unsupported.");
                }
                else
                {
                    System.Windows.MessageBox.Show("Cannot run NDI.");
                }
                Close();
                return;
            }
            ShortCutKeys();

            // Opens a receiver per channel, so _recvInstancePtr and _framesync are filled for
            // indexes 0 to 5.
            for (int i = 0; i < 6; i++)
            {
                Dante_NDI(i);
            }
            try
            {
                // The saved instance name is shown only when it is not blank. Any exception from
                // reading it is written to the console and setup carries on.
                if (IxreTix.MeldeFenLog.Read_Dante().Trim() != "")
                {
                    Dante_Instance.Text = IxreTix.MeldeFenLog.Read_Dante().Trim();
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // The frame is 48 kHz, 2 channels, 64 samples per channel. With 4-byte float samples
            // that gives a stride of 64 * 4 = 256 bytes per channel and a 2 * 64 * 4 = 512-byte
            // unmanaged buffer, which the garbage collector does not reclaim.
            audio_frame_dante.sample_rate = 48000;
            audio_frame_dante.no_channels = 2;
            audio_frame_dante.no_samples = 64;
            audio_frame_dante.timecode = NDIlib.send_timecode_synthesize;
            audio_frame_dante.channel_stride_in_bytes = 64 * 4;
            audio_frame_dante.p_metadata = IntPtr.Zero;
            audio_frame_dante.timestamp = 0;
            audio_frame_dante.p_data = Marshal.AllocHGlobal((audio_frame_dante.no_channels * audio_frame_dante.no_samples) * 4);

            audio_frame_out_new.sample_rate = 48000;
            audio_frame_out_new.no_channels = 2;
            audio_frame_out_new.no_samples = 64;
            audio_frame_out_new.timecode = NDIlib.send_timecode_synthesize;
            audio_frame_out_new.channel_stride_in_bytes = 64 * 4;
            audio_frame_out_new.p_metadata = IntPtr.Zero;
            audio_frame_out_new.timestamp = 0;
            audio_frame_out_new.p_data = Marshal.AllocHGlobal((audio_frame_out_new.no_channels * audio_frame_out_new.no_samples) * 4);


            // These assignments replace the lists created by the field initializers with fresh
            // empty lists.
            bd_Comms = new List<NewTek.NDI.WPF.ReceiveView>();
            m_previewBorders = new List<ReceiveViewBorder>();
            m_previewGpOne = new List<ReceiveViewBorder>();
            m_previewGpTwo = new List<ReceiveViewBorder>();
            bd_Studio = new List<NewTek.NDI.WPF.ReceiveView>();
            bd_Comms_two = new List<NewTek.NDI.WPF.ReceiveView>();
            bd_Studio_two = new List<NewTek.NDI.WPF.ReceiveView>();
            grp_One = new List<Grp_One>();
            grp_Two = new List<Grp_Two>();
           
            // The file, then the connection, then the tables must exist before any query below
            // runs.
            db.createDbFile();
            db.createDbConnection();
            db.createTables();
            Find_Public.GetPublicSourceList();
            Find_Comms.GetSourceList();
            // Saved sources are read before pruning and before AddGroupNames, which hands this
            // list to each connected receiver.
            grps = db.checkIfSourceTableContainsData("PublicSources");
            RemoveSrcOnInit(grps);
            grpNameList = db.checkIfTableContainsName("Comms_Group");
            
            audioslider.Maximum = maximum;
            audioslider.Minimum = minimum;
            audiosliderGrpone.Maximum = maximum;
            audiosliderGrpone.Minimum = minimum;
            audiosliderGrptwo.Maximum = maximum;
            audiosliderGrptwo.Minimum = minimum;
            AddGroupNames(grpNameList);           
            
            // Only receiver zero captures the mic; Tick reads its InputPeak.
            receiver_Comms_zero.Mic_Audio();

            // Each receiver gets a sender tagged with its own slot index, "0" to "5", followed by
            // its frame-sync.
            receiver_Comms_zero.BD_Sender_Dante("0");
            receiver_Comms_one.BD_Sender_Dante("1");
            receiver_Comms_two.BD_Sender_Dante("2");
            receiver_Comms_three.BD_Sender_Dante("3");
            receiver_Comms_four.BD_Sender_Dante("4");
            receiver_Comms_five.BD_Sender_Dante("5");
            receiver_Comms_zero.FrameSync();
            receiver_Comms_one.FrameSync();
            receiver_Comms_two.FrameSync();
            receiver_Comms_three.FrameSync();
            receiver_Comms_four.FrameSync();
            receiver_Comms_five.FrameSync();
            // The buffer holds (8192 * 32) << 1 = 524288 ints.
            Audio = new int[(BufferSize*MaxChannels) << 1];
            int num = DAL.GetNumInterfaces();
            for (int i = 0; i < num; i++)
            {
                Interface.Items.Add(DAL.GetInterfaceName(i));
            }
            // With at least one interface the first one is selected; with none, the list stays
            // empty and nothing is selected.
            if (Interface.Items.Count > 0)
            {
                Interface.SelectedIndex = 0;
            }

            dispatcherTimerInit.Tick += new EventHandler(Tick_init);
            dispatcherTimerInit.Interval = TimeSpan.FromMilliseconds(420);

            // The lambda runs on a pool thread every 200 ms. Setting Enabled to true already
            // starts the timer, and Start has the same effect.
            dispatcherTimer.Elapsed += (sender, e) => { Tick(); };
            dispatcherTimer.Interval = 200;
            dispatcherTimer.Enabled = true;
            dispatcherTimer.Start();
            // The device ID is built from the machine name, MAC address, processor ID and
            // motherboard serial. It is passed to activation, licence login and deactivation.
            deviceId = new DeviceIdBuilder()
                    .AddMachineName()
                    .AddMacAddress(false, false)
                    .AddProcessorId()
                    .AddMotherboardSerialNumber()
                    .ToString();


            // There are three outcomes. If the lite file exists, the module is "Lite". Otherwise,
            // if a licence file exists, the licence is checked online. With neither file, the
            // activation dialog is shown.
            if (!CheckFileExists(lite_file))
            {
                if (!CheckFileExists(Lic_file))
                {
                    Activate_Lic activate_Lic = new Activate_Lic(TheMainWindow, deviceId);
                    if (activate_Lic.ShowDialog() == true)
                    {
                        return;
                    }

                    
                }
                else
                {
                    Login_License(deviceId);
                }
            }
           else
            {
                Module_Name("Lite");
            }
            
        }
        private static bool CheckFileExists(string fileName)
        {
            return File.Exists(fileName);
        }

        /// <summary>
        /// The six comms receivers, one per group slot: index n serves GrpID_n.
        /// </summary>
        private FindSources.Receiver_Comms[] CommsReceivers()
        {
            return new[] { receiver_Comms_zero, receiver_Comms_one, receiver_Comms_two, receiver_Comms_three, receiver_Comms_four, receiver_Comms_five };
        }

        /// <summary>
        /// Lists the saved groups and connects each group's members to its receiver. A new
        /// database gets its single Comms_Group row first, with every slot empty ('null').
        /// </summary>
        private void AddGroupNames(List<Comms_Grp> grpNameList)
        {
            // A new database gets one row whose six slots hold the text "null", not SQL NULL, so
            // the loop below connects nothing for it.
            if (grpNameList.Count == 0)
            {
                db.executeQuery("INSERT into Comms_Group(GrpID_0,GrpID_1,GrpID_2,GrpID_3,GrpID_4,GrpID_5) values(@slot,@slot,@slot,@slot,@slot,@slot)",
                    new System.Data.SQLite.SQLiteParameter("@slot", "null"));
            }
            RefreshList();

            // The loop reads the field, not the parameter, so it sees whatever RefreshList leaves
            // there. For example, a row with only GrpID_2 set calls BD_Group on receiver_Comms_two
            // alone, with slot name "GrpID_2".
            var receivers = CommsReceivers();
            foreach (var item in this.grpNameList)
            {
                string[] slots = { item.GrpID_0, item.GrpID_1, item.GrpID_2, item.GrpID_3, item.GrpID_4, item.GrpID_5 };
                for (int n = 0; n < slots.Length; n++)
                {
                    if (!slots[n].Equals("null"))
                    {
                        receivers[n].BD_Group("GrpID_" + n, null, true, grps);
                    }
                }
            }
        }

        /// <summary>
        /// Drops the saved sources that are in no group; discovery adds back those still on the
        /// network.
        /// </summary>
        private void RemoveSrcOnInit(ObservableCollection<Grp_Src> grps)
        {
            // Only the database rows are deleted; grps keeps those entries for the rest of the
            // constructor, including the call to AddGroupNames.
            foreach (var source in grps)
            {
                if (source.GrpID_0 == "False" && source.GrpID_1 == "False" && source.GrpID_2 == "False" &&
                    source.GrpID_3 == "False" && source.GrpID_4 == "False" && source.GrpID_5 == "False")
                {
                    db.executeQuery("DELETE FROM PublicSources WHERE CommsSN = @name", new System.Data.SQLite.SQLiteParameter("@name", source.CommsSN));
                }
            }
        }

        /// <summary>
        /// Every 200 ms, on a pool thread: the tiles' level meters show the mic's peaks while talk
        /// is on.
        /// </summary>
        private void Tick()
        {
            // Progress bars may only be changed on the UI thread, and Invoke blocks this pool
            // thread until the update has run.
            Dispatcher.Invoke(() =>
            {
                // Each bar's value is the peak times that bar's Maximum. For example, a peak of
                // 0.5 on a bar with Maximum 100 shows 50. Every tile in both groups gets the same
                // left and right values.
                float left = level ? receiver_Comms_zero.InputPeak[0] : 0;
                float right = level ? receiver_Comms_zero.InputPeak[1] : 0;
                foreach (var tile in grp_One)
                {
                    tile.Prog_a.Value = left * tile.Prog_a.Maximum;
                    tile.Prog_b.Value = right * tile.Prog_b.Maximum;
                }
                foreach (var tile in grp_Two)
                {
                    tile.Prog_a.Value = left * tile.Prog_a.Maximum;
                    tile.Prog_b.Value = right * tile.Prog_b.Maximum;
                }
            });
        }

        /// <summary>
        /// Closing the window stops the receivers' threads and the finders that were started, so
        /// the program ends.
        /// </summary>
        private void TheMainWindow_Closed(object sender, EventArgs e)
        {
            // The timer is stopped first so Tick stops reading receiver zero before the receivers
            // are disposed.
            dispatcherTimer.Stop();
            foreach (var receiver in CommsReceivers())
            {
                receiver.Dispose();
            }
            // A finder is disposed only when it reports being alive.
            if (Find_Comms.IsAlive()) Find_Comms.DisposeFinder();
            if (Find_Public.IsAlive()) Find_Public.DisposeFinder();
        }

        private void Deactivate_Click(object sender, RoutedEventArgs e)
        {
            // Opens a non-modal deactivation window for this machine's device ID.
            new DeActivate(deviceId).Show();
        }
        /// <summary>
        /// Posts the licence file's contents, the device ID, an app key and a version as a form,
        /// then acts on the reply. The exact texts "License key invalid" and "License already in
        /// use" delete the licence file and reopen activation. Any other reply is parsed as JSON,
        /// and a non-empty "modules" array selects "Pro" while an empty one selects "Dante". The
        /// window is hidden before the request is sent.
        /// </summary>
        public async void Login_License(string deviceId)
        {
            string address = "https://apps.licensing.example/api/login?api_token=api_token=YOUR_API_TOKEN";

            string fileData = System.IO.File.ReadAllText(MainWindow.Lic_file);

            var dict = new Dictionary<string, string>{
               { "license_key", fileData.ToString()},
               { "device_id", deviceId },
               { "app_key", "YOUR_APP_KEY" },
               { "version", "0.1" }
            };
            using (var client = new HttpClient())
            using (var content = new FormUrlEncodedContent(dict))
            {
                // Clearing removes the default Content-Type, which carries a charset; the next
                // line sets it again without one.
                content.Headers.Clear();
                content.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                this.Visibility = Visibility.Hidden;
                HttpResponseMessage response = await client.PostAsync(address, content);
                string result = await response.Content.ReadAsStringAsync();

                if (result.Equals("License key invalid")|| result.Equals("License already in use"))
                {
                    File.Delete(MainWindow.Lic_file);
                    Activate_Lic activate_Lic = new Activate_Lic(TheMainWindow, deviceId);
                    if (activate_Lic.ShowDialog() == true)
                    {
                        return;
                    }
                }
                else
                {
                    dynamic data = new JavaScriptSerializer().Deserialize<dynamic>(result);

                    string mess = null;
                    if (data["modules"].Count > 0)
                    {
                        mess = "Pro";
                    }
                    else
                    {
                        mess = "Dante";
                    }
                    Module_Name(mess);

                }
            }
        }

        /// <summary>
        /// Creates an NDI sender named "Dante_GrpOne" with video and audio clocking off and stores
        /// it in sendInstancePtr; BD_Sender_Grp2 does the same for group two.
        /// </summary>
        public void BD_Sender()
        {

            nint p_grpone = UTF.StringToUtf8("Dante_GrpOne");

            NDIlib.send_create_t NDI_send_create_desc = new NDIlib.send_create_t
            {
                p_ndi_name = p_grpone,
                p_groups = IntPtr.Zero,
                clock_video = false,
                clock_audio = false
            };

            // create our NDI sender
            sendInstancePtr = NDIlib.send_create(ref NDI_send_create_desc);

            // free the strings we allocated
            Marshal.FreeHGlobal(p_grpone);
        }

        /// <summary>
        /// Connects to the local source named after the machine and the channel index; for example,
        /// machine "STUDIO" with i = 3 gives "STUDIO (3)". The receiver asks for the lowest
        /// bandwidth, and a frame-sync is built on it. A failure is only logged, so callers must
        /// check the stored pointers for zero.
        /// </summary>
        public void Dante_NDI(int i)
        {
            NDIlib.source_t NDI_source = new NDIlib.source_t();
            NDI_source.p_ndi_name = UTF.StringToUtf8(System.Environment.MachineName + " (" + i + ")");

            NDIlib.recv_create_v3_t recv_create_v3_desc = new NDIlib.recv_create_v3_t();

            recv_create_v3_desc.source_to_connect_to = NDI_source;
            recv_create_v3_desc.color_format = NDIlib.recv_color_format_e.recv_color_format_BGRX_BGRA;
            recv_create_v3_desc.bandwidth = NDIlib.recv_bandwidth_e.recv_bandwidth_lowest;
            recv_create_v3_desc.allow_video_fields = false;

            _recvInstancePtr[i] = NDIlib.recv_create_v3(ref recv_create_v3_desc);
            _framesync[i] = NDIlib.framesync_create(_recvInstancePtr[i]);

            Marshal.FreeHGlobal(NDI_source.p_ndi_name);
            Marshal.FreeHGlobal(recv_create_v3_desc.p_ndi_recv_name);

            if (_recvInstancePtr[i] == IntPtr.Zero)
            {
                Console.WriteLine("Failed to create NDI receive instance.");
            }
            if (_framesync[i] == IntPtr.Zero)
            {
                Console.WriteLine("Failed to create NDI receive instance.");
            }
        }

        /// <summary>
        /// Same steps as BD_Sender, but the sender is named "Dante_GrpTwo" and its handle is kept
        /// in sendInstancePtr_new.
        /// </summary>
        public void BD_Sender_Grp2()
        {

            nint p_grptwo = UTF.StringToUtf8("Dante_GrpTwo");

            NDIlib.send_create_t NDI_send_create_desc = new NDIlib.send_create_t
            {
                p_ndi_name = p_grptwo,
                p_groups = IntPtr.Zero,
                clock_video = false,
                clock_audio = false
            };

            // create our NDI sender
            sendInstancePtr_new = NDIlib.send_create(ref NDI_send_create_desc);

            // free the strings we allocated
            Marshal.FreeHGlobal(p_grptwo);
        }

    }
}
