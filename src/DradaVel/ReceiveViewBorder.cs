/*
 * GroupingImage tags an image with a host and group. ReceiveViewBorder bundles one source's tally
 * flags and group with its grouping, volume and audio-channel images, so handlers can reach all of
 * them from the border.
 */
using NewTek.NDI.WPF;
using System.Windows.Controls;

namespace DradaVel
{
    public class GroupingImage : Image
    {
        public string HostName { get; set; }
        public string Grp { get; set; }
    }

    public class ReceiveViewBorder : Border
    {

        public bool TallyOnProgram { get; set; }
        public bool TallyOnPreview { get; set; }
        public string Source { get; set; }
        public string Grp { get; set; }
        public GroupingImage GrpImage { get; set; }
        public VolumeImage VolumeImage { get; set; }
        public AudioChannel Audiochannel { get; set; }

        /// <summary>
        /// Each argument is stored exactly as given, and none is checked for null.
        /// </summary>
        public ReceiveViewBorder(bool initTallyOnProgram, bool initTallyOnPreview, string source, string grp, GroupingImage groupingImage, VolumeImage volumeImage, AudioChannel audioChannel)
        {
            TallyOnProgram = initTallyOnProgram;
            TallyOnPreview = initTallyOnPreview;
            Source = source;
            Grp = grp;
            GrpImage = groupingImage;
            VolumeImage = volumeImage;
            Audiochannel = audioChannel;
        }
    }
}
