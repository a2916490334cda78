/*
 * Callback signature that receives one batch of LVAcqData records as an array.
 */
namespace RaltaLia.Acq
{
    internal delegate void UpdateData(LVAcqData[] acqData);
}
