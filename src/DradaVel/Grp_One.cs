/*
 * Groups one source string, one group string and the WPF controls tied to them into a single
 * object: a panel, two NDI receive views, two progress bars and a label. It does no work of its
 * own. The constructor copies the arguments into properties, and callers later read or replace
 * them.
 */
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;

namespace DradaVel
{
    public class Grp_One
    {
        /// <summary>
        /// Arguments are stored as given, with no null checks, so any property may hold null.
        /// </summary>
        public Grp_One(string source, StackPanel stackPanel, NewTek.NDI.WPF.ReceiveView recComms, NewTek.NDI.WPF.ReceiveView recStudio, string group, ProgressBar prog_a, ProgressBar prog_b, TextBlock sourceName)
        {
            Source = source;
            StackPanel = stackPanel;
            RecComms = recComms;
            RecStudio = recStudio;
            Group = group;
            Prog_a = prog_a;
            Prog_b = prog_b;
            SourceName = sourceName;
        }

        /// <summary>
        /// Setting a property only swaps the stored reference; the control it held before is not
        /// changed or removed from the window.
        /// </summary>
        public string Source { get => source; set => source = value; }
        public StackPanel StackPanel { get => stackPanel; set => stackPanel = value; }
        public NewTek.NDI.WPF.ReceiveView RecComms { get => recComms; set => recComms = value; }
        public NewTek.NDI.WPF.ReceiveView RecStudio { get => recStudio; set => recStudio = value; }
        public string Group { get => group; set => group = value; }
        public ProgressBar Prog_a { get => prog_a; set => prog_a = value; }
        public ProgressBar Prog_b { get => prog_b; set => prog_b = value; }
        public TextBlock SourceName { get => sourceName; set => sourceName = value; }

        private string source;
        private StackPanel stackPanel;
        private NewTek.NDI.WPF.ReceiveView recComms;
        private NewTek.NDI.WPF.ReceiveView recStudio;
        private string group;
        private ProgressBar prog_a;
        private ProgressBar prog_b;
        private TextBlock sourceName;
    }
}
