// Stand-in for Audinate's Dante Application Library (Audinate.dal_dotnet). There is no Dante
// network here: the interfaces are this machine's network interfaces, the receive channels carry
// silence and what is written to the transmit channels goes nowhere.
//
// Buffer layout handed to the callback: one block of samplesPerBlock samples per channel, 32-bit
// signed integers with full scale int.MaxValue. Receive channel c holds its samples at
// buffer[c * samplesPerBlock + s]; transmit channel c at buffer[(rxChannels + c) * samplesPerBlock + s].
using System;
using System.Net.NetworkInformation;
using System.Threading;

namespace Audinate.dal_dotnet
{
    public delegate void DAL_Callback(int rxChannels, int txChannels, int samplesPerBlock);

    public class DAL_Dotnet
    {
        DAL_Callback _callback;
        int[] _buffer;
        Thread _thread;
        volatile bool _running;

        public DAL_Dotnet(string licence)
        {
        }

        static NetworkInterface[] Interfaces() => NetworkInterface.GetAllNetworkInterfaces();

        public int GetNumInterfaces() => Interfaces().Length;

        public string GetInterfaceName(int i) => Interfaces()[i].Name;

        public int GetInterfaceIndex(int i) => i < GetNumInterfaces() ? i : throw new ArgumentOutOfRangeException(nameof(i));

        /// <summary>
        /// Starts calling the callback once per block, about samplesPerBlock / sampleRate apart,
        /// until Exit.
        /// </summary>
        public bool Init(string name, int interfaceIndex, int rxChannels, int txChannels, int sampleRate, int samplesPerBlock, int latency)
        {
            if (interfaceIndex < 0 || interfaceIndex >= GetNumInterfaces() || rxChannels <= 0 || txChannels <= 0 || sampleRate <= 0 || samplesPerBlock <= 0)
                return false;
            Exit();
            _running = true;
            _thread = new Thread(() =>
            {
                var pace = System.Diagnostics.Stopwatch.StartNew();
                for (long block = 1; _running; block++)
                {
                    if (_callback != null && _buffer != null)
                    {
                        Array.Clear(_buffer, 0, Math.Min(_buffer.Length, rxChannels * samplesPerBlock));
                        _callback(rxChannels, txChannels, samplesPerBlock);
                    }
                    long due = block * samplesPerBlock * 1000L / sampleRate;
                    if (due > pace.ElapsedMilliseconds) Thread.Sleep((int)(due - pace.ElapsedMilliseconds));
                }
            }) { IsBackground = true };
            _thread.Start();
            return true;
        }

        public void SetCallback(DAL_Callback callback, int[] buffer)
        {
            _callback = callback;
            _buffer = buffer;
        }

        public void Exit()
        {
            _running = false;
            _thread?.Join();
            _thread = null;
        }
    }
}
