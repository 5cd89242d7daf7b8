/*
 * Declares an empty Registrate class and ComponentType, the instruction kinds that
 * Operations.ExecuteCommand switches on.
 */
namespace Core
{
    class Registrate
    {
    }
    /// <summary>
    /// JZE, SFG and RFG have no case in the runtime dispatch.
    /// </summary>
    public enum ComponentType
    {
        NVAR = 0,
        RVAR = 1,
        SVAR = 2,
        LDA = 3,
        STA = 4,
        LDX = 5,
        LDY = 6,
        STX = 7,
        STY = 8,
        SEA = 9,
        ADD = 10,
        SUB = 11,
        MUL = 12,
        DIV = 13,
        JZE = 14,
        JNZE = 15,
        JIE = 16,
        JMP = 17,
        SFG = 18,
        RFG = 19,
        GIE = 20,
        PRA = 21,
        PRX = 22,
        PRY = 23,
        PRM = 24,
        HLT = 25
    }
}
