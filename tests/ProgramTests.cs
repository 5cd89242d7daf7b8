/*
 * Xunit tests that run Program.Main on temporary program files and capture what it prints. They
 * check the printed values, selected lines of the report file, and how Operations treats duplicate
 * names, division by zero, unknown names and unknown commands. ProgramTests swaps the console
 * writer, and OperationsTests drives EquParserLoop directly.
 */
using System;
using System.IO;
using Core;
using Xunit;

namespace Tests
{
    // Console.SetOut is process-wide, so every test that reads the console stays in this class.
    public class ProgramTests
    {
        static string RunMain(params string[] args)
        {
            // Console.Out is restored in finally, so a Main that throws does not leave later
            // output going into this writer.
            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { Program.Main(args); }
            finally { Console.SetOut(original); }
            return output.ToString();
        }

        static string RunFile(string equ, params string[] more)
        {
            // GetTempFileName creates the file, and the finally below deletes it even when Main
            // throws.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, equ);
            // The program path goes first, so any extra argument becomes Main's REPORT path.
            try { return RunMain([path, .. more]); }
            finally { File.Delete(path); }
        }

        [Fact]
        public void MainRunsAProgramFile()
        {
            string equ = string.Join("\n",
                ":: sums 1..3 into memory cell 5",
                "NVAR i 0",
                "NVAR sum 0",
                "NVAR tmp 9",
                "RVAR tmp",
                "@loop",
                "SEA i", "LDX", "SEA 1", "LDY", "ADD", "SVAR i ACC",
                "SEA sum", "LDX", "SEA i", "LDY", "ADD", "SVAR sum ACC", "STA 5",
                "SEA i", "LDX", "SEA 3", "LDY", "GIE",
                "JIE done",
                "JMP loop",
                "@done",
                "SEA 0", "LDA 5", "PRA", "PRM 5",
                "SEA 4", "LDX", "SEA 2", "LDY",
                "MUL", "PRA", "SUB", "PRA", "DIV", "PRA", "STY", "PRA", "PRX", "PRY",
                "SEA tmp", "PRA",
                "LDX", "LDY", "SUB", "JNZE skip", "PRX",
                "SEA 1", "LDX", "ADD", "JNZE skip", "PRA",
                "@skip",
                "HLT", "PRX");

            // RemoveEmptyEntries drops blank lines, so only printed values are compared.
            string[] printed = RunFile(equ).Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

            Assert.Equal(new[] { "6", "6", "8", "2", "2", "2", "4", "2", "0", "0" }, printed);
        }

        [Fact]
        public void MainWritesTheReportAndRuns()
        {
            string report = Path.GetTempFileName();
            try
            {
                // JMP end passes over PRX, so the only output is 6 - 2 = 4.
                string printed = RunFile("NVAR a 6\nSEA a\nLDX\nSEA 2\nLDY\nSUB\nPRA\nJMP end\nPRX\n@end", report);

                Assert.Equal("4" + Environment.NewLine, printed);
                // Main writes the report before running the program, so it exists once Main
                // returns.
                string[] lines = File.ReadAllLines(report);
                Assert.Equal("[0] NVAR a 6             :: Create 'a' with value of '6'", lines[0]);
                // The bracketed index counts program lines from zero, so [5] is SUB, the sixth
                // line.
                Assert.Equal("[5] SUB                  :: Subtract Y (2) from X (6) and store into the Accumulator (4)", lines[5]);
                Assert.Equal("[7] JMP end              :: Jump to line end", lines[7]);
            }
            finally { File.Delete(report); }
        }

        [Fact]
        public void MainWithoutArgumentsPrintsUsage()
        {
            // With no arguments, Main prints usage and returns before reading any file.
            Assert.StartsWith("usage:", RunMain());
        }
    }

    public class OperationsTests
    {
        static Operations Run(string equ)
        {
            Operations operations = new Operations(0);
            operations.EquParserLoop(equ);
            return operations;
        }

        [Fact]
        public void NvarOnExistingNameAndDivByZeroThrow()
        {
            // Both errors surface as exceptions from EquParserLoop; the DIV runs with Y never
            // loaded.
            Assert.Throws<ArgumentException>(() => Run("NVAR a 1\nNVAR a 2"));
            Assert.Throws<DivideByZeroException>(() => Run("SEA 4\nLDX\nDIV"));
        }

        [Fact]
        public void UnknownNamesAndUnparsableTextReadAsZero()
        {
            // An unknown name and non-integer text each replace the earlier 7 with 0.
            Assert.Equal(0, Run("SEA 7\nSEA nothing").Accumulator);
            Assert.Equal(0, Run("SEA 7\nSEA 1.5").Accumulator);
        }

        [Fact]
        public void UnknownCommandsAreSkipped()
        {
            // Lowercase "sea 8", "FOO 9" and "::joined comment" are all skipped, so X and the
            // Accumulator keep 3.
            Operations operations = Run("SEA 3\nFOO 9\nsea 8\n::joined comment\nLDX");

            Assert.Equal(3, operations.Accumulator);
            Assert.Equal(3, operations.RegisterX);
        }
    }
}
