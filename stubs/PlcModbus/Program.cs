// Runs the PLC stand-in (Modbus TCP server) for a manual start of the WCS:
//   mono PlcModbus.exe [port=1502] [ip=127.0.0.1]
// Prints every register the program writes; typing "addr=value" sets a register as the PLC would.
using System;

namespace PlcModbus
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 1502;
            var server = new ModbusTcpServer(port, args.Length > 1 ? args[1] : "127.0.0.1");
            server.Written += (a, v) => Console.WriteLine("{0:HH:mm:ss.fff} write register {1} = {2}", DateTime.Now, a, v);
            server.Start();
            Console.WriteLine("PLC stand-in (Modbus TCP) listening on port " + port);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var kv = line.Split('=');
                if (kv.Length == 2 && ushort.TryParse(kv[0].Trim(), out var a) && ushort.TryParse(kv[1].Trim(), out var v))
                {
                    server[a] = v;
                }
            }
            // With no console (e.g. started in the background) keep serving.
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
