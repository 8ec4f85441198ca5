/*
 * Static fields hold values shared by the whole program; none is initialised here, so each stays
 * null, false or zero until other code assigns it, and readers must allow for that.
 */
using System;
using Telririx.Unit.Library;

namespace Bits
{
    public class Global
    {
        public static Logger Logger;

        public static string UnitID;
        public static Boolean Closing;
        public static string BitsRoot;
        public static string VarsRoot;

        public static Worker Worker;
        public static ReverseWorker ReverseWorker;
        public static LocalWorker LocalWorker;
        public static CleanWorker CleanWorker;
        public static DumpVarsWorker DumpVarsWorker;

        public static Job BitsJob;

        public static int MaxBps;
        public static Boolean TouchFiles;

        public static string EditionID;
    }

}
