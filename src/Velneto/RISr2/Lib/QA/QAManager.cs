using System.Linq;

namespace Velneto.RISr2.Lib.QA
{
    /// <summary>
    /// Used to signal the type of feedback for which an operation is been performed.
    /// </summary>
    public static class QAFeedbackType
    {
        /// <summary>
        /// These one-letter codes are stored values, so changing them would break reads of existing
        /// data.
        /// </summary>
        public const string AdHoc = "R";
        public const string OnDemand = "T";
    }

    /// <summary>
    /// Represents the status of a single audit (audit between an individual auditor and a single tech).
    /// Statuses defined in QAStudyIndividualAuditStatus.
    /// </summary>
    public static class QAStudyIndividualAuditStatus
    {
        /// <summary>
        /// An audit entry was created but not started.
        /// </summary>
        public const string New = "NW";
        /// <summary>
        /// The audit is currently being reviewed.
        /// </summary>
        public const string ReviewInProgress = "RP";
        /// <summary>
        /// The audit is complete, but awaiting acknowledgment.
        /// </summary>
        public const string Reviewed = "RV";
        /// <summary>
        /// The auditee has acknowledged the audit is complete and accurate.
        /// </summary>
        public const string Acknowledged = "AC";
        /// <summary>
        /// The auditee's supervisor has declined the audit and sent it back for corrections.
        /// </summary>
        public const string Declined = "DC";
    }

    /// <summary>
    /// Represents the overall status of the audit process.
    /// Status values defined in QAStudyGeneralAuditStatus.
    /// </summary>
    public static class QAStudyGeneralAuditStatus
    {
        /// <summary>
        /// A new audit process was created (but not till the first review begins).
        /// </summary>
        public const string New = "NW";
        /// <summary>
        /// The audit process is in progress, with one or more reviews in process.
        /// </summary>
        public const string ReviewInProgress = "RP";
        /// <summary>
        /// All reviews have been completed, but not acknowledged by the auditee.
        /// </summary>
        public const string Reviewed = "RV";
        /// <summary>
        /// Auditee acknowledged the audit grades.
        /// </summary>
        public const string Acknowledged = "AC";
        /// <summary>
        /// Auditee appealed to the supervisor.
        /// </summary>
        public const string AppealedSupervisor = "AP";
        // Auditee appealed to the auditor.
        public const string AppealedAuditor = "AR";
        /// <summary>
        /// Supervisor acknowledged the audit grades.
        /// </summary>
        public const string AcknowledgedSupervisor = "AS";
    }
    
    /// <summary>
    /// Error messages that may arise through the QA audit process.
    /// </summary>
    public static class QAStringConstants
    {
        // Constants for exceptions
        public const string MSG_GRADE_MUST_BE_ASSIGNED = "A grade must be assigned.";
        public const string MSG_GRADE_MUST_BE_ASSIGNED_FRIENDLY = "Cannot submit audit because final grade was not set.";
        /// <summary>
        /// {0} is filled in with string.Format.
        /// </summary>
        public const string MSG_AUDITOR_X_NOT_SET = "Auditor {0} not set.";

        // Messages used for cannot edit exceptions
        public const string MSG_CANT_EDIT_ALREADY_REVIEWED = "You may not edit an audit after it has been sent for acknowledgement by the audited radiographer.";
        public const string MSG_CANT_EDIT_ONLY_3RD_AUDITOR_CAN_EDIT = "You may not edit this audit since it has been assigned to a third auditor to resolve a grade conflict.";

        // Messages used for acknowledgment exceptions
        public const string MSG_CANT_ACK_NOT_APPEALED_OR_ACKED_EXC = "Audit cannot be acknowledged - only appealed and reviewed audits can be acknowledged.";
        public const string MSG_CANT_ACK_SUPERVISOR_NOT_SET = "Audit cannot be acknowledged - supervisor must be set.";
        public const string MSG_CANT_ACK_NO_ACKABLE_STUDIES_SELECTED = "No audit is ready for acknowledgement.";
        public const string MSG_CANT_ACK_NO_ACKABLE_STUDIES_SELECTED_FRIENDLY = "No audits ready for acknowledgement were found for selected studies.";
        public const string MSG_CANT_ACK_APPEALED_TO_SUPERVISOR = "Cannot acknowledge audit - supervisors cannot acknowledge audits appealed to them.";
        public const string MSG_CANT_ACK_ALREADY_ACKED = "Cannot acknowledge audit - audit has already been acknowledged.";
        public const string MSG_CANT_ACK_NOT_AUTHORIZED = "Cannot acknowledge audit - only the auditee or their supervisor can acknowledge audits.";
        public const string MSG_CANT_ACK_NO_PPS_SELECTED = "No PPS keys received for audit acknowledgement.";
        public const string MSG_CANT_ACK_APPL_ADHOC_NO_SUPERVISOR = "A supervisor must be set before acknowledging or appealing radiologist feedbacks.";

        // Messages used for appeal exception
        public const string MSG_CANT_APPEAL_MORE_THAN_ONCE = "Audit cannot be appealed - only reviewed audits that were not previously appealed can be appealed.";
        public const string MSG_CANT_APPEAL_NO_SUPERVISOR = "Audit cannot be appealed - supervisor must be set.";
        public const string MSG_CANT_APPEAL_NOT_AUTHORIZED = "Cannot appeal audit - only the auditee or their supervisor can appeal audits.";

        // Constants used for reject exceptions
        public const string MSG_CANT_REJECT_NOT_AUTHORIZED = "Cannot reject audit appeal - only the supervisor of the auditee can reject the appeal.";

        // Constants used for confirm exceptions
        public const string MSG_CANT_CONFIRM_NO_PPS_SELECTED = "No PPS keys received for audit confirmation.";
        public const string MSG_CANT_CONFIRM_NO_AUDIT_PROCESS = "Audit process was not found for study.";
        public const string MSG_CANT_CONFIRM_ALREADY_CONFIRMED = "Audit process has already been confirmed.";
        public const string MSG_CANT_CONFIRM_AT_LEAST_ONE_ERROR = "Not all audits could be confirmed.";

        // Constants used for complete exceptions
        public const string MSG_CANT_COMPLETE_NOT_ALL_COMPLETED = "At least one audit is not complete.";
        public const string MSG_CANT_COMPLETE_CONFLICTING = "At least one audit has conflicting grades and requires the assignment of a third auditor.";

        // Constants used for reject exceptions
        public const string MSG_CANT_REJECT_NOT_APPEALED = "Cannot reject - only appealed audits that were appealed to the supervisor can be rejected.";

        // Constants used for respond exceptions
        public const string MSG_CANT_RESPOND_NOT_THE_APPEALED_AUDITOR = "Cannot respond to appeal - can only respond to appeals that were made to the auditor.";

        // Constants used for return exceptions
        public const string MSG_CANT_RETURN_NOT_APPEALED = "Audit cannot be returned to radiographer - only audits that were appealed to the supervisor can be returned to the radiographer.";
        public const string MSG_CANT_RETURN_NOT_AUTHORIZED = "Cannot return audit to radiographer - only the supervisor of the auditee can return the audit.";

        // Constants used for assignment exceptions
        public const string MSG_CANT_ASSIGN_AUDITOR_ILLEGAL_SEQUENCE = "Found auditor with illegal sequence number: {0}";
        /// <summary>
        /// {0} is filled in with string.Format.
        /// </summary>
        public const string MSG_CANT_ASSIGN_AUDITOR_ILLEGAL_COUNT_TYPE = "Unsupported audit count type received: {0}.";
        /// <summary>
        /// {0} is filled in with string.Format.
        /// </summary>
        public const string MSG_INVALID_AUDITOR_COUNT = "{0} is an invalid auditor count.";
        public const string MSG_CANT_ASSIGN_AUDITOR_MORE_THAN_ONE = "Received single audit assignment with more than one assigned auditor.";
        public const string MSG_CANT_ASSIGN_AUDITOR_MULTIPLE_AUDITOR = "Same person assigned to more than one auditor role.";
        public const string MSG_CANT_ASSIGN_THIRD_AUDITOR_ILLEGAL = "Assignment of third auditor requested for studies without an ongoing audit process.";
        public const string MSG_CANT_ASSIGN_THIRD_AUDITOR_NOT_READY = "Cannot assign third auditor before grades from first two auditors are available.";
        public const string MSG_CANT_ASSIGN_AUDITOR_MULTIPLE_SEQUENCE_ID = "Found more than one auditor for study with the same sequence ID.";
        public const string MSG_CANT_ASSIGN_AUDITOR_IS_AUDITEE = "At least one assignment could not be completed because an assigned auditor is the primary radiographer. Retry assigning the unassigned audits with a different auditor.";
        public const string MSG_CANT_ASSIGN_AUDITEE_MISSING = "At least one assignment could not be completed because a primary radiographer was not previously set for the study. Fix this issue and retry assigning the unassigned audits.";
        public const string MSG_CANT_ASSIGN_LOCKED_STUDY = "At least one audit assignment could not be completed because the study was locked. Try assigning the unassigned audits later.";
        public const string MSG_CANT_ASSIGN_AT_LEAST_ONE_UNKNOWN_ERROR = "At least one assignment could not be completed due to an unidentified error. All other assignments were completed.";

        // Constants used for set supervisor exceptions
        public const string MSG_CANT_VIEW_AUDIT_NO_AUDITEE = "Cannot view audit if the auditee was not set. Contact your system administrator.";
        public const string MSG_QA_SUPERVISOR_NOT_SET_OWN_SUPERVISOR = "Cannot set auditees as their own supervisors.";
        /// <summary>
        /// The list uses \n line breaks, so the text must be shown somewhere that keeps them.
        /// </summary>
        public const string MSG_QA_SUPERVISOR_NOT_SET = "Supervisor not set for at least one audit. Make sure for all selected:\n1) Auditors were assigned.\n2) Auditee was set.\n3) Auditee is not requested supervisor.\n4) Audit process is not complete.";
    }

    /// <summary>
    /// Both names hold the same value, so changing one may need the other changed too.
    /// </summary>
    public static class QAWorklistHelper
    {
        public const string QA_WORKLIST_TEMPLATE_SPEC_NAME = "QA_Coordinator_WL";
        public const string QA_WORKLIST_NAV_BAR_NAME = "QA_Coordinator_WL";
    }
}
