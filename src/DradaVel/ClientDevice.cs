/*
 * Plain data types: ClientDetails holds serial, IP and MAC text, two ipMode values, a name, a
 * status, a long dateTime and two nested structs, down and up, each with serials and an NDI name.
 */
namespace DradaVel
{
    public struct ClientDetails
    {
        public string serialBase;
        public string serialFull;
        public int ConnectGroup;
        public string IP;
        public string mac;
        public ipMode ConnectedToIp;
        public ipMode AssignedIp;
        public string name;
        public string status;
        public long dateTime;
        public string ndiName;
        /// <summary>
        /// dn and up are structs, so every copy of a ClientDetails carries its own copies of their
        /// fields.
        /// </summary>
        public down dn;
        public up up;
        public string NDI_name;
        public bool Comms_Sermon;
        public bool RF_Sermon;

    }
    public enum ipMode
    {
        DHCP,
        Static,
        LinkLocal
    }

    public struct down
    {
        public string serialBase;
        public string serialFull;
        public string NDI_name;

    }

    public struct up
    {
        public string serialBase;
        public string serialFull;
        public string NDI_name;

    }
}
