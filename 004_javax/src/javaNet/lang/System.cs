/*
 * Static helpers in the style of Java's System class. They provide the current time, two arraycopy
 * overloads, and a property lookup. getProperty maps an exact key to a value: the platform comes
 * from the screen size and PlatformDetection, the locale from the current region, and the phone
 * identity and cell data from native Interop.dll functions. Unknown keys, empty identifiers and
 * failed cell lookups all return null. The file also declares Float as a thin subclass of Double.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using JavaXNet10.ConvertUtils;

namespace javaNet.lang
{
    abstract public class System
    {
        #region W32 imports

        /// <summary>
        /// Fills the builder up to the given capacity. getProperty ignores the int result and
        /// treats an empty string as "no value".
        /// </summary>
        [DllImport("Interop.dll")]
        public static extern int getIMEI(
            [Out] StringBuilder imei,
                  int capacity);

        [DllImport("Interop.dll")]
        public static extern int getIMSI(
            [Out] StringBuilder imsi,
                  int capacity);

        /// <summary>
        /// getProperty returns null when this call returns false.
        /// </summary>
        [DllImport("Interop.dll")]
        public static extern bool GetCellID(out int CellID, out int LacID);

        #endregion
        
        #region method

        /// <summary>
        /// Uses DateTime.UtcNow, so the result does not depend on the local time zone. The unit is
        /// whatever convertToUnixTime produces.
        /// </summary>
        public static long currentTimeMillis()
        {
            return DateTimeTools.convertToUnixTime(DateTime.UtcNow);
        }

        public static long CounterTimeMillis()
        {
            return Profiler.TickCount;
        }


        /// <summary>
        /// A null argument throws NullReferenceException and a non-array argument throws
        /// ArgumentException. When both arguments are the same array, reads come from a clone, so
        /// overlapping ranges see the original values. For {1,2,3,4}, copying 3 elements from 0 to
        /// 1 gives {1,1,2,3}, not {1,1,1,1}. Bounds and element types are checked only by
        /// GetValue/SetValue, so a failure can leave earlier elements already written. A length of
        /// zero or less copies nothing.
        /// </summary>
        public static void arraycopy(
            object osrc, int src_position,
            object odst, int dst_position,
            int lenght)
        {
            if (osrc == null || odst == null)
                throw new NullReferenceException();
            if (!(osrc is Array && odst is Array))
                throw new ArgumentException();
            Array src = (Array)osrc;
            Array dst = (Array)odst;

            if (src == dst)
            {
                Array clone = (Array)src.Clone();
                for (int i = 0; i < lenght; i++)
                    dst.SetValue(clone.GetValue(src_position + i), dst_position + i);
            }
            else
            {
                for (int i = 0; i < lenght; i++)
                    dst.SetValue(src.GetValue(src_position + i), dst_position + i);

            }
        }

        /// <summary>
        /// Same rules as the object overload, including the clone when both arrays are the same
        /// one, but with typed int indexing and no Array type check.
        /// </summary>
        public static void arraycopy(
            int[] src,  int src_position,
            int[] dst, int dst_position,
            int lenght)
        {
            if (src == null || dst == null)
                throw new NullReferenceException();
            if (src == dst)
            {
                int[] clone = (int[])src.Clone();
                for (int i = 0; i < lenght; i++)
                    dst[dst_position + i] = clone[src_position + i];
            }
            else
            {
                for (int i = 0; i < lenght; i++)
                    dst[dst_position + i] = src[src_position + i];

            }
        }




        #endregion

        #region properties

        /// <summary>
        /// Figures out which platform we are on.
        /// </summary>
        private static string GetPlatform()
        {
            int width = Screen.PrimaryScreen.Bounds.Width;
            int height = Screen.PrimaryScreen.Bounds.Height;

            // PWS returns 0 for width and height
            if (width == height)
            {
                // Any square size, including the 0x0 case, is reported as 240x240.
                width = height = 240;
            }

            string resolution = width.ToString() + "x" + height.ToString();

            string pocketPcType = "";
            // Any non-square screen reports this fixed string whatever its real size. A 480x640
            // PPC therefore gives "PPC_240x320_320x240".
            if (width != height)
            {
                resolution = "240x320_320x240";

            }

            // Figure out if we are running SP or PPC
            if (PlatformDetection.IsPocketPC())
            {
                pocketPcType = "PPC";
            }
            else
            {
                pocketPcType = "Smartphone";
            }

            return pocketPcType + "_" + resolution;

        }

        /// <summary>
        /// Keys are compared exactly and are case sensitive. A null key throws at the first Equals
        /// call.
        /// </summary>
        public static string getProperty(string s)
        {
            if (s.Equals("microedition.platform"))
            {
                return GetPlatform();
            }
            else if (s.Equals("microedition.locale"))
            {
                // global:: is needed because this class is named System and hides the System
                // namespace. A current region of "US" yields "us".
                return global::System.Globalization.RegionInfo.CurrentRegion.Name.ToLower();
            }
            else if (s.Equals("phone.imei"))
            {
                // 100 characters are reserved for the native call to fill; an empty result is
                // returned as null.
                StringBuilder imei = new StringBuilder(100);
                getIMEI(imei, imei.Capacity);
                string s_imei = imei.ToString();
                if (s_imei.Length == 0)
                    return null;
                return s_imei;
            }
            else if (s.Equals("IMSI"))
            {
                StringBuilder imsi = new StringBuilder(100);
                getIMSI(imsi, imsi.Capacity);
                string s_imsi = imsi.ToString();
                if (s_imsi.Length == 0)
                    return null;
                return s_imsi;
            }
            else if (s.Equals("CellID") || s.Equals("LocAreaCode"))
            {
                // A single native call supplies both the cell ID and the area code, and the key
                // then picks which one to return.
                int CellID, LacID;
                if (!GetCellID(out CellID, out LacID))
                    return null;

                if (s.Equals("CellID"))
                {
                    return CellID.ToString();
                }
                else if (s.Equals("LocAreaCode"))
                {
                    return LacID.ToString();
                }
            }

            return null;
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public static void gc()
        {
        }
        #endregion
    }

    /// <summary>
    /// Adds no behaviour; its constructor takes a double and passes it to the Double base.
    /// </summary>
    public class Float
        : Double
    {
        public Float(double dbl)
            : base(dbl)
        {
        }
    }
}
