using System;

namespace Oblatix.ManicTime.Shared.DeviceInformation
{
    public interface IDeviceInfoReader
    {
        /// <summary>
        /// Identifies the computer the data comes from.
        /// </summary>
        string DeviceId { get; }
    }

    public class DeviceInfoReader : IDeviceInfoReader
    {
        public string DeviceId => Environment.MachineName;
    }
}
