/*
 * Runs the deactivation window. On opening, it reads the stored key from lic.CDM and shows it.
 * When lite.CDM exists, OK deletes that marker. Otherwise, OK looks up the server's record id for
 * the stored key, posts it to delete-device-ids, then deletes lic.CDM. Either way the process is
 * then killed. Get matches against the key the constructor loaded into text, so that read must
 * happen first.
 */
using Nancy.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows;

namespace DradaVel
{
    /// <summary>
    /// Interaction logic for DeActivate.xaml
    /// </summary>
    public partial class DeActivate : Window
    {
        /// <summary>
        /// Holds the key read from lic.CDM. It stays null when that file does not exist.
        /// </summary>
        string text;
        public static readonly string Lic_file = Directory.GetCurrentDirectory() + "\\lic.CDM";
        public static readonly string lite_file = Directory.GetCurrentDirectory() + "\\lite.CDM";

        private string deviceId; 

        public DeActivate( string DeviceId)
        {
            InitializeComponent();
            deviceId = DeviceId;
            //read lic file
            if (CheckFileExists(Lic_file))
            {
                // The whole file content becomes the key, including any trailing newline. The file
                // must therefore hold just the key for Get's exact comparison to match.
                text = File.ReadAllText(Lic_file);
                License_key.Content = "License Key: " + text;
            }
        }
        public class Account 
        {
            public string[] licenseKey { get; set; }
        }

        /// <summary>
        /// Sends a GET, parses the body as a JSON array and returns the "id" of the record whose
        /// "licenseKey" equals the stored key. When no record matches, the raw body is returned
        /// instead.
        /// </summary>
        public string Get(string uri)
        {
            
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri); 
            string responseContent = null;
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (StreamReader reader = new StreamReader(stream))
                {
                    // Keeps the raw body here first; only a matching record overwrites it.
                    responseContent = reader.ReadToEnd();

                    //Newtonsoft
                    var list = JArray.Parse(responseContent)
                                .OfType<JObject>()
                                .ToList();

                    // The loop does not stop early, so if two records carry the same key the later
                    // one's id wins. For example, [{id:3,key A},{id:9,key A}] returns "9".
                    for (var i = 0; i < list.Count; i++)
                    {
                        dynamic myDeserializedClass2 = new JavaScriptSerializer().Deserialize<object>(list[i].ToString());
                        
                        // The comparison is exact and case-sensitive.
                        if (text.Equals((string)myDeserializedClass2["licenseKey"]))
                        {
                            var key = myDeserializedClass2["id"];
                            responseContent = key.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After an exception the method returns whatever was already set: null if the
                // request itself threw, or the raw body if parsing or matching threw.
                Console.WriteLine(ex.Message);
            }
            return responseContent;
        }

            private async void DeActivate_LicenseKey()
        {
            // The lite.CDM marker alone decides which path runs.
            if(CheckFileExists(lite_file) != true)
            { 
                //Standard
                string id = Get("https://apps.licensing.example/rest/list-licenses?api_token=<API_TOKEN>");
                string uri = "https://apps.licensing.example/rest/delete-device-ids?api_token=<API_TOKEN>";

                Dictionary<string, string> values2 = new Dictionary<string, string>()
            {
                { "id" , id },
            };

                using (var httpClient = new HttpClient())
                {
                    using (var content = new FormUrlEncodedContent(values2))
                    {
                        content.Headers.Clear();
                        content.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                        HttpResponseMessage response = await httpClient.PostAsync(uri, content);
                        var response2 = await response.Content.ReadAsStringAsync();

                        // The licence file is deleted once the reply has been read, whatever its
                        // status code.
                        File.Delete(Lic_file);
                        Process.GetCurrentProcess().Kill();
                        System.Windows.Application.Current.Shutdown();
                    }
                }

            }
            else
            {
                //Lite version
                File.Delete(lite_file);
                Process.GetCurrentProcess().Kill();
                System.Windows.Application.Current.Shutdown();
            }
        }

        private static bool CheckFileExists(string fileName)
        {
            return File.Exists(fileName);
        }

        private void ok(object sender, RoutedEventArgs e)
        {
            // Disabling the button stops a second click from starting another deactivation while
            // the requests are still in flight.
            this.Deactivate.IsEnabled = false;
            DeActivate_LicenseKey();
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }

}
