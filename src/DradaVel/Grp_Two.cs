/*
 * Has the same shape as Grp_One: it bundles a source string, a group string and the panel, NDI
 * receive views, progress bars and label that belong to them. The two types share no base class,
 * so code must handle each type separately.
 */
using System.Windows.Controls;

namespace DradaVel
{
    public class Grp_Two
    {
        /// <summary>
        /// Parameter order matches Grp_One, so the same call arguments fit either constructor.
        /// </summary>
        public Grp_Two(string source, StackPanel stackPanel, NewTek.NDI.WPF.ReceiveView recComms, NewTek.NDI.WPF.ReceiveView recStudio, string group, ProgressBar prog_a, ProgressBar prog_b, TextBlock sourceName)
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
        /// Each property reads and writes its backing field directly and raises no change
        /// notification.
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
