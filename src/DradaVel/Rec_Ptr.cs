/*
 * Pairs a group ID and a name with a raw IntPtr; the class only stores the pointer and never frees
 * or checks it.
 */
using System;

namespace DradaVel
{
    public class Rec_Ptr
    {
        public string GrpID { get => grpID; set => grpID = value; }
        public string Name { get => name; set => name = value; }
        public IntPtr Recptr { get => recPtr; set => recPtr = value; }

        public Rec_Ptr(string grpID, string name, IntPtr recPtr)
        {
            GrpID = grpID;
            Name = name;
            Recptr = recPtr;

        }

        private string grpID;
        private string name;
        private IntPtr recPtr;
    }
}
