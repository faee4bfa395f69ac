/*
 * Names the possible outcomes of a patient identity feed operation.
 */
using System.Xml.Serialization;

namespace Microsoft.IHE.XDS.Common
{
    public enum PatientIdentityFeedResultCode
    {
        SUCCESS,
        
        FAILURE,
        
        PATIENT_ALREADY_EXISTS,
        
        PATIENT_NOT_FOUND,

    }
}
