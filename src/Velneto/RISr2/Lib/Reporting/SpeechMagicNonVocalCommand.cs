/*
 * Commands for inserting, undoing and moving between report fields, with fixed numeric values 0
 * through 7.
 */
namespace Velneto.RISr2.Lib.Reporting
{
    public enum SpeechMagicNonVocalCommand
    {
        ATInsert = 0,
        SAInsert = 1,
        ScratchThat = 2,
        UndoScratch = 3,
        MoveToNextField = 4,
        MoveToPrevField = 5,
        MoveToStartOfField = 6,
        MoveToEndOfField = 7
    }
}
