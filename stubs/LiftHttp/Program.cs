// Runs the lift endpoint stand-in for a manual start of the WPF WCS: mono LiftHttp.exe [port=8088] [ip=127.0.0.1]
// (TiShengJiTable.Url = http://127.0.0.1:8088/). Prints every report and its answer.
using System;
using System.Threading;

namespace LiftHttp
{
    static class Program
    {
        static void Main(string[] args)
        {
            var endpoint = new LiftEndpoint(args.Length > 0 ? int.Parse(args[0]) : 8088, args.Length > 1 ? args[1] : "127.0.0.1");
            endpoint.Start();
            Console.WriteLine("Lift endpoint stand-in at " + endpoint.Url + LiftEndpoint.Method);
            int shown = 0;
            while (true)
            {
                Thread.Sleep(200);
                lock (endpoint.Reports)
                    for (; shown < endpoint.Reports.Count; shown++)
                        Console.WriteLine("{0:HH:mm:ss.fff} {1}", DateTime.Now, endpoint.Reports[shown]);
            }
        }
    }
}
