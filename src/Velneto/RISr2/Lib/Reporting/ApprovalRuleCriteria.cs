/*
 * Names the kinds of criteria an approval rule can use.
 */
namespace Velneto.RISr2.Lib.Reporting
{
    public enum ApprovalRuleCriteria
    {
        SpsCode,
        PatientClass,
        ModalityType,
        OrgStructure,
        OrderingOrg,
        Custom
    }
}
