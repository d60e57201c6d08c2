/*
 * An Image that carries the NDI source name it belongs to.
 */
using System.Windows.Controls;

namespace DradaVel
{
    class SettingsImage : Image
    {
        public string SourceName { get; set; }
    }
}
