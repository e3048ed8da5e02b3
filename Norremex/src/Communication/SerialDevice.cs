namespace Norremex.Communication
{
    /// <summary>
    /// A serial port found through WMI: its port name, e.g. "COM3", and the device's WMI name,
    /// e.g. "USB Serial Device (COM3)".
    /// </summary>
    internal class SerialDevice
    {
        public string PortName { get; private set; }
        public string Name { get; private set; }

        public SerialDevice(string PortName, string Name)
        {
            this.PortName = PortName;
            this.Name = Name;
        }
    }
}
