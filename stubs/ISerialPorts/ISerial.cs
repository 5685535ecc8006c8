// Stand-in for the HID port library's port type: the calls that Soul Config makes, no more.
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace ISerialPorts
{
    public interface ISerial
    {
        /// <summary>
        /// A port with no unit behind it: every read gives an empty buffer.
        /// </summary>
        public static readonly ISerial Dummy = new DummyPort();

        /// <summary>
        /// Sends the command and gives back the reply; empty when the port is closed or nothing
        /// answers in time.
        /// </summary>
        Task<Packet> ReadPacket(string command, int timeout);

        void Close();
    }

    /// <summary>
    /// The bytes of a reply; ToString gives its text.
    /// </summary>
    public class Packet : List<byte>
    {
        public override string ToString()
        {
            return Encoding.ASCII.GetString(ToArray());
        }
    }

    class DummyPort : ISerial
    {
        public Task<Packet> ReadPacket(string command, int timeout)
        {
            return Task.FromResult(new Packet());
        }

        public void Close()
        {
        }
    }
}
