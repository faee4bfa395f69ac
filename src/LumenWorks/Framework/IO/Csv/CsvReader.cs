/*
 * Declares how the CSV reader reacts to parse errors and to missing fields.
 */
namespace LumenWorks.Framework.IO.Csv
{
    public enum ParseErrorAction
    {
        RaiseEvent = 0,
        AdvanceToNextLine = 1,
        ThrowException = 2
    }

    public enum MissingFieldAction
    {
        ParseError,
        ReplaceByEmpty,
        ReplaceByNull
    }
}
