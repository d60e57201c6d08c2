/*
 * A StackPanel that tells a press-and-hold apart from a click. A left-button press starts a timer.
 * If the timer ticks before release, the hold delegate runs and the timer is dropped. On release,
 * any running timer is cancelled and then the release delegate runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace DradaVel
{
    internal class ViewerPanel : StackPanel
    {
        public delegate void HandleOnHOld_delegate(object sender, EventArgs e);
        public delegate void HandleOnHoldRemove_delegate(object sender, EventArgs e);

        /// <summary>
        /// Zero unless set, which gives a zero interval, so the hold fires on the first timer tick
        /// after the press.
        /// </summary>
        private int _milliSecondsTowait;
        private DispatcherTimer _timer;

        public ViewerPanel.HandleOnHOld_delegate handleOnHold_Delegate;
        public ViewerPanel.HandleOnHoldRemove_delegate handleOnHoldRemove_Delegate;

        public ViewerPanel()
        {
            this.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(this.OnPreviewMouseLeftButtonUp);
            this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.OnPreviewMouseLeftButtonDown);
        }

        public int MilliSecondsToWait
        {
            get
            {
                return this._milliSecondsTowait;
            }
            set
            {
                this._milliSecondsTowait = value;
            }
        }

        public DispatcherTimer Timer
        {
            get
            {
                return this._timer;
            }
            set
            {
                this._timer = value;
            }
        }

        /// <summary>
        /// The release delegate runs on every release, whether or not a hold fired, so its handlers
        /// must cope with both cases.
        /// </summary>
        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.Timer != null && this.Timer.IsEnabled)
                this.ResetAndRemoveTimer();
            if (this.handleOnHoldRemove_Delegate == null)
                return;
            // This already runs on the UI thread, so Invoke calls the delegate straight away with
            // this panel as the sender.
            Application.Current.Dispatcher.Invoke(this.handleOnHoldRemove_Delegate, this, e);
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A new timer is built on each press. MilliSecondsToWait is read at this point, so
            // changing it only affects later presses.
            this.Timer = new DispatcherTimer(DispatcherPriority.Normal, this.Dispatcher)
            {
                Interval = TimeSpan.FromMilliseconds(this.MilliSecondsToWait)
            };
            this.Timer.Tick += new EventHandler(this.Timer_Tick);
            this.Timer.IsEnabled = true;
            this.Timer.Start();
        }

        public void Timer_Tick(object sender, EventArgs e)
        {
            if (this.handleOnHold_Delegate != null)
            {
                Application.Current.Dispatcher.Invoke(this.handleOnHold_Delegate, this, e);
            }
            ((DispatcherTimer)sender).Stop();
            // Clearing Timer means the following release finds no running timer and skips
            // cancelling.
            this.ResetAndRemoveTimer();
        }

        private void ResetAndRemoveTimer()
        {
            if (this.Timer == null)
                return;
            // A new EventHandler over the same target and method compares equal to the one that
            // was added, so this removes it.
            this.Timer.Tick -= new EventHandler(this.Timer_Tick);
            this.Timer.IsEnabled = false;
            this.Timer.Stop();
            this.Timer = null;
        }
    }
}
