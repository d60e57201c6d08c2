namespace DradaVel
{
    /// <summary>
    /// One row of the Sources table: a video host and its address.
    /// </summary>
    public class Sources
    {
        public string Name { get => name; set => name = value; }
        public string IpAddress { get => ipAddress; set => ipAddress = value; }

        public Sources(string name, string ipAddress)
        {
            Name = name;
            IpAddress = ipAddress;
        }

        private string name;
        private string ipAddress;
    }

    /// <summary>
    /// A comms source that belongs to a group.
    /// </summary>
    public class Rec_Grp
    {
        public string CommsSN { get => commsSN; set => commsSN = value; }

        public Rec_Grp(string commsSN)
        {
            CommsSN = commsSN;
        }

        private string commsSN;
    }
}
