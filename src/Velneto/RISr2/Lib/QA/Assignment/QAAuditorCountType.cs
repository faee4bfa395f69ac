using System;

namespace Velneto.RISr2.Lib.QA.Assignment
{
    /// <summary>
    /// Number of auditors taking part in an audit.
    /// </summary>
    [Serializable]
    public enum QAAuditorCountType
    {
        /// <summary>
        /// Uncategorized is the first value, so it is the default for an unset field.
        /// </summary>
        Uncategorized,
        SingleAudit,
        DoubleBlind
    }
}
