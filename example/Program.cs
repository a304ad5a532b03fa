using System;
using System.IO;
using System.Linq;

namespace MELLERIX.Example
{
    /// <summary>
    /// dotnet run --project example -- [DATA_FOLDER] [STEP ...]: starts the app on the web
    /// stand-in serving DATA_FOLDER (the sample data when none is given), prints the first screen,
    /// then does each step and prints the screen after it.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var dataFolder = args.FirstOrDefault(a => Directory.Exists(a));
            Host.Start(dataFolder);
            Console.WriteLine(Host.Screen());
            foreach (var step in args.Where(a => a != dataFolder))
            {
                Console.WriteLine($"> {step}");
                Host.Run(step);
                Console.WriteLine(Host.Screen());
            }
            Host.Stop();
            return 0;
        }
    }
}
