/*
 * Groups the constants and option enums for the HVDC function under one class that holds no
 * instance state, so callers refer to them as LVEmsHvdc.ControlTypeEnum and the like. Each enum
 * member carries a Translation attribute that pairs it with a key in the Strings resource table
 * named by the first argument. The integer values matter on their own: some enums skip numbers,
 * and nested names such as QState and FunctionType repeat in sibling classes with different
 * members and values.
 */
#region Imports

using RaltaLia.Settings;

#endregion

namespace RaltaLia.GarmeTec.PrivoTia
{
	internal class LVEmsHvdc
	{
		/// <summary>
		/// The constructor does nothing; every member is a constant or a nested type, so an
		/// instance adds nothing over the class name.
		/// </summary>
		public LVEmsHvdc() { }

		#region Constants

        public const int NB_HVDC_DATA = 7;
        /// <summary>
        /// Same value as NB_STATCOM_SCADA_DATA and NB_SVC_SCADA_DATA, but declared separately, so
        /// changing one leaves the others as they are.
        /// </summary>
        public const int NB_HVDC_SCADA_DATA = 32770;

        #endregion

        #region Enumerations
        public enum ArcCosineState
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ArcCosineOff")]
			Off = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ArcCosineOn")]
			On = 1
		}

		/// <summary>
		/// Value 1 is not defined here: Knob is 0 and AI1 starts at 2, so a stored 1 cast to this
		/// type gives an unnamed value. The names match ControlInputEnum but the numbers do not.
		/// </summary>
		public enum CommandInputEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCommandInputKnob")]
			Knob = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCommandInputAI1")]
			AI1 = 2,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCommandInputCompAI1")]
			CompAI1 = 3
		}

		/// <summary>
		/// Contiguous from 0 to 2, unlike CommandInputEnum; converting between the two by integer
		/// cast shifts meanings, for example ControlInputEnum.CompAI1 (2) becomes
		/// CommandInputEnum.AI1.
		/// </summary>
		public enum ControlInputEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlInputKnob")]
			Knob = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlInputAI1")]
			AI1 = 1,
		    [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlInputCompAI1")]
		    CompAI1 = 2
		}

		public enum ControlTypeEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlTypeIndependant")]
			Independant = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlTypeCommonAlphaAlpha")]
			CommonAlphaAlpha = 1,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlTypeCommonAlphaBeta")]
			CommonAlphaBeta = 2,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlTypeRectifierBridge1")]
			RectifierBridge1 = 3,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlTypeRectifierBridge2")]
			RectifierBridge2 = 4
		}

		public enum FeedbackEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyFeedbackE3")]
			E3 = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyFeedbackI4")]
			I4 = 1,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyFeedbackSpeed")]
			Speed = 2,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyFeedbackAI2")]
			AI2 = 3,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyFeedbackE3I4")]
			E3I4 = 4
		}

		/// <summary>
		/// Numbered 0 to 2, while LVEmsPmsm.FunctionType, LVEmsSvc.FunctionType and
		/// LVEmsMetering.FunctionType also start at 0, so the integer alone does not tell which
		/// class it belongs to.
		/// </summary>
		public enum FunctionType
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeDualThyristorBridge")]
			DualThyristorBridge = 0,

            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeOnePoleHVDC")]
            OnePoleHVDC =1,

            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeTwelvePulseConverter")]
            TwelvePulseConverter = 2

        }
		
        /// <summary>
        /// Members 2 and 3 mean PhaseControl and RelayControl here but PWM and Modulation180 in
        /// LVEmsPmsm.QState; the two are distinct nested types despite the shared name.
        /// </summary>
        public enum QState
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStateOff")]
			Off = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStateOn")]
			On = 1,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStatePhaseControl")]
			PhaseControl = 2,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStateRelayControl")]
			RelayControl = 3
		}

		#endregion
	}
}
