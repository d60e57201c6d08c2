/*
 * Shows an NDI video feed in a window that takes the working area of a second monitor when one is
 * attached. rec_view switches the viewer to another source, and closing the window releases the
 * viewer.
 */
using IxreTix;
using NewTek.NDI.WPF;
using System;
using System.Linq;
using System.Windows;
using System.Drawing;
using NewTek.NDI;
using System.Windows.Interop;
using System.Windows.Controls;
using FindSources;

namespace DradaVel
{
    public partial class StudioMonitor : Window
    {

        public StudioMonitor()
        {
            InitializeComponent();
            MaximizeToSecondaryMonitor();
        }

        public void rec_view(string sourceName, string Ipaddress)
        {
            if (MainViewer != null)
            {

                // The current stream is dropped before the new name and address are assigned. When
                // there is no viewer, the call does nothing.
                MainViewer.Disconnect();
                MainViewer.ConnectedSource = new NewTek.NDI.Source(sourceName, Ipaddress);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            if (MainViewer != null)
                MainViewer.Dispose();
            MainViewer.Disconnect();
            base.OnClosed(e);
        }

        public void MaximizeToSecondaryMonitor()
        {
            // The first non-primary screen is used. With a single monitor the window keeps its
            // default placement and size.
            var secondaryScreen = System.Windows.Forms.Screen.AllScreens.Where(s => !s.Primary).FirstOrDefault();
            if (secondaryScreen != null)
            {
                System.Drawing.Rectangle workingArea = secondaryScreen.WorkingArea;
                this.Left = workingArea.Left;
                this.Top = workingArea.Top;
                this.Width = workingArea.Width;
                this.Height = workingArea.Height;
                // When this runs from the constructor the window is not loaded yet, so it is only
                // moved and sized, not maximized.
                if (IsLoaded)
                {
                    this.WindowState = WindowState.Maximized;
                }
            }
        }
    }

}
