// Stand-in for the HID port library's USB HID port. It reaches no USB device: the units it finds
// and talks to are the simulated Soul units of SoulUnit.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ISerialPorts
{
    public enum RxMode
    {
        Synchronous
    }

    public class ConnectionResponse : EventArgs
    {
        public bool Result { get; set; }
    }

    public class HID : ISerial
    {
        public class DeviceRecord
        {
            public int VendorId { get; set; }
            public int ProductId { get; set; }
            public string Serial { get; set; }
        }

        private SoulUnit unit;

        public DeviceRecord DevInfo { get; }

        /// <summary>
        /// How long, in ms, a reply's next report may take before the reply counts as complete.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Synchronous: ReadPacket waits for the reply and returns it.
        /// </summary>
        public RxMode Mode { get; set; }

        /// <summary>
        /// Raised on the thread that called Open or Close.
        /// </summary>
        public event EventHandler<ConnectionResponse> ConnectionChanged;

        public HID(DeviceRecord devInfo)
        {
            DevInfo = devInfo;
        }

        public static List<DeviceRecord> GetHidDevices(int vid, int pid)
        {
            return SoulUnit.Attached.Select(u => u.Record).Where(r => r.VendorId == vid && r.ProductId == pid).ToList();
        }

        public Task Open()
        {
            unit = SoulUnit.Attached.FirstOrDefault(u => u.Record.Serial == DevInfo.Serial);
            ConnectionChanged?.Invoke(this, new ConnectionResponse { Result = unit != null });
            return Task.CompletedTask;
        }

        public void Close()
        {
            if (unit == null)
                return;
            unit = null;
            ConnectionChanged?.Invoke(this, new ConnectionResponse { Result = false });
        }

        /// <summary>
        /// Waits up to timeout ms for the reply's first report, then takes reports while each
        /// comes within Timeout ms.
        /// </summary>
        public Task<Packet> ReadPacket(string command, int timeout)
        {
            var device = unit;
            return Task.Run(() =>
            {
                var packet = new Packet();
                if (device == null)
                    return packet;

                device.Write(command);
                if (device.Reports.TryTake(out byte[] report, timeout))
                {
                    do
                    {
                        packet.AddRange(report);
                    }
                    while (device.Reports.TryTake(out report, Timeout));
                }
                return packet;
            });
        }

        public override string ToString()
        {
            return $"HID {DevInfo.VendorId:X4}:{DevInfo.ProductId:X4} SN {DevInfo.Serial}";
        }
    }
}
