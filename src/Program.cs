using System;
using System.IO;
using Core;

public class Program
{
    public static void Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: Program FILE [REPORT]");
            return;
        }

        string equ = File.ReadAllText(args[0]);

        // The report is written before the run, since a program may loop for ever.
        if (args.Length > 1) DebugDumper.GenerateDumpFile(equ, args[1]);

        // Nothing draws the pixel buffers, so they are left empty.
        Operations operations = new Operations(0);
        operations.Filename = args[0];
        operations.EquParserLoop(equ);
    }
}
