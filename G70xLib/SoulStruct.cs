using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ISerialPorts;

namespace G70xLib
{
    /// <summary>
    /// A Soul unit's data. The decoders take the reply lines as SoulWindow hands them over: split
    /// on CR and LF, empty lines dropped, GRAY spelt GREY.
    /// </summary>
    public class SoulStruct
    {
        public ISerial Port { get; set; }
        public string Serial { get; set; }
        public string VerStr { get; set; }
        public int Maj { get; set; }
        public int Min { get; set; }
        public int Build { get; set; }
        public double Battery { get; set; }
        public Tank[] Tanks { get; set; }

        public SoulStruct()
        {
            Port = ISerial.Dummy;
            Tanks = Enum.GetValues<TankID>().Select(id => new Tank()).ToArray();
        }

        public SoulStruct(HID hid) : this()
        {
            Port = hid;
            Serial = hid.DevInfo.Serial;
        }

        /// <summary>
        /// Reads "name major.minor.build", e.g. "SOUL 1.3.27"; a line of another form gives false
        /// and sets nothing.
        /// </summary>
        public bool DecodeVersion(string line)
        {
            var m = Regex.Match(line, @"^(\S+) (\d+)\.(\d+)\.(\d+)$");
            if (!m.Success)
                return false;

            VerStr = m.Groups[1].Value;
            Maj = int.Parse(m.Groups[2].Value);
            Min = int.Parse(m.Groups[3].Value);
            Build = int.Parse(m.Groups[4].Value);
            return true;
        }

        /// <summary>
        /// Takes the battery volts from a "BATT=12.48" line; other lines are passed over.
        /// </summary>
        public void DecodeDiags(string[] lines)
        {
            foreach (var line in lines)
            {
                var pair = line.Split('=');
                if (pair.Length == 2 && pair[0] == "BATT" && double.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double volts))
                    Battery = volts;
            }
        }

        /// <summary>
        /// Sets a tank from each "TANK,enabled,stacked" line, TANK being the TankID's name in any
        /// case and the flags 0 or 1; a line that does not parse is passed over.
        /// </summary>
        public void DecodeTKConfig(string[] lines)
        {
            var names = Enum.GetNames<TankID>();
            foreach (var line in lines)
            {
                var fields = line.Split(',');
                if (fields.Length != 3 || !IsFlag(fields[1]) || !IsFlag(fields[2]))
                    continue;

                int id = Array.FindIndex(names, n => n.Equals(fields[0], StringComparison.OrdinalIgnoreCase));
                if (id < 0)
                    continue;

                Tanks[id].Enabled = fields[1] == "1";
                Tanks[id].StackCal = fields[2] == "1";
            }
        }

        /// <summary>
        /// "AT+TKCONFIG=" and each tank in Tanks order as enabled then stacked digits, e.g.
        /// "AT+TKCONFIG=10,11,00,00,00,00,00,11\r".
        /// </summary>
        public string GetSaveString()
        {
            return "AT+TKCONFIG=" + string.Join(",", Tanks.Select(t => $"{(t.Enabled ? 1 : 0)}{(t.StackCal ? 1 : 0)}")) + "\r";
        }

        private static bool IsFlag(string field)
        {
            return field == "0" || field == "1";
        }
    }
}
