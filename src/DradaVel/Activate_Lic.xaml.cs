/*
 * Runs the licence activation window. The Activate button posts the typed key and the device id to
 * the activate endpoint. If the reply starts with "License activated", the key goes to the main
 * window and the login endpoint is called; its "modules" list chooses "Pro" or "Dante" as the
 * comms type reported back. The Trial button skips the network, creates an empty lite.CDM marker
 * in the working directory and reports "Lite". The window's own close button ends the whole
 * process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Windows;
using Nancy.Json;
using FindSources; 

namespace DradaVel
{
    /// <summary>
    /// Interaction logic for Activate_Lic.xaml
    /// </summary>
    public partial class Activate_Lic : Window
    {
        /// <summary>
        /// Receives the results of activation through its CommsGroupNameFromAnyThread and
        /// ActivationFromAnyThread methods.
        /// </summary>
        MainWindow m_mainWindow;
        public string ResponseText
        {
            get { return ActivationCode.Text; }
            set { ActivationCode.Text = value; }
        }
        protected override void OnClosed(EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// An empty marker file whose existence alone matters. DeActivate checks the same path to
        /// choose its Lite branch, so both paths must stay identical.
        /// </summary>
        public static readonly string lite_file = Directory.GetCurrentDirectory() + "\\lite.CDM";
        private string deviceId;

        /// <summary>
        /// The device id is kept as given and sent as device_id in both the activate and login
        /// requests.
        /// </summary>
        public Activate_Lic(MainWindow mainWindow,string DeviceId)
        {
            InitializeComponent();
            m_mainWindow = mainWindow;
            deviceId = DeviceId;           
        }

        public async void Activate_License()
        {
            string uri = "https://apps.licensing.example/api/activate?api_token=<API_TOKEN>";
            
            // The key is read from the text box when the button is clicked, so edits made before
            // clicking are what gets sent.
            Dictionary<string, string> values2 = new Dictionary<string, string>()
            {
                {"license_key",ActivationCode.Text },
                {"device_id",deviceId},
                {"app_key","<APP_KEY>"},
                {"version","0.1"}
            };

            using (var httpClient = new HttpClient())
            {

                using (var content = new FormUrlEncodedContent(values2))
                {
                    // Replaces the content headers so the form body goes out with exactly this
                    // Content-Type value.
                    content.Headers.Clear();
                    content.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                    HttpResponseMessage response = await httpClient.PostAsync(uri, content);
                    var response2 = await response.Content.ReadAsStringAsync();

                    // This is an ordinal, case-sensitive prefix match. Any other reply, including
                    // an error body, is shown to the user in a dialog and the window stays open so
                    // the key can be retried.
                    if (response2.StartsWith("License activated", StringComparison.Ordinal))
                    {
                        m_mainWindow.CommsGroupNameFromAnyThread(ActivationCode.Text);

                        // Login runs only after a successful activation, with the same key the
                        // activation sent.
                        Login_License(deviceId, ActivationCode.Text);
                    }
                    else
                    {
                        Messages messages = new Messages();
                        messages.Message.Content = response2;
                        messages.ShowDialog();
                    }
               }
            }

        }

        public async void Login_License(string deviceId, string Lic)
        {
            string uri2 = "https://apps.licensing.example/api/login?api_token=api_token=<API_TOKEN>";

            Dictionary<string, string> values3 = new Dictionary<string, string>()
            {
                {"license_key",Lic },
                {"device_id",deviceId},
                {"app_key","<APP_KEY>"},
                {"version","0.1"}

        };  

            using (var httpClient = new HttpClient())
            {
                using (var content = new FormUrlEncodedContent(values3))
                {
                    content.Headers.Clear();
                    content.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                    HttpResponseMessage response = await httpClient.PostAsync(uri2, content);
                    var response2 = await response.Content.ReadAsStringAsync();
                    
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    // The reply must be a JSON object holding a "modules" array, which comes back
                    // as an indexable dictionary whose array value exposes Count.
                    dynamic currency = serializer.Deserialize<object>(response2);

                    string Comms_Type = null;
                    // For example, "modules": [] gives "Dante", and any list with one or more
                    // entries gives "Pro".
                    if (currency["modules"].Count > 0)
                    {
                        Comms_Type = "Pro";
                    }
                    else
                    {
                        Comms_Type = "Dante";
                    }
                    m_mainWindow.ActivationFromAnyThread(Comms_Type);
                    this.Close();
                }
            }

        }


        private void Activate(object sender, RoutedEventArgs e)
        {
            Activate_License();    
        }


        /// <summary>
        /// Grants the Lite tier with no server call.
        /// </summary>
        private void Trial(object sender, RoutedEventArgs e)
        {
            string commsType = "Lite";

            Lite_File();
            m_mainWindow.ActivationFromAnyThread(commsType);
            this.Close();
        }

        private void Lite_File()
        {
            // FileMode.Create makes the file or truncates an existing one to zero bytes. The
            // stream is closed at once because only its presence is checked later.
            FileStream fs = new FileStream(lite_file, FileMode.Create);
            fs.Close();

        }
  
        //Red Cross to close the application
        private void Close(object sender, RoutedEventArgs e)
        {
            // Kill ends the process immediately, so no normal shutdown handlers run.
            Process.GetCurrentProcess().Kill();
        }
        
    }

}
