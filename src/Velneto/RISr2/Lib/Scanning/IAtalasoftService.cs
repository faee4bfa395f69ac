/*
 * Defines a WCF duplex service contract for driving an image scanner. Clients list devices, pick a
 * source device and a resolution, then request an acquisition. AcquireImage and close are one-way,
 * so the caller gets no reply and does not wait for the scan. The scanned bitmaps come back later
 * through AcquireFinished on the callback contract, which is also one-way.
 */
using System.Collections.Generic;
using System.Drawing;
using System.ServiceModel;

namespace Velneto.RISr2.Lib.Scanning
{
    [ServiceContract(CallbackContract = typeof(IServiceCallback))]
    public interface IAtalasoftContract
    {
        [OperationContract]
        bool IsPipeAlive();

        [OperationContract]
        List<ScanDevice> GetDeviceNames();

        [OperationContract]
        List<ScanDevice> GetDeviceNames_FAST();

        [OperationContract]
        string GetDefaultDevice();

        [OperationContract]
        float SetSourceDevice(string aDevice);

        [OperationContract]
        float GetCurrentDeviceDPI();

        [OperationContract]
        float SelectClosestDeviceResolution(float aDPI);

        [OperationContract]
        string SelectSource();

        [OperationContract]
        float GetDefaultResolution(string aDeviceName);

        [OperationContract]
        List<float> GetDeviceDPIs(string aDeviceName);

        [OperationContract(IsOneWay = true)]
        void close();

        [OperationContract(IsOneWay = true)]
        void AcquireImage(ScanDocType aScanDocType, decimal palette, bool useOldAtalasoftSettings, bool use1BitForBandW);
    }

    /// <summary>
    /// The client implements this interface, and the service calls it back over the channel the
    /// client opened.
    /// </summary>
    public interface IServiceCallback
    {
        [OperationContract(IsOneWay = true)]
        void AcquireFinished(object sender, List<Bitmap> acquiredImages);
    }
}
