// STAND-IN: this file replaces FTDI's D2XX .NET wrapper (namespace FTD2XX_NET), which no registry
// here serves, and the units attached to USB behind it. It holds only the members that Atlantis.cs
// calls. Attached units come from the environment variable FTD2XX_DEVICES, ';'-separated entries
// SERIAL=DESCRIPTION, read afresh on every listing or open call. A unit described as
// "ELNERIA-Atlantis Platforms" answers the Atlantis command protocol with four platforms; other
// units answer nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS
        {
            FT_OK,
            FT_DEVICE_NOT_FOUND,
            FT_DEVICE_NOT_OPENED
        }

        public class FT_DEVICE_INFO_NODE
        {
            public uint Flags;
            public uint Type;
            public uint ID;
            public uint LocId;
            public string SerialNumber;
            public string Description;
        }

        private const string _ATLANTIS = "ELNERIA-Atlantis Platforms";
        // Platform heights (potentiometer values) and motion states per serial number, kept for
        // the life of the process and shared by every handle.
        private static readonly Dictionary<string, int[]> heights = new Dictionary<string, int[]>();
        private static readonly Dictionary<string, int[]> motions = new Dictionary<string, int[]>();
        private static readonly HashSet<string> openSerials = new HashSet<string>();

        private FT_DEVICE_INFO_NODE device;
        private string rxBuffer = "";

        public bool IsOpen
        {
            get { return device != null; }
        }

        private static List<FT_DEVICE_INFO_NODE> Attached()
        {
            List<FT_DEVICE_INFO_NODE> list = new List<FT_DEVICE_INFO_NODE>();
            string devices = Environment.GetEnvironmentVariable("FTD2XX_DEVICES") ?? "";
            foreach (string entry in devices.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Split(new[] { '=' }, 2);
                list.Add(new FT_DEVICE_INFO_NODE { SerialNumber = parts[0], Description = parts.Length > 1 ? parts[1] : "" });
            }
            return list;
        }

        public FT_STATUS GetNumberOfDevices(ref uint devcount)
        {
            devcount = (uint)Attached().Count;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Flags, Type, ID and LocId stay zero in the listed nodes, whereas the D2XX wrapper fills
        /// them from the driver.
        /// </summary>
        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            List<FT_DEVICE_INFO_NODE> attached = Attached();
            for (int i = 0; i < devicelist.Length && i < attached.Count; i++)
            {
                devicelist[i] = attached[i];
            }
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenBySerialNumber(string serialnumber)
        {
            return Open(Attached().FirstOrDefault(d => d.SerialNumber == serialnumber));
        }

        public FT_STATUS OpenByDescription(string description)
        {
            return Open(Attached().FirstOrDefault(d => d.Description == description));
        }

        private FT_STATUS Open(FT_DEVICE_INFO_NODE found)
        {
            if (found == null)
            {
                return FT_STATUS.FT_DEVICE_NOT_FOUND;
            }
            if (!openSerials.Add(found.SerialNumber))
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            if (found.Description == _ATLANTIS && !heights.ContainsKey(found.SerialNumber))
            {
                heights[found.SerialNumber] = new int[] { 30, 30, 30, 30 };
                motions[found.SerialNumber] = new int[] { 0, 0, 0, 0 };
            }
            device = found;
            rxBuffer = "";
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// The baud rate is ignored here, while the D2XX wrapper applies it to the device. This
        /// stub only reports whether a unit is open.
        /// </summary>
        public FT_STATUS SetBaudRate(uint BaudRate)
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS Close()
        {
            if (!IsOpen)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            openSerials.Remove(device.SerialNumber);
            device = null;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS Write(string dataBuffer, int numBytesToWrite, ref uint numBytesWritten)
        {
            if (!IsOpen)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            numBytesWritten = (uint)numBytesToWrite;
            if (device.Description == _ATLANTIS)
            {
                rxBuffer += Answer(dataBuffer.Substring(0, numBytesToWrite));
            }
            return FT_STATUS.FT_OK;
        }

        // The unit's side of the protocol: "#<cmd>" or "#<cmd a;b;c;d;>" in, "#<...>" out.
        private string Answer(string command)
        {
            int[] height = heights[device.SerialNumber];
            int[] motion = motions[device.SerialNumber];
            string[] words = command.Replace("#<", "").Replace(">", "").Split(' ');
            switch (words[0])
            {
                case "swv":
                case "hwv":
                    return "#<0.1-stub>";
                case "smh":
                    return "#<" + string.Join("#", height) + "#>";
                case "spp":
                    return "#<" + string.Join("#", height) + ">";
                case "sps":
                    return "#<" + string.Join("#", motion) + ">";
                case "srm":
                    return "#<1>";
                case "gmh":
                case "gps":
                    string[] values = words[1].Split(';');
                    for (int i = 0; i < 4; i++)
                    {
                        if (values[i] != "!")
                        {
                            (words[0] == "gmh" ? height : motion)[i] = int.Parse(values[i]);
                        }
                    }
                    break;
            }
            return "";
        }

        public FT_STATUS GetRxBytesAvailable(ref uint RxQueue)
        {
            RxQueue = (uint)rxBuffer.Length;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// The D2XX Read waits up to the read timeout for the requested bytes. This one returns at
        /// once with whatever replies are already queued, which may be fewer bytes or none.
        /// </summary>
        public FT_STATUS Read(out string dataBuffer, uint numBytesToRead, ref uint numBytesRead)
        {
            dataBuffer = "";
            if (!IsOpen)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            numBytesRead = Math.Min(numBytesToRead, (uint)rxBuffer.Length);
            dataBuffer = rxBuffer.Substring(0, (int)numBytesRead);
            rxBuffer = rxBuffer.Substring((int)numBytesRead);
            return FT_STATUS.FT_OK;
        }
    }
}
