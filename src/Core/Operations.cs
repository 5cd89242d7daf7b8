/*
 * Interprets a small line-based assembly language held in one string. EquParserLoop splits the
 * text into lines and records the index of each "@name" line in Variables. It then walks the lines
 * with the shared pointer field and passes known mnemonics to ExecuteCommand. ExecuteCommand
 * changes the registers, flags, Memory and Variables, and jumps by rewriting pointer, which the
 * loop then increments. Operands go through ResolveValue, so register names, variable or marker
 * names and integer literals can all stand as operands.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core
{
    public class Operations
    {
        /// <summary>
        /// Static, so all instances share it, and each constructor call overwrites the value set by
        /// the previous one.
        /// </summary>
        public static int WindowSize = 0;
        
        public int Accumulator;
        public int RegisterX;
        public int RegisterY;
        
        public string Filename;
        /// <summary>
        /// Index of the line being run. EquParserLoop never resets it, so a second run on the same
        /// instance starts at the index the last run left, often past every line.
        /// </summary>
        public int pointer;
        
        /// <summary>
        /// Both flags hold 1 or 0. Only GIE writes f_IsEqual. f_IsZero starts at 0, so JNZE jumps
        /// when no arithmetic has run yet.
        /// </summary>
        public int f_IsEqual = 0;
        public int f_IsZero = 0;
        
        /// <summary>
        /// Holds user variables and marker line indexes together, so a marker and a variable with
        /// the same name share one entry.
        /// </summary>
        public Dictionary<string, int> Variables = new Dictionary<string, int>();
        /// <summary>
        /// Addresses run from 0 to 255; LDA or STA outside that range throws
        /// IndexOutOfRangeException.
        /// </summary>
        public int[] Memory = new int[256];
        
        public int[] PixBufferR;
        public int[] PixBufferG;
        public int[] PixBufferB;
        
        /// <summary>
        /// Stores the size in the static WindowSize and allocates the three channel buffers at that
        /// length.
        /// </summary>
        public Operations(int pixBufSize)
        {
            WindowSize = pixBufSize;
            
            PixBufferR = new int[WindowSize];
            PixBufferG = new int[WindowSize];
            PixBufferB = new int[WindowSize];
        }

        int ResolveValue(string token)
        {
            if(token.Any(char.IsLetter))
            {
                switch (token)
                {
                    case "ACC":
                        return Accumulator;
                    case "RAX":
                        return RegisterX;
                    case "RAY":
                        return RegisterY;
                    case "f_IsEqual":
                        return this.f_IsEqual;
                    default:
                        // Unknown names read as 0 rather than throwing. f_IsZero has no case
                        // above, so it is looked up here as a variable.
                        this.Variables.TryGetValue(token, out int i);
                        return i;
                }
                
            }
            else { int.TryParse(token, out int j); return j; }
        }
        int booltoint(bool val) { return val ? 1 : 0; }
        /// <summary>
        /// args is the line's whole token array, so args[0] is the mnemonic and operands start at
        /// args[1]; a missing operand throws IndexOutOfRangeException. Jumps store the target minus
        /// one because EquParserLoop adds one to pointer after every instruction.
        /// </summary>
        public void ExecuteCommand(ComponentType type, string[] args)
        {
            switch (type)
            {
                case ComponentType.NVAR:
                {
                    string varName = args[1];
                    int val = ResolveValue(args[2]);
                    // Add throws ArgumentException if the name already exists, including a marker
                    // name; SVAR creates or overwrites instead.
                    Variables.Add(varName, val);
                    break;
                }
                case ComponentType.RVAR:
                {
                    string varName = args[1];
                    Variables.Remove(varName);
                    break;
                }
                case ComponentType.SVAR:
                {
                    string varName = args[1];
                    int val = ResolveValue(args[2]);
                    Variables[varName] = val;
                    break;
                }
                case ComponentType.LDA:
                    {
                        // The address goes through ResolveValue, so "LDA ptr" reads Memory at the
                        // value of variable ptr.
                        Accumulator = Memory[ResolveValue(args[1])];
                        break;
                    }
                case ComponentType.STA:
                    {

                        Memory[ResolveValue(args[1])] = Accumulator;
                        break;
                    }

                case ComponentType.LDX:
                    {
                        // LDX and LDY copy the accumulator into X or Y; STX and STY copy X or Y
                        // back into the accumulator.
                        RegisterX = Accumulator;
                        break;
                    }
                case ComponentType.LDY:
                    {
                        RegisterY = Accumulator;
                        break;
                    }
                case ComponentType.STX:
                    {
                        Accumulator = RegisterX;
                        break;
                    }
                case ComponentType.STY:
                    {
                        Accumulator = RegisterY;
                        break;
                    }
                case ComponentType.SEA:
                    {
                        Accumulator = ResolveValue(args[1]);
                        break;
                    }
                case ComponentType.JMP:
                    {
                        pointer = ResolveValue(args[1]) - 1;
                        break;
                    }
                case ComponentType.JNZE:
                    {
                        // f_IsZero is set by ADD, SUB, MUL and DIV when their result is 0.
                        if (f_IsZero != 1) pointer = ResolveValue(args[1]) - 1;
                        break;
                    }
                case ComponentType.JIE:
                    {
                        if (f_IsEqual == 1) pointer = ResolveValue(args[1]) - 1;
                        break;
                    }
                case ComponentType.GIE:
                    {
                        f_IsEqual = booltoint(RegisterX == RegisterY);
                        break;
                    }
                case ComponentType.ADD:
                    {
                        // ADD, SUB, MUL and DIV read X and Y, overwrite the accumulator and set
                        // f_IsZero from the result.
                        Accumulator = RegisterX + RegisterY;
                        f_IsZero = booltoint(Accumulator == 0);
                        break;
                    }
                case ComponentType.SUB:
                    {
                        Accumulator = RegisterX - RegisterY;
                        f_IsZero = booltoint(Accumulator == 0);
                        break;
                    }
                case ComponentType.MUL: { 
                        Accumulator = RegisterX * RegisterY;
                        f_IsZero = booltoint(Accumulator == 0);
                        break;
                    }
                case ComponentType.DIV:
                    {
                        // Throws DivideByZeroException when RegisterY is 0.
                        Accumulator = RegisterX / RegisterY;
                        // Integer division truncates toward zero, so 7 / 2 gives 3 and -7 / 2
                        // gives -3.
                        f_IsZero = booltoint(Accumulator == 0);
                        break;
                    }
                case ComponentType.PRA:
                    {
                        Console.WriteLine(this.Accumulator);
                        break;
                    }
                case ComponentType.PRX:
                    {
                        Console.WriteLine(this.RegisterX);
                        break;
                    }
                case ComponentType.PRY:
                    {
                        Console.WriteLine(this.RegisterY);
                        break;
                    }
                case ComponentType.PRM:
                    {
                        // Unlike LDA, the address is parsed directly, so a variable or register
                        // name reads address 0.
                        int.TryParse(args[1], out int address);
                        Console.WriteLine(Memory[address]);
                        break;
                    }
                case ComponentType.HLT:
                    {
                        // Moves the pointer past any last line, so the loop ends after its increment.
                        pointer = int.MaxValue - 1;
                        break;
                    }
            }
        }
        public void EquParserLoop(string equ)
        {
            // Splitting on all three line-break styles gives the same line indexes for any style,
            // and empty lines keep their index.
            string[] lines = equ.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);

            // Pre-parse markers (@start, @main_loop) BEFORE running so jumps can go forward
            for (int m = 0; m < lines.Length; m++)
            {
                // Markers are collected before execution, so a jump can go forward; a repeated
                // marker keeps its last index.
                string ml = lines[m].Trim();
                if (ml.StartsWith("@"))
                {
                    string markerName = ml.Substring(1);
                    Variables[markerName] = m;
                }
            }

            while (pointer < lines.Length)
            {
                // Spaces and commas both separate tokens, and empty entries are dropped, so "SVAR
                // x,10" gives SVAR, x, 10. Tabs do not separate tokens.
                string[] parts = lines[pointer].Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0].StartsWith("@")) { pointer++; continue; } // Skip empty lines and markers

                // Matching is case-sensitive. A first token with no case here, such as JZE, SFG or
                // RFG, only advances the pointer.
                switch (parts[0])
                {
                    case "NVAR":
                        ExecuteCommand(ComponentType.NVAR, parts);
                        break;
                    case "RVAR":
                        ExecuteCommand(ComponentType.RVAR, parts);
                        break;
                    case "SVAR":
                        ExecuteCommand(ComponentType.SVAR, parts);
                        break;
                    case "LDA":
                        ExecuteCommand(ComponentType.LDA, parts);
                        break;
                    case "STA":
                        ExecuteCommand(ComponentType.STA, parts);
                        break;
                    case "LDX":
                        ExecuteCommand(ComponentType.LDX, parts);
                        break;
                    case "LDY":
                        ExecuteCommand(ComponentType.LDY, parts);
                        break;
                    case "STX":
                        ExecuteCommand(ComponentType.STX, parts);
                        break;
                    case "STY":
                        ExecuteCommand(ComponentType.STY, parts);
                        break;
                    case "SEA":
                        ExecuteCommand(ComponentType.SEA, parts);
                        break;
                    case "JMP":
                        ExecuteCommand(ComponentType.JMP, parts);
                        break;
                    case "JNZE":
                        ExecuteCommand(ComponentType.JNZE, parts);
                        break;
                    case "JIE":
                        ExecuteCommand(ComponentType.JIE, parts);
                        break;
                    case "GIE":
                        ExecuteCommand(ComponentType.GIE, parts);
                        break;
                    case "ADD":
                        ExecuteCommand(ComponentType.ADD, parts);
                        break;
                    case "SUB":
                        ExecuteCommand(ComponentType.SUB, parts);
                        break;
                    case "MUL":
                        ExecuteCommand(ComponentType.MUL, parts);
                        break;
                    case "DIV":
                        ExecuteCommand(ComponentType.DIV, parts);
                        break;
                    case "PRA":
                        ExecuteCommand(ComponentType.PRA, parts);
                        break;
                    case "PRX":
                        ExecuteCommand(ComponentType.PRX, parts);
                        break;
                    case "PRY":
                        ExecuteCommand(ComponentType.PRY, parts);
                        break;
                    case "PRM":
                        ExecuteCommand(ComponentType.PRM, parts);
                        break;
                    case "HLT":
                        ExecuteCommand(ComponentType.HLT, parts);
                        break;
                    case "::":
                        // Just a comment
                        break;
                }
                pointer++;
            }
        }
    }
}
