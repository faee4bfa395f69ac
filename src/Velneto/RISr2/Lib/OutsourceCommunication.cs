/*
 * Defines a duplex WCF contract. Clients call Connect, Disconnect and DoExternalAction, and the
 * service calls back through DoRisAction. Messages pass by ref, so changes made to them return to
 * the caller.
 */
using System;
using System.ServiceModel;

namespace Velneto.RISr2.Lib
{
    [ServiceContract(CallbackContract = typeof(IRisExternalCommunicationCallback))]
    public interface IRisExternalCommunication
    {
        [OperationContract]
        Int64 Connect();
        [OperationContract]
        Int64 Disconnect();
        /// <summary>
        /// Members without OperationContract, such as this event and SendRisAction, are not exposed
        /// over WCF.
        /// </summary>
        event MessageHandler OnMessage;
        [OperationContract]
        object DoExternalAction(ref RisExternalMessage msg);
        object SendRisAction(ref RisExternalMessage msg);
    }
    public interface IRisExternalCommunicationCallback
    {
        [OperationContract]
        object DoRisAction(ref RisExternalMessage msg);
    }
    public delegate object MessageHandler(ref RisExternalMessage msg);

    public enum WordDocumentLayoutTypes
    {
        NormalLayout, PrintLayout, WebLayout
    }

    public enum ReportType
    {
        IHERetrieveSummaryInfo,
        IHERetrieveListInfo,
        IHERetrieveDocument
    }
}
