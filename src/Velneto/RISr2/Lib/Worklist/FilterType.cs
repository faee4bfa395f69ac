namespace Velneto.RISr2.Lib.Worklist
{
    /// <summary>
    /// Defines the different types of filter criteria
    /// </summary>
    public enum FilterType
    {
        /// <summary>
        /// Each comment shows the condition the kind stands for, with a compared against 9.
        /// </summary>
        Equals,             // a = 9
        NotEquals,          // a != 9
        LessThan,           // a < 9
        LessThanOrEqualTo,  // a <= 9
        GreaterThan,        // a > 9
        GreaterThanOrEqualTo,   // a >= 9
        Like,               // a like "9"
        Match,              // a like "%9%"
        NotLike,            // a not like "9"
        DoesNotMatch,       // a not like "%9%"
        StartsWith,         // a like "9%"
        DoesNotStartWith,   // a not like "9%"
        EndsWith,           // a like "%9"
        DoesNotEndWith,     // a not like "%9"
        Contains,           // any matches any 9
        DoesNotContain,     // all do not match 9
        /// <summary>
        /// Custom allows several values, as in the comment: a = 9 OR a = 99.
        /// </summary>
        Custom,             // a = 9 OR a = 99
        /// <summary>
        /// Default has no operator example, unlike every other member.
        /// </summary>
        Default
    }
}
