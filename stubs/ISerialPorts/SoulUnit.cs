// Stand-in for the Soul unit, a USB HID device: it holds the unit's state and answers its AT
// commands at once, in reports of up to 64 bytes, each reply line ended CR LF.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ISerialPorts
{
    class SoulUnit
    {
        /// <summary>
        /// The units plugged in: one by default.
        /// </summary>
        public static readonly List<SoulUnit> Attached = new List<SoulUnit> { new SoulUnit() };

        private const int lpg = 7;
        private static readonly string[] tankNames = { "FRESH_1", "GRAY_1", "BLACK_1", "FRESH_2", "GRAY_2", "BLACK_2", "GRAY_3", "LPG" };

        public HID.DeviceRecord Record = new HID.DeviceRecord { VendorId = 0x0483, ProductId = 0x5750, Serial = "SL000001" };
        public BlockingCollection<byte[]> Reports = new BlockingCollection<byte[]>();

        private string name = "SOUL";
        private int maj = 1, min = 3, build = 27;
        private double battery = 12.48;
        private bool[] enabled = new bool[8];
        /// <summary>
        /// For LPG the second flag is "calibrated", which only AT+LPGCAL=1 sets.
        /// </summary>
        private bool[] stacked = new bool[8];

        public void Write(string command)
        {
            command = command.TrimEnd('\r');
            var reply = Encoding.ASCII.GetBytes($"{command}\r\n{Answer(command)}\r\n");
            for (int i = 0; i < reply.Length; i += 64)
                Reports.Add(reply.Skip(i).Take(64).ToArray());
        }

        private string Answer(string command)
        {
            switch (command)
            {
                case "AT+VERSTR":
                    return $"{name} {maj}.{min}.{build}";
                case "AT+DIAG?":
                    return "BATT=" + battery.ToString("0.00", CultureInfo.InvariantCulture);
                case "AT+TKCONFIG?":
                    return string.Join("\r\n", tankNames.Select((n, i) => $"{n},{(enabled[i] ? 1 : 0)},{(stacked[i] ? 1 : 0)}"));
                case "AT+LPGCAL=1":
                    if (!enabled[lpg])
                        return "ERROR";
                    stacked[lpg] = true;
                    return "OK";
            }

            if (command.StartsWith("AT+TKCONFIG="))
            {
                var pairs = command.Substring("AT+TKCONFIG=".Length).Split(',');
                if (pairs.Length != 8 || pairs.Any(p => p.Length != 2 || p.Any(c => c != '0' && c != '1')))
                    return "ERROR";
                for (int i = 0; i < 8; i++)
                {
                    enabled[i] = pairs[i][0] == '1';
                    if (i != lpg)
                        stacked[i] = pairs[i][1] == '1';
                }
                return "OK";
            }
            return "ERROR";
        }
    }
}
