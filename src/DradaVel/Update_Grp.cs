/*
 * Records a group ID and a name with a flag, Isavail, that the constructor sets and callers may
 * change later.
 */
namespace DradaVel
{
    public class Update_Grp
    {
        public string GrpID { get => grpID; set => grpID = value; }
        public string Name { get => name; set => name = value; }
        public bool Isavail { get => isavail; set => isavail = value; }

        /// <summary>
        /// No argument is validated.
        /// </summary>
        public Update_Grp(string grpID, string name, bool isavail)
        {
            GrpID = grpID;
            Name = name;
            Isavail = isavail;

        }

        private string grpID;
        private string name;
        private bool isavail;
    }
}
