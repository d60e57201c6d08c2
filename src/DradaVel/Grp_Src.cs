/*
 * Holds a flat record of thirteen strings: three values for a comms source, three for a video
 * source, six group identifiers and a MixMinus value. Every value has a public getter and setter,
 * so callers fill the record through the constructor and may edit any field afterwards.
 */
namespace DradaVel
{
    public class Grp_Src
    {
        /// <summary>
        /// All thirteen parameters are strings in one positional list, so swapping two arguments
        /// still compiles; nothing is validated and null is kept as given.
        /// </summary>
        public Grp_Src(string commsSN, string commsIP, string commsEN, string videoSN, string videoIP, string videoEN, string grpID_0, string grpID_1, string grpID_2, string grpID_3, string grpID_4, string grpID_5, string mixminus)
        {
            CommsSN = commsSN;
            CommsIP = commsIP;
            CommsEN = commsEN;
            VideoSN = videoSN;
            VideoIP = videoIP;
            VideoEN = videoEN;
            // The six group IDs are separate properties, not a collection, so a seventh would need
            // a new parameter, property and field.
            GrpID_0 = grpID_0;
            GrpID_1 = grpID_1;
            GrpID_2 = grpID_2;
            GrpID_3 = grpID_3;
            GrpID_4 = grpID_4;
            GrpID_5 = grpID_5;
            MixMinus = mixminus;
        }

        public string CommsSN { get => commsSN; set => commsSN = value; }
        public string CommsIP { get => commsIP; set => commsIP = value; }
        public string CommsEN { get => commsEN; set => commsEN = value; }
        public string VideoSN { get => videoSN; set => videoSN = value; }
        public string VideoIP { get => videoIP; set => videoIP = value; }
        public string VideoEN { get => videoEN; set => videoEN = value; }
        public string GrpID_0 { get => grpID_0; set => grpID_0 = value; }
        public string GrpID_1 { get => grpID_1; set => grpID_1 = value; }
        public string GrpID_2 { get => grpID_2; set => grpID_2 = value; }
        public string GrpID_3 { get => grpID_3; set => grpID_3 = value; }
        public string GrpID_4 { get => grpID_4; set => grpID_4 = value; }
        public string GrpID_5 { get => grpID_5; set => grpID_5 = value; }
        public string MixMinus { get => mixminus; set => mixminus = value; }

        private string commsSN;
        private string commsIP;
        private string commsEN;
        private string videoSN;
        private string videoIP;
        private string videoEN;
        private string grpID_0;
        private string grpID_1;
        private string grpID_2;
        private string grpID_3;
        private string grpID_4;
        private string grpID_5;
        private string mixminus;
    }
}
