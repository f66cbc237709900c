#pragma warning disable 168 // 未使用の変数の警告を抑制します

namespace PzlPaint
{
    /// <summary>
    /// Holder so a WIA device can be a ComboBox item.
    /// </summary>
    public class DeviceInfoForCB
    {
        public WIA.DeviceInfo info;

        /// <summary>
        /// The ComboBox shows the device's name.
        /// </summary>
        public override string ToString()
        {
            return info.Properties["Name"].ToString();
        }
    }
}
