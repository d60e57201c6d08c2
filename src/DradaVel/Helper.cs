/*
 * Classifies and splits source-name strings shaped like "host (channel)", and strips the port from
 * "addr:port" strings. The classifiers lowercase the name and look for fixed substrings held in
 * static fields. The splitters cut at the first '(' or ':'.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradaVel
{
    public static class Helper
    {
       static string meldeFen = "meldefen";
       static string hdmi = "hdmi";
       static string sdi = "sdi";
       static string cam = "cam";
       static string auto = "auto";
       static string comms = "comms";
       static string commsReturn = "comms_return";

        public const string meldeFenHostStartName = "_meldefen";
       public static readonly short portNum = 8080;

        const string converterSource = "(COMMS)";

        public static string trimNdiSourceName(string ndiSourceName)
        {
            string trimmedName = ndiSourceName;
            int positionOfParenthesis = ndiSourceName.IndexOf('(');
            // Requires the index to be greater than zero, so a name with no '(' or starting with
            // '(' comes back unchanged; "studio (cam1)" becomes "studio".
            if (positionOfParenthesis > 0)
            {
                trimmedName = ndiSourceName.Remove(positionOfParenthesis);
                trimmedName = trimmedName.TrimEnd(' ', '\t');
            }

            return trimmedName;
        }

        public static string GetIpAddressFromAddrPort(string addrPort)
        {
            string addr = addrPort;
            int positionOfColon = addr.IndexOf(':');
            if (positionOfColon > 0)
            {
                addr = addr.Remove(positionOfColon);
            }

            return addr;
        }

        public static string GetHostName(string ndiSourceName)
        {
            // Needs a '(' in the name, since IndexOf gives -1 otherwise and Remove throws;
            // whitespace on both ends is trimmed.
            return ndiSourceName.Remove(ndiSourceName.IndexOf("(")).Trim();
        }

        public static string GetCommsSource(string ndiSourceName)
        {
            int index = ndiSourceName.IndexOf('(');
            // The space before '(' is kept, so "studio (cam1)" gives "studio (COMMS)"; a name
            // without '(' makes Remove throw.
            return ndiSourceName.Remove(index) + converterSource;
        }

        public static bool convertFromBooleanString(string booleanString)
        {
            bool theBool = false;

            // Exact, case-sensitive match: "True" yields false.
            if (booleanString == "true")
            {
                theBool = true;
            }

            return theBool;
        }

        public static bool IsMyMic(string ndiSourceName)
        {
            return ndiSourceName.ToLower().Contains(commsReturn);
        }

        public static bool IsMeldeFenComms(string ndiSourceName)
        {
            return ndiSourceName.ToLower().Contains(meldeFen) && ndiSourceName.ToLower().Contains(comms);
        }

        public static bool IsMeldeFen(string ndiSourceName)
        {
            // One substring is enough, so any name containing "cam", such as "camera", matches.
            return ndiSourceName.ToLower().Contains(meldeFen) || ndiSourceName.ToLower().Contains(hdmi) || ndiSourceName.ToLower().Contains(sdi) || ndiSourceName.ToLower().Contains(cam) || ndiSourceName.ToLower().Contains(auto);
        }

        public static bool IsSameHost(string mainSource, string commSource)
        {
            // Both names need a '('; the hosts are compared without regard to case or surrounding
            // whitespace.
            return GetHostName(mainSource).ToLower().Equals(GetHostName(commSource).ToLower());
        }

    }
}
