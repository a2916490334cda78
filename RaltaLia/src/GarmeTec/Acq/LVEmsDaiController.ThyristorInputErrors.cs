using System;
using RaltaLia.Acq;
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
	/// <summary>
	/// Acq class that ensure the communication with the 9063 module
	/// </summary>
	/// <remarks>
	/// This class is needed by Acquisition modules. Creation date: (8/2/2005 9:24:37 AM)
	/// </remarks>
	internal partial class LVEmsDaiController : MarshalByRefObject, IEmsDaiController, IController, IBufferController
	{
		/// <summary>
		/// The error code reported for analog input 1 depends on the thyristor application type:
		/// HVDC maps to HVDC_AI1, every other type maps to THYRISTOR_AI1.
		/// </summary>
		LVEmsGlobal.ErrorType GetThyristorAI1Error()
		{
			if (thyristorController.GetThyristorApplication() == LVEmsThyristor.ApplicationType.HVDC)
				return LVEmsGlobal.ErrorType.HVDC_AI1;
			else
				return LVEmsGlobal.ErrorType.THYRISTOR_AI1;
		}
	}
}
