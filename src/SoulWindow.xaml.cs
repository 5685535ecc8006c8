/*
 * The main window of the tool. It polls for a HID device with fixed vendor and product IDs, opens
 * it, then runs three AT queries in order: version, diagnostics and tank configuration. When all
 * three succeed, the eight tank controls are filled and the device panels are shown. On disconnect
 * the log is cleared and detection starts again. The soul field and the blacklister list of
 * serials are the state shared between detection, the queries and the button handlers. writeLog
 * posts through the captured UI context so it can run from any thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ISerialPorts;
using G70xLib;

namespace SoulConfigV2
{
    /// <summary>
    /// Interaction logic for SoulWindow.xaml
    /// </summary>
    public partial class SoulWindow : Window
    {
        /// <summary>
        /// Captured in the constructor, which runs on the UI thread, so posts land on the
        /// dispatcher.
        /// </summary>
        protected SynchronizationContext appContext;
        /// <summary>
        /// Appended to the title text when the window loads.
        /// </summary>
        private string ver = "2.06";
        protected ISerial port = ISerial.Dummy;

        /// <summary>
        /// Replaced by GetVersion when a reply parses; diagnostics and tank configuration then
        /// decode into that new instance. The Port used by the buttons comes from it.
        /// </summary>
        SoulStruct soul = new SoulStruct();

        /// <summary>
        /// Serials of devices that failed the version check; find_hid skips them.
        /// </summary>
        List<string> blacklister = new List<string>();

        public SoulWindow()
        {
            InitializeComponent();
            appContext = SynchronizationContext.Current;
            this.Loaded += SoulWindow_Loaded;
        }

        private void SoulWindow_Loaded(object sender, RoutedEventArgs e)
        {
            titleText.Text += ver;
            // Device panels stay hidden until a unit has been identified.
            setConnectedUI(false);
            autodetection();
        }

        protected void writeLog(string msg)
        {
            // Post queues the work and returns at once; with no context the UI update is skipped
            // and only the console write happens.
            appContext?.Post(delegate
            {
                log.AppendText(msg);
                log.Focus();
                log.ScrollToEnd();
            }, null);
            Console.Write(msg);
        }

        protected void setConnectedUI(bool connected)
        {
            if (connected)
            {
                infoGrid.Visibility = Visibility.Visible;
                buttonGrid.Visibility = Visibility.Visible;
                hidInfo.Text = soul.Port.ToString();
                soulInfo.Text = $"[ SN: {soul.Serial} ]" + $"  [ Ver: {soul.VerStr} {soul.Maj}.{soul.Min}.{soul.Build} ]" + $"  [ Battery: {soul.Battery}v ]";
                // Row 2 takes half a star while connected and falls back to Auto when the tank
                // grid is collapsed, so the row shrinks away.
                mainGrid.RowDefinitions[2].Height = new GridLength(0.5, GridUnitType.Star);
                tankGrid.Visibility = Visibility.Visible;
            }
            else
            {
                infoGrid.Visibility = Visibility.Collapsed;
                buttonGrid.Visibility = Visibility.Collapsed;
                mainGrid.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Auto);
                tankGrid.Visibility = Visibility.Collapsed;
            }
        }

        protected void writeLogLine(string msg)
        {
            // The console gets the text twice: "X\r" from writeLog and then "X" with a newline
            // from WriteLine.
            writeLog($"{msg}\r");
            Console.WriteLine(msg);
        }

        protected async void autodetection()
        {
            // A named tuple that starts as not connected with no device record.
            var ans = (connected: false, inst: (HID.DeviceRecord)null);

            writeLogLine("Please connect Soul");

            // Polling runs off the UI thread; the loop exits only once find_hid returns a device,
            // so the check after the await is true whenever it is reached.
            await Task.Run(() => {
                do
                {
                    Thread.Sleep(500);
                    ans = find_hid();
                }
                while (!ans.connected);
            });

            if (ans.connected)
            {
                var hid = new HID(ans.inst);
                hid.Timeout = 250;
                hid.Mode = RxMode.Synchronous;
                // The handler is attached before Open, so the connect notification reaches it and
                // starts the query chain.
                hid.ConnectionChanged += Hid_ConnectionChanged;
                await hid.Open();
            }
        }

        public async Task<bool> GetVersion(HID hid)
        {
            // A good reply echoes the command on its first line and carries the version text on
            // the second.
            var versionRead = await hid.ReadPacket("AT+VERSTR\r", 500);
            if (versionRead.Count > 0)
            {
                string cleanData = cleanString(versionRead.ToString());
                var lines = getLines(cleanData);

                writeLogLine(cleanData);

                // For example, a cleaned reply "AT+VERSTR\rX\r" splits into ["AT+VERSTR", "X"],
                // which passes this check.
                if (lines.Length > 1 && lines[0].Equals("AT+VERSTR"))
                {
                    soul = new SoulStruct(hid);
                    if (soul.DecodeVersion(lines[1]))
                        return true;
                }
                else
                {
                    writeLogLine($"Wrong response to version query");
                }
            }
            else
            {
                writeLogLine($"No response to version query");
            }

            // A device that is silent or gives a wrong reply is blacklisted; find_hid then skips
            // that serial on every later pass.
            blacklister.Add(hid.DevInfo.Serial);
            writeLogLine($"{hid.ToString()} Blacklisted");
            return false;
        }

        public async Task<bool> GetDiagnostics(ISerial hid)
        {

            var diagRead = await hid.ReadPacket("AT+DIAG?\r", 500);
            if (diagRead.Count > 0)
            {
                string cleanData = cleanString(diagRead.ToString());
                var lines = getLines(cleanData);
                writeLogLine(cleanData);
                if (lines.Length > 1 && lines[0].Equals("AT+DIAG?"))
                {
                    soul.DecodeDiags(lines);
                    return true;
                }
                else
                {
                    writeLogLine($"Bad response to diagnostics query");
                }
            }
            else
            {
                writeLogLine($"No response to diagnostics query");
            }

            return false;
        }

        public async Task<bool> GetTankConfig(ISerial hid)
        {

            var configRead = await hid.ReadPacket("AT+TKCONFIG?\r", 500);
            if (configRead.Count > 0)
            {
                string cleanData = cleanString(configRead.ToString());
                var lines = getLines(cleanData);
                writeLogLine(cleanData);

                if (lines.Length > 1 && lines[0].Equals("AT+TKCONFIG?"))
                {
                    // Like diagnostics, the whole line array, echo included, goes to the decoder.
                    soul.DecodeTKConfig(lines);
                    return true;
                }
                else
                {
                    writeLogLine($"Wrong response to configuration query");
                }
            }
            else
            {
                writeLogLine($"No response to configuration query");
            }

            return false;
        }

        protected string cleanString(string str)
        {
            // Splitting on both CR and LF and dropping empty pieces turns "A\r\nGRAY\r\n" into
            // "A\rGREY\r": each line ends in one CR and GRAY becomes GREY.
            StringBuilder s = new StringBuilder();
            string[] lines = str.Split(new char[] { '\r', '\n' });

            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Length > 0)
                {
                    lines[i] = lines[i].Replace("GRAY", "GREY");
                    s.Append(lines[i]);
                    s.Append('\r');
                }
            }
            return s.ToString();
        }

        protected string[] getLines(string str)
        {
            // Input from cleanString ends in CR, which leaves an empty last element; that element
            // is removed.
            var list = new List<string>(str.Split(new char[] { '\r' }));

            if (list.Count > 0)
            {
                if (list.Last().Length == 0)
                    list.Remove(list.Last());
            }

            return list.ToArray();
        }

        private async void Hid_ConnectionChanged(object sender, ConnectionResponse r)
        {
            // The sender is the HID that raised the event, either newly connected or dropped.
            var hid = (HID)sender;
            if (r.Result)
            {
                writeLogLine($"______________________________________________________");
                writeLogLine($"{hid.ToString()} Connected");

                // Each query runs only after the one before it succeeds, and the controls are
                // filled only after all three do.
                if (await GetVersion(hid))
                {
                    if (await GetDiagnostics(hid))
                    {
                        if (await GetTankConfig(hid))
                        {
                            // Tanks[0] to [7] map to fresh1, grey1, black1, fresh2, grey2, black2,
                            // grey3 and lpg; configureClick uses the same order.
                            fresh1.TankConfig = soul.Tanks[0];
                            grey1.TankConfig = soul.Tanks[1];
                            black1.TankConfig = soul.Tanks[2];
                            fresh2.TankConfig = soul.Tanks[3];
                            grey2.TankConfig = soul.Tanks[4];
                            black2.TankConfig = soul.Tanks[5];
                            grey3.TankConfig = soul.Tanks[6];
                            lpg.TankConfig = soul.Tanks[7];
                            setConnectedUI(true);
                        }
                    }
                }
                else //failed initialization
                {
                    // By this point GetVersion has already blacklisted the device's serial.
                    hid.Close();
                    writeLogLine($"HID device is not a Soul unit");
                }
            }
            else
            {
                log.Clear();
                // Unhooked so this HID no longer calls in, then detection restarts and attaches a
                // handler to the next device.
                hid.ConnectionChanged -= Hid_ConnectionChanged;
                writeLogLine($"{soul.Port.ToString()} Disconnected");
                writeLogLine($"______________________________________________________");
                setConnectedUI(false);
                autodetection();
            }
        }

        protected (bool connected, ISerialPorts.HID.DeviceRecord inst) find_hid()
        {
            try
            {
                // Only devices matching this vendor and product ID pair are listed.
                var devices = ISerialPorts.HID.GetHidDevices(0x0483, 0x5750);
                if (devices.Count > 0)
                {
                    // The first device whose serial is not blacklisted is returned; if all are
                    // blacklisted, the result is not connected.
                    foreach (var d in devices)
                    {
                        if (blacklister.Contains(d.Serial))
                        {
                            continue;
                        }
                        else
                        {
                            return (true, d);
                        }
                    }
                }
            }
            catch
            {
                // A failed enumeration counts as not found, so the polling loop keeps going.
                Console.WriteLine($"Detection exception");
            }
            return (false, null);
        }

        private void reloadClick(object sender, RoutedEventArgs e)
        {
            soul.Port.Close();
        }

        private void dragWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void closeButton(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void buttonMouseEnter(object sender, MouseEventArgs e)
        {
            var but = (Button)sender;
            but.Foreground = Brushes.Black;
        }

        private void buttonMouseLeave(object sender, MouseEventArgs e)
        {
            Button but = (Button)sender;
            but.Foreground = Brushes.White;
        }

        private async void configureClick(object sender, RoutedEventArgs e)
        {
            // The UI state is copied into soul before the save string is built from it.
            soul.Tanks[0] = fresh1.TankConfig;
            soul.Tanks[1] = grey1.TankConfig;
            soul.Tanks[2] = black1.TankConfig;
            soul.Tanks[3] = fresh2.TankConfig;
            soul.Tanks[4] = grey2.TankConfig;
            soul.Tanks[5] = black2.TankConfig;
            soul.Tanks[6] = grey3.TankConfig;
            soul.Tanks[7] = lpg.TankConfig;

            string save = soul.GetSaveString();
            writeLogLine(save);

            var b = await soul.Port.ReadPacket(save, 250);

            if (b.Count > 0)
            {
                string clean = cleanString(b.ToString());
                var split = clean.Split(new[] { '\r' });

                // The cleaned reply ends in CR, so the last split element is empty and the one
                // before it is the final line. For example, "X\rOK\r" gives ["X", "OK", ""].
                if (split[split.Length - 2].Equals("OK"))
                    MessageBox.Show("Saved successfully");
                else
                    MessageBox.Show("Save failed");

                writeLogLine(clean);
            }
            else
            {
                writeLogLine($"No response to save command");
            }
        }

        private async void calibrateClick(object sender, RoutedEventArgs e)
        {
            // Any reply containing ERROR counts as a failure; every other non-empty reply is
            // reported as a success.
            var b = await soul.Port.ReadPacket("AT+LPGCAL=1\r", 100);

            if (b.Count > 0)
            {
                string clean = cleanString(b.ToString());

                if (clean.Contains("ERROR"))
                    MessageBox.Show("Calibration failed");
                else
                    MessageBox.Show("Calibrated LPG successfully");

                writeLogLine(clean);
            }
            else
            {
                writeLogLine($"No calibration response");
            }
        }
    }
}
