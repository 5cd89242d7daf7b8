using System;
using System.IO;
using Core;

public class Program
{
    public static void Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: Program FILE");
            return;
        }

        string equ = File.ReadAllText(args[0]);

        // Nothing draws the pixel buffers, so they are left empty.
        Operations operations = new Operations(0);
        operations.Filename = args[0];
        operations.EquParserLoop(equ);
    }
}
