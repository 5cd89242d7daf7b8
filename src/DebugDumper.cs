/*
 * Writes a text report that pairs each line of an assembly program with a plain-English
 * explanation. GenerateDumpFile reads the lines once from top to bottom and never follows jumps.
 * It tracks the accumulator, X, Y and variables so the explanations can show current values.
 * Memory and flags are not tracked, so values shown after LDA, or in code reached only by a jump,
 * can differ from what Operations computes at run time. The report is written to outputPath in one
 * step at the end.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

public class DebugDumper
{
    public static void GenerateDumpFile(string asmCode, string outputPath)
    {
        // Split the assembly code into lines
        string[] lines = asmCode.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
        StringBuilder report = new StringBuilder();

        // Setup mock state for tracking values through the simulation
        Dictionary<string, int> variables = new Dictionary<string, int>();
        int mockAccumulator = 0;
        int mockRegisterX = 0;
        int mockRegisterY = 0;

        // Helper function to resolve variables or raw numbers
        int ResolveValue(string val)
        {
            if (variables.ContainsKey(val)) return variables[val];
            if (int.TryParse(val, out int num)) return num;
            return 0; // Fallback
        }

        // i counts from 0 with the same line splitting as EquParserLoop, so the [i] prefix matches
        // the number a JMP operand uses.
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();

            // 1. Preserve whitespace and comments
            if (string.IsNullOrEmpty(line) || line.StartsWith("::"))
            {
                report.AppendLine($"[{i}] {line}");
                continue;
            }

            // 2. Break down the line into command and arguments
            string[] parts = line.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

            // Reached only by a line made of commas and spaces; such a line is left out of the
            // report, so its index is missing.
            if (parts.Length == 0) continue;

            // Upper-casing explains lower-case mnemonics that the case-sensitive runtime would
            // ignore.
            string cmd = parts[0].ToUpper();
            string explanation = "";

            // 3. Decode the command, explain it, and simulate the math
            switch (cmd)
            {
                case "NVAR":
                    string newVarName = parts[1];
                    int newVarVal = ResolveValue(parts[2]);
                    // The indexer overwrites an existing name, whereas the runtime NVAR throws.
                    variables[newVarName] = newVarVal;
                    explanation = $"Create '{newVarName}' with value of '{newVarVal}'";
                    break;

                case "SVAR":
                    string setVarName = parts[1];
                    int setVarVal = ResolveValue(parts[2]);
                    variables[setVarName] = setVarVal;
                    explanation = $"Set variable '{setVarName}' to '{setVarVal}'";
                    break;

                case "RVAR":
                    variables.Remove(parts[1]);
                    explanation = $"Remove variable '{parts[1]}'";
                    break;

                // Memory is not tracked, so mockAccumulator keeps its old value, and later
                // explanations may show numbers the runtime would not produce.
                case "LDA":
                    explanation = $"Load memory address {parts[1]} into Accumulator";
                    break;

                case "STA":
                    explanation = $"Store the Accumulator ({mockAccumulator}) into Memory address {parts[1]}";
                    break;

                case "LDX":
                    mockRegisterX = mockAccumulator;
                    explanation = $"Load Accumulator ({mockAccumulator}) into X";
                    break;

                case "LDY":
                    mockRegisterY = mockAccumulator;
                    explanation = $"Load Accumulator ({mockAccumulator}) into Y";
                    break;

                case "STX":
                    mockAccumulator = mockRegisterX;
                    explanation = $"Store X ({mockRegisterX}) into Accumulator";
                    break;

                case "STY":
                    mockAccumulator = mockRegisterY;
                    explanation = $"Store Y ({mockRegisterY}) into Accumulator";
                    break;

                case "SEA":
                    int seaVal = ResolveValue(parts[1]);
                    mockAccumulator = seaVal;
                    if (variables.ContainsKey(parts[1]))
                        explanation = $"Set Accumulator to '{parts[1]}' ({seaVal})";
                    else
                        explanation = $"Set Accumulator to {seaVal}";
                    break;

                case "ADD":
                    mockAccumulator = mockRegisterX + mockRegisterY;
                    explanation = $"Add X ({mockRegisterX}) and Y ({mockRegisterY}) and store into the Accumulator ({mockAccumulator})";
                    break;

                case "SUB":
                    mockAccumulator = mockRegisterX - mockRegisterY;
                    explanation = $"Subtract Y ({mockRegisterY}) from X ({mockRegisterX}) and store into the Accumulator ({mockAccumulator})";
                    break;

                case "MUL":
                    mockAccumulator = mockRegisterX * mockRegisterY;
                    explanation = $"Multiply X ({mockRegisterX}) and Y ({mockRegisterY}) and store into the Accumulator ({mockAccumulator})";
                    break;

                case "DIV":
                    // With Y at 0, the accumulator keeps its previous value and the line is still
                    // explained, whereas the runtime throws.
                    if (mockRegisterY != 0) mockAccumulator = mockRegisterX / mockRegisterY;
                    explanation = $"Divide X ({mockRegisterX}) by Y ({mockRegisterY}) and store into the Accumulator ({mockAccumulator})";
                    break;

                // Lists JZE, SFG and RFG, which the runtime loop never executes.
                case "JZE":
                    explanation = $"Jump to line {parts[1]} if Zero flag is true";
                    break;

                case "JNZE":
                    explanation = $"Jump to line {parts[1]} if Zero flag is false";
                    break;

                case "JIE":
                    explanation = $"Jump to line {parts[1]} if Equal flag is true";
                    break;

                case "JMP":
                    explanation = $"Jump to line {parts[1]}";
                    break;

                case "SFG":
                    explanation = $"Set flag '{parts[1]}' to true";
                    break;

                case "RFG":
                    explanation = $"Set flag '{parts[1]}' to false";
                    break;

                case "GIE":
                    explanation = $"Get if X ({mockRegisterX}) is equal to Y ({mockRegisterY})";
                    break;

                case "PRA":
                    explanation = $"Print Accumulator ({mockAccumulator})";
                    break;

                case "PRX":
                    explanation = $"Print X ({mockRegisterX})";
                    break;

                case "PRY":
                    explanation = $"Print Y ({mockRegisterY})";
                    break;

                case "PRM":
                    explanation = $"Print value of memory address {parts[1]}";
                    break;

                case "HLT":
                    explanation = "Halt execution";
                    break;

                // Marker lines such as "@start" land here, as do misspelled mnemonics.
                default:
                    explanation = "Unknown command";
                    break;
            }

            // 4. Format: [Line Number] Command | Explanation
            report.AppendLine($"[{i}] {line,-20} :: {explanation}");
        }

        // Creates the file, or replaces an existing one, after all lines are processed.
        File.WriteAllText(outputPath, report.ToString());
    }
}
