using System;
using System.Windows.Forms;

using RaltaLia.Acq;
using RaltaLia.Settings;
using RaltaLia.Windows.Forms;

namespace RaltaLia.GarmeTec.PrivoTia
{
	#region LVMeterEmsFunction...

    /// <summary>
    /// Meter function with EMS options. The base versions of the virtual members below change
    /// nothing, and subclasses override them.
    /// </summary>
    internal class LVMeterEmsFunction : LVMeterFunction
    {
        #region Variables

        /// <summary>
        /// Starts as Full, so the index conversions leave indexes unchanged unless a subclass
        /// overrides them.
        /// </summary>
        private LVEmsGlobal.NbPhaseEnum nbPhase = LVEmsGlobal.NbPhaseEnum.Full;

        #endregion

        #region Virtual methods : RemoveAIFunctions, ConvertIndexFromFullPhase, ConvertIndexToFullPhase

        /// <summary>
        /// Empty by default, so calling it on a function with no AI entries has no effect.
        /// </summary>
        public virtual void RemoveAIFunctions()
        {
            
        }

        /// <summary>
        /// Identity mapping. An override must be the inverse of ConvertIndexToFullPhase so that an
        /// index survives the round trip.
        /// </summary>
        public virtual int ConvertIndexFromFullPhase(int index, LVEmsGlobal.NbPhaseEnum nbPhase)
        {
            return index;
        }

        /// <summary>
        /// Identity mapping, the counterpart of ConvertIndexFromFullPhase.
        /// </summary>
        public virtual int ConvertIndexToFullPhase(int index, LVEmsGlobal.NbPhaseEnum nbPhase)
        {
            return index;
        }

        #endregion

        #region Properties

        public LVEmsGlobal.SamplingWindow SamplingWindow
        {
			get { return this.samplingWindow; }
			set { this.samplingWindow = value; }
		}
        private LVEmsGlobal.SamplingWindow samplingWindow;

        public LVEmsGlobal.MeterType FunctionsType
        {
            get { return functionsType; }
            set { functionsType = value; }
        }

        private LVEmsGlobal.MeterType functionsType;

        public LVEmsGlobal.NbPhaseEnum NbPhase
        {
            get { return nbPhase; }
            set { nbPhase = value; }
        }

        #endregion
    }

	#endregion

	#region LVMeterEmsType...

	/// <summary>
	/// Define an LVEms Meter Type whose calculations are handled by an LVMeterEmsFunction.
	/// </summary>
	internal class LVMeterEmsType : LVMeterType
    {
        #region Constructor

		/// <summary>
		/// Construct a LVMeterEmsType
		/// </summary>
		/// <param name="n">Name of the meter type</param>
		/// <param name="i">Id of the meter type</param>
		/// <param name="f">The function that handles the calculations for the meter type</param>
        public LVMeterEmsType(string n, int i, LVMeterEmsFunction f)
            : base(n, i, f)
        {
        }

        #endregion

        #region CalculateCurrentFunction

        /// <summary>
        /// Calculate the current function and return back a meter value
        /// </summary>
        /// <param name="meterIndex">Index of the data</param>
        /// <param name="inputData">Acquired data</param>
        /// <returns>A meter value</returns>
        public double CalculateCurrentFunction(int meterIndex, LVAcqData inputData)
        {
            // Functions must be an LVMeterEmsFunction, otherwise this cast throws
            // InvalidCastException. The constructor accepts only that type.
            return ((LVMeterEmsFunction)Functions).CalculateCurrentFunction(meterIndex, inputData);
        }

		#endregion

		#region Clone methods
        
        /// <summary>
        /// Clone the LVMeterEmsType construct
        /// </summary>
        /// <returns>An exact clone of the construct</returns>
        public LVMeterEmsType Clone()
        {
            // Only the function is cloned. Name and MeterTypeID are passed to the new instance as
            // they stand.
            LVMeterFunction clonedMeterFunction = Functions.Clone();
            // The cast holds only if Clone on the function returns an LVMeterEmsFunction, so
            // subclasses must return their own type.
            return new LVMeterEmsType(Name, MeterTypeID, (LVMeterEmsFunction)clonedMeterFunction);
        }

        /// <summary>
        /// Clone the LVMeterType Settings and units object
        /// </summary>
		/// <param name="units">The units that will be relinked on the function</param>
        /// <returns>An exact clone of the construct</returns>
        public LVMeterEmsType Clone(int units)
        {
            // Clone the function
            LVMeterFunction clonedMeterFunction = Functions.Clone(units);
            // Same cast requirement as the parameterless Clone, applied to the result of
            // Clone(units).
            return new LVMeterEmsType(Name, MeterTypeID, (LVMeterEmsFunction)clonedMeterFunction);
        }

        #endregion

        #region RemoveAIFunctions

        /// <summary>
        /// Remove AI Functions
        /// </summary>
        public void RemoveAIFunctions()
        {
            ((LVMeterEmsFunction)Functions).RemoveAIFunctions();
        }

        #endregion
    }
    #endregion
}
