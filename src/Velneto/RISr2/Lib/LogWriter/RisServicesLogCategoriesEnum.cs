using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace Velneto.RISr2.Lib.LogWriter
{
    /// <summary>
    /// RisServicesLog categories used so far from the RisServices project
    /// </summary>
    public enum RisServicesLogCategoriesEnum
    {
        /// <summary>
        /// The Display name is the dotted category string; renaming a member does not change that
        /// string.
        /// </summary>
        [Display(Name = "RisServices")]
        RisServices,
        [Display(Name = "RisServices.LookupUpdate")]
        RisServices_LookupUpdate,
        [Display(Name = "RisServices.OverrideStudyLocks")]
        RisServices_OverrideStudyLocks,
        [Display(Name = "RisServices.RegisterNotification")]
        RisServices_RegisterNotification
    }

    /// <summary>
    /// Categories of logging in r2.6.0.0 - hardcoded for now for easy implementation with Log4Net.
    /// </summary>
    public enum LogCategoriesEnum
    {
        /// <summary>
        /// The Display name is the dotted category string; renaming a member does not change that
        /// string.
        /// </summary>
        [Display(Name = "DynamicSearch.Editor")]
        DynamicSearch_Editor,
        /// <summary>
        /// The member name is spelled differently from its display name; callers use the member
        /// name exactly as it stands.
        /// </summary>
        [Display(Name = "CrystalReports")]
        CrysatlReports,
        [Display(Name = "Http.Exception")]
        Http_Exception,
        [Display(Name = "Authentication")]
        Authentication
    }
}
