/*
 * Scales sizes to the screen width, with a 1080-pixel-wide display as the base: the constructor
 * stores width / 1080 in the static flag, and the px and m indexers multiply numbers parsed from
 * their string keys by it. Since flag is static, each new instance resets it for all of them, and
 * a PIXEL or MARGIN used before any construction multiplies by 0.
 */
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PelvaLia.Helpers
{
    /// <summary>
    /// 根据手机分辨率修改控件的字号大小
    /// </summary>
    public class DataFontSizeHelper
    {
        /// <summary>
        /// 根据当前手机分辨率计算出每个像素点应该占有的字号大小
        /// </summary>
        /// 根据手机分辨率改变字号的大小（以1080为基准设置字号，设置字号只看宽度。只有宽度变了，字号才会变）。不会写死的情况下，字号会随着手机分辨率的比例而改变（高和宽的比例会变化，但是光看宽度是一致的）
        public static double flag;

        /// <summary>
        /// 线性值
        /// </summary>
        public PIXEL px { get; }

        public class PIXEL : Dictionary<string, double>
        {
            /// <summary>
            /// 修改字号的大小
            /// </summary>
            /// <value></value>
            public new double this[string key]
            {
                // For example, on a 720-pixel-wide display flag is 720 / 1080 ≈ 0.667, so px["30"]
                // gives 20.
                get { return System.Convert.ToDouble(key) * flag; }
                set { }
            }
        }

        /// <summary>
        /// thickness
        /// </summary>
        public MARGIN m { get; }

        public class MARGIN : Dictionary<string, Thickness>
        {
            /// <summary>
            /// 字典
            /// </summary>
            /// 修改的时候，需要对等全部修改
            /// <param name="key">传入的数据应该是数组格式 Left Top right Bottom|做处理：判断传入的是数组还是单个数字</param>
            /// <returns></returns>
            public new Thickness this[string key]
            {
                get
                {
                    // Because '-' separates the parts, values cannot be negative; one part gives
                    // an even Thickness, and two or three parts throw IndexOutOfRangeException
                    // when a[2] or a[3] is read.
                    var a = key.Split('-');
                    if (a.Length == 1)
                    {
                        return new Thickness(System.Convert.ToDouble(a[0]) * flag);
                    }
                    else
                    {
                        return new Thickness(System.Convert.ToDouble(a[0]) * flag, System.Convert.ToDouble(a[1]) * flag,
                            System.Convert.ToDouble(a[2]) * flag, System.Convert.ToDouble(a[3]) * flag);
                    }
                }
                set { }
            }
        }

        public DataFontSizeHelper()
        {
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            var width = displayInfo.Width; //宽度
            var height = displayInfo.Height; //高度
            flag = width / 1080;
            this.px = new PIXEL();
            this.m = new MARGIN();
        }
    }
}
