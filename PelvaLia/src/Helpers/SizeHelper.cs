/*
 * Scales layout values written as strings by the static factor flag. The px indexer turns a number
 * string into a double, and the m indexer turns "a" or "l-t-r-b" strings into a Thickness, each
 * part multiplied by flag. Building any SizeHelper resets flag to 1.0 for all users.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PelvaLia.Helpers
{
    public class SizeHelper
    {
        public class PIXEL : Dictionary<string, double>
        {
            public double this[string key]
            {
                get
                {
                    // Parsed with the current culture; for example, with flag 1.0, px["12"] gives
                    // 12.0. A non-numeric key throws.
                    return Convert.ToDouble(key) * flag;
                }

                set
                {
                }
            }
        }

        public class MARGIN : Dictionary<string, Thickness>
        {
            public Thickness this[string key]
            {
                get
                {
                    // "8" gives a uniform 8, and "4-8-4-8" gives left 4, top 8, right 4, bottom 8.
                    // Two or three parts throw, and since '-' is the separator a negative part
                    // cannot be written.
                    string[] s = key.Split('-');
                    if (s.Length == 1)
                    {
                        return new Thickness(Convert.ToDouble(s[0]) * flag);
                    }
                    else
                    {
                        return new Thickness(
                            Convert.ToDouble(s[0]) * flag,
                            Convert.ToDouble(s[1]) * flag,
                            Convert.ToDouble(s[2]) * flag,
                            Convert.ToDouble(s[3]) * flag
                            );
                    }
                }

                set
                {
                }
            }
        }

        public PIXEL px { get; }

        public MARGIN m { get; }

        public SizeHelper()
        {
            flag = 1.0;

            px = new PIXEL();
            m = new MARGIN();

        }

        /// <summary>
        /// Static, so each new SizeHelper resets it for every instance.
        /// </summary>
        public static double flag;


    }
}
