// Stand-in for the HzHaoFang (昊方) vendor SDK Ptl.Device (EBqCj.HzHaoFang): gateways (XGate) with
// RS485 buses holding Ptl900U tags and PtlMXP1O5 IO units. No hardware here: each device keeps what the
// program displayed on it; a test finds a gateway in XGate.Opened by the address the program gave it (the
// IPINDEX ip) and feeds a press (Ptl900U.Press) or a scan (PtlMXP1O5.Scanner.Scan), raised as the SDK's events.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Ptl.Device.Communication;
using Ptl.Device.Communication.Command;

namespace Ptl.Device.Communication
{
    public class ConnectionErrorEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }
}

namespace Ptl.Device.Communication.Command
{
    public enum LightColor { Off, Red, Green, Blue, Magenta }
    public enum LightOnOffPeriod { Dark, LightFlickerFast, LightFlickerSlow }
    public enum LightOnOffRatio { Off5Percent95Percent, Off50Percent50Percent }

    public class LightMode
    {
        public LightColor Color { get; set; }
        public LightOnOffPeriod Period { get; set; }
        public LightOnOffRatio Ratio { get; set; }
    }

    public class Display900UItem
    {
        public byte SubLocation { get; set; }
        public ushort Count { get; set; }
        public object Tag { get; set; }
    }
}

namespace Ptl.Device
{
    public enum PtlDeviceType { Tag, IO }

    public class PtlDeviceErrorEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }

    public class Ptl900UPressedEventArgs : EventArgs
    {
        public IDictionary<Display900UItem, ushort> ResultByItem { get; set; }
    }

    public class ScannedBarcodeEventArgs : EventArgs
    {
        public string Barcode { get; set; }
    }

    /// <summary>网关</summary>
    public class XGate : IDisposable
    {
        /// <summary>Gateways created by the program, by the address it gave them.</summary>
        public static ConcurrentDictionary<string, XGate> Opened = new ConcurrentDictionary<string, XGate>();

        public string Address { get; }
        public bool Running { get; private set; }
        public IList<RS485Bus> Buses { get; } = Enumerable.Range(0, 4).Select(i => new RS485Bus()).ToList();

        public XGate(string address)
        {
            Address = address;
            Opened[address] = this;
        }

        public void StartUnicastCommandQueue() { Running = true; }
        public void StopUnicastCommandQueue(bool clear) { Running = false; }
        public void Dispose()
        {
            Running = false;
            Opened.TryRemove(Address, out _);
        }
    }

    public class RS485Bus
    {
        /// <summary>
        /// Neither this event nor PtlDevice.Error is ever raised in this stub, so error handlers
        /// attached to them never run. The vendor SDK reports communication and device failures
        /// through them.
        /// </summary>
        public event EventHandler<ConnectionErrorEventArgs> CommunicationClientConnectionError;
        public DeviceCollection Devices { get; } = new DeviceCollection();
    }

    public class DeviceCollection : IEnumerable<PtlDevice>
    {
        private readonly SortedDictionary<byte, PtlDevice> devices = new SortedDictionary<byte, PtlDevice>();
        public PtlDevice this[byte address] => devices[address];
        public void AddOrUpdate(PtlDevice device) { devices[device.Address] = device; }
        public IEnumerator<PtlDevice> GetEnumerator() => devices.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class PtlDevice
    {
        public object Tag { get; set; }
        public byte Address { get; set; }
        public abstract PtlDeviceType MajorType { get; }
        public bool Initialized { get; private set; }
        public event EventHandler<PtlDeviceErrorEventArgs> Error;
        public void Initialize() { Initialized = true; }
        public virtual void ClearCommandQueue() { }
    }

    /// <summary>带按钮的亮灯标签</summary>
    public class Ptl900U : PtlDevice
    {
        public override PtlDeviceType MajorType => PtlDeviceType.Tag;
        public event EventHandler<Ptl900UPressedEventArgs> Pressed;
        public event EventHandler PressedWithoutDisplay;

        /// <summary>What the tag shows now (null when dark) and in which colour.</summary>
        public Display900UItem Shown { get; private set; }
        public LightColor Color { get; private set; }
        public LightOnOffPeriod Period { get; private set; }

        public void Display(Display900UItem item, LightMode mode, bool pressToClear)
        {
            Shown = item; Color = mode.Color; Period = mode.Period;
        }

        public void Display(Display900UItem item, LightColor color, bool pressToClear)
        {
            Shown = item; Color = color;
        }

        public void Clear() { Shown = null; Color = LightColor.Off; }

        /// <summary>The operator presses the button, confirming count (the shown count when null).</summary>
        public void Press(ushort? count = null)
        {
            var item = Shown;
            if (item == null)
            {
                PressedWithoutDisplay?.Invoke(this, EventArgs.Empty);
                return;
            }
            Clear();
            Pressed?.Invoke(this, new Ptl900UPressedEventArgs { ResultByItem = new Dictionary<Display900UItem, ushort> { { item, count ?? item.Count } } });
        }
    }

    /// <summary>IO 单元（巷道灯、扫描枪）</summary>
    public class PtlMXP1O5 : PtlDevice
    {
        public override PtlDeviceType MajorType => PtlDeviceType.IO;
        public BarcodeScanner Scanner { get; } = new BarcodeScanner();
        public LighthouseCollection Lighthouses { get; } = new LighthouseCollection();

        public class BarcodeScanner
        {
            public bool EnableCollect { get; set; }
            public event EventHandler<ScannedBarcodeEventArgs> ScannedBarcode;

            /// <summary>A barcode read by the unit's scanner (reported only with EnableCollect).</summary>
            public void Scan(PtlMXP1O5 unit, string barcode)
            {
                if (EnableCollect) ScannedBarcode?.Invoke(unit, new ScannedBarcodeEventArgs { Barcode = barcode });
            }
        }

        public class Lighthouse
        {
            public bool Lit { get; private set; }
            public LightOnOffPeriod Period { get; private set; }
            public void Display(LightOnOffPeriod period, LightOnOffRatio ratio) { Lit = true; Period = period; }
            public void Clear() { Lit = false; }
        }

        public class LighthouseCollection
        {
            private readonly Lighthouse[] items = Enumerable.Range(0, 5).Select(i => new Lighthouse()).ToArray();
            public Lighthouse this[byte index] => items[index];
        }
    }
}
