/*
 * Holds one set of chopper control settings plus window layout values as a [Serializable] object,
 * so the whole set can be stored and restored as one unit. Every value sits in a private field
 * behind a plain get/set property with no checks, so any int, float, Point or Size is accepted as
 * given. The four acceleration-ramp properties share one backing field and the four
 * deceleration-ramp properties share another, so writing any of them changes what the other three
 * of its kind return. Equals compares this object's fields with the other object's properties one
 * by one and returns true only when every compared value matches.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using RaltaLia.Instruments;

namespace RaltaLia.GarmeTec.PrivoTia
{
    /// <summary>
    /// This class implements the LVChopperCtrl.cs serialization
    /// </summary>
    [Serializable]
    internal class LVChopperCtrlSerializable : IEmsSerializable
    {
        /// <summary>
        /// This overloads rather than overrides Object.Equals, so it is chosen only when the
        /// argument is statically typed as LVChopperCtrlSerializable; GetHashCode and the ==
        /// operator are not affected. The argument must not be null, because the first property
        /// read on it would throw a NullReferenceException.
        /// </summary>
        public bool Equals(LVChopperCtrlSerializable compare)
        {
            // One OR chain stops at the first differing pair. Float fields are compared exactly,
            // so 0.1f and 0.1000001f count as different, and a NaN on either side makes the
            // objects unequal. The eight ramp checks read only the two shared fields on each side.
            // For example, if both objects hold an acceleration ramp of 5.0 and a deceleration
            // ramp of 3.0, all eight checks pass together, and if only the acceleration differs,
            // the first acceleration check already returns false.
            if ((this.chopperType != compare.ChopperType) ||
                (this.dCBus != compare.DCBus) ||
                (this.switchingFrequency != compare.SwitchingFrequency) ||
                (this.referenceInput != compare.ReferenceInput) ||
                (this.rotation != compare.Rotation) ||
                (this.reference != compare.Reference) ||
                (this.speedCommand != compare.SpeedCommand) ||
                (this.pulleyRatio != compare.PulleyRatio) ||
                (this.frequencyControl != compare.FrequencyControl) ||
                (this.frequency != compare.Frequency) ||
                (this.dutyCycle != compare.DutyCycle) ||
                (this.voltageControl != compare.VoltageControl) ||
                (this.voltage != compare.Voltage) ||
                (this.kneeVoltage != compare.KneeVoltage) ||
                (this.kneeFrequency != compare.KneeFrequency) ||
                (this.modulationType != compare.ModulationType) ||
                (this.kp != compare.Kp) ||
                (this.ki != compare.Ki) ||
                (this.currentControlKp != compare.CurrentControlKp) ||
                (this.currentControlKi != compare.CurrentControlKi) ||
                (this.feedbackRange != compare.FeedbackRange) ||
                (this.feedback != compare.Feedback) ||
                (this.feedbackMaxE4MaxHigh != compare.FeedbackMaxE4MaxHigh) ||
                (this.feedbackMaxE4MaxLow != compare.FeedbackMaxE4MaxLow) ||
                (this.feedbackMaxI4MaxHigh != compare.FeedbackMaxI4MaxHigh) ||
                (this.feedbackMaxI4MaxLow != compare.FeedbackMaxI4MaxLow) ||
                (this.feedbackMaxSpeed != compare.FeedbackMaxSpeed) ||
                (this.feedbackMaxAI2 != compare.FeedbackMaxAI2) ||
                (this.feedbackMaxE4LowI4Low != compare.FeedbackMaxE4LowI4Low) ||
                (this.feedbackMaxE4HighI4Low != compare.FeedbackMaxE4HighI4Low) ||
                (this.feedbackMaxE4LowI4High != compare.FeedbackMaxE4LowI4High) ||
                (this.feedbackMaxE4HighI4High != compare.FeedbackMaxE4HighI4High) ||
                (this.cutOffFreq != compare.CutOffFreq) ||
                (this.currentLimit != compare.CurrentLimit) ||
                (this.accelerationRamp != compare.AccRampChopper) ||
                (this.decelerationRamp != compare.DecRampChopper) ||
                (this.accelerationRamp != compare.AccRampChopper4Q) ||
                (this.decelerationRamp != compare.DecRampChopper4Q) ||
                (this.accelerationRamp != compare.AccRampInverter) ||
                (this.decelerationRamp != compare.DecRampInverter) ||
                (this.accelerationRamp != compare.AccRampFeedback) ||
                (this.decelerationRamp != compare.DecRampFeedback) ||
                (this.q1 != compare.Q1) ||
                (this.q2 != compare.Q2) ||
                (this.q3 != compare.Q3) ||
                (this.q4 != compare.Q4) ||
                (this.q5 != compare.Q5) ||
                (this.q6 != compare.Q6) ||
                (this.startStop != compare.StartStop) ||
                (this.windowLocation != compare.WindowLocation) ||
                (this.windowSize != compare.WindowSize) ||
                (this.dockRightPortion != compare.DockRightPortion) ||
                (this.splitter != compare.Splitter) ||
                (this.splitter8960 != compare.Splitter8960))
            {
                // Reached as soon as any one compared pair differs.
                return false;
            }
            else
            {
                // Reached only when every compared pair matched.
                return true;
            }
        }

        #region Variables.

        /// <summary>
        /// Settings are kept as raw ints and floats. No range or enum check is made here, so the
        /// code that fills this object decides which values are valid.
        /// </summary>
        private int chopperType;
        private int dCBus;
        private int switchingFrequency;
        private int referenceInput;
        private int rotation;
        private int reference;

        private int speedCommand;
        private int pulleyRatio;

        private int frequencyControl;
        private float frequency;
        private int dutyCycle;

        private int voltageControl;
        private int voltage;
        private int kneeVoltage;
        private float kneeFrequency;
        private int modulationType;

        private float kp;
        private float ki;
        private float currentControlKp;
        private float currentControlKi;

        private int feedbackRange;
        private int feedback;
        private float feedbackMaxE4MaxHigh;
        private float feedbackMaxE4MaxLow;
        private float feedbackMaxI4MaxHigh;
        private float feedbackMaxI4MaxLow;
        private float feedbackMaxSpeed;
        private float feedbackMaxAI2;
        private float feedbackMaxE4LowI4Low;
        private float feedbackMaxE4HighI4Low;
        private float feedbackMaxE4LowI4High;
        private float feedbackMaxE4HighI4High;

        private int cutOffFreq;
        private float currentLimit;
        /// <summary>
        /// Shared by AccRampChopper, AccRampChopper4Q, AccRampInverter and AccRampFeedback. Only
        /// one acceleration value is stored and serialized, whichever of those properties wrote it
        /// last.
        /// </summary>
        private float accelerationRamp;
        /// <summary>
        /// Shared by DecRampChopper, DecRampChopper4Q, DecRampInverter and DecRampFeedback, so only
        /// one deceleration value is stored.
        /// </summary>
        private float decelerationRamp;

        private int q1;
        private int q2;
        private int q3;
        private int q4;
        private int q5;
        private int q6;
        private int startStop;

        /// <summary>
        /// Point is a struct, so until WindowLocation is set this reads as (0,0).
        /// </summary>
        private Point windowLocation;
        /// <summary>
        /// A newly constructed instance reports 805 by 619 through WindowSize until a caller
        /// assigns another size.
        /// </summary>
        private Size windowSize = new Size(805, 619);
        /// <summary>
        /// new FormWindowState() yields the enum's zero value, which is FormWindowState.Normal.
        /// </summary>
        private FormWindowState windowState       = new FormWindowState();
        /// <summary>
        /// Stored as a double, so Equals compares it with exact inequality like the float fields.
        /// </summary>
        private double dockRightPortion;
        /// <summary>
        /// An int, unlike dockRightPortion, so Equals compares it as a whole number.
        /// </summary>
        private int splitter;
        private double dockRightPortion8960;
        private int splitter8960;

        #endregion // Variables

        #region Properties

        public int ChopperType
        {
            get { return chopperType; }
            set { chopperType = value; }
        }

        public int DCBus
        {
            get { return dCBus; }
            set { dCBus = value; }
        }

        public int SwitchingFrequency
        {
            get { return switchingFrequency; }
            set { switchingFrequency = value; }
        }

        public int ReferenceInput
        {
            get { return referenceInput; }
            set { referenceInput = value; }
        }

        public int Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public int Reference
        {
            get { return reference; }
            set { reference = value; }
        }

        public int SpeedCommand
        {
            get { return speedCommand; }
            set { speedCommand = value; }
        }

        public int PulleyRatio
        {
            get { return pulleyRatio; }
            set { pulleyRatio = value; }
        }

        public int FrequencyControl
        {
            get { return frequencyControl; }
            set { frequencyControl = value; }
        }

        public float Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }

        public int DutyCycle
        {
            get { return dutyCycle; }
            set { dutyCycle = value; }
        }

        public int VoltageControl
        {
            get { return voltageControl; }
            set { voltageControl = value; }
        }

        public int Voltage
        {
            get { return voltage; }
            set { voltage = value; }
        }

        public int KneeVoltage
        {
            get { return kneeVoltage; }
            set { kneeVoltage = value; }
        }

        public float KneeFrequency
        {
            get { return kneeFrequency; }
            set { kneeFrequency = value; }
        }

        public int ModulationType
        {
            get { return modulationType; }
            set { modulationType = value; }
        }

        public float Kp
        {
            get { return kp; }
            set { kp = value; }
        }
        public float Ki
        {
            get { return ki; }
            set { ki = value; }
        }

        public float CurrentControlKp
        {
            get { return currentControlKp; }
            set { currentControlKp = value; }
        }
        public float CurrentControlKi
        {
            get { return currentControlKi; }
            set { currentControlKi = value; }
        }

        public int FeedbackRange
        {
            get { return feedbackRange; }
            set { feedbackRange = value; }
        }

        public int Feedback
        {
            get { return feedback; }
            set { feedback = value; }
        }

        public float FeedbackMaxE4MaxHigh
        {
            get { return feedbackMaxE4MaxHigh; }
            set { feedbackMaxE4MaxHigh = value; }
        }

        public float FeedbackMaxE4MaxLow
        {
            get { return feedbackMaxE4MaxLow; }
            set { feedbackMaxE4MaxLow = value; }
        }

        public float FeedbackMaxI4MaxHigh
        {
            get { return feedbackMaxI4MaxHigh; }
            set { feedbackMaxI4MaxHigh = value; }
        }

        public float FeedbackMaxI4MaxLow
        {
            get { return feedbackMaxI4MaxLow; }
            set { feedbackMaxI4MaxLow = value; }
        }

        public float FeedbackMaxSpeed
        {
            get { return feedbackMaxSpeed; }
            set { feedbackMaxSpeed = value; }
        }

        public float FeedbackMaxAI2
        {
            get { return feedbackMaxAI2; }
            set { feedbackMaxAI2 = value; }
        }

        public float FeedbackMaxE4LowI4Low
        {
            get { return feedbackMaxE4LowI4Low; }
            set { feedbackMaxE4LowI4Low = value; }
        }

        public float FeedbackMaxE4HighI4Low
        {
            get { return feedbackMaxE4HighI4Low; }
            set { feedbackMaxE4HighI4Low = value; }
        }

        public float FeedbackMaxE4LowI4High
        {
            get { return feedbackMaxE4LowI4High; }
            set { feedbackMaxE4LowI4High = value; }
        }

        public float FeedbackMaxE4HighI4High
        {
            get { return feedbackMaxE4HighI4High; }
            set { feedbackMaxE4HighI4High = value; }
        }

        public int CutOffFreq
        {
            get { return cutOffFreq; }
            set { cutOffFreq = value; }
        }

        public float CurrentLimit
        {
            get { return currentLimit; }
            set { currentLimit = value; }
        }

        /// <summary>
        /// Writing this also changes AccRampChopper4Q, AccRampInverter and AccRampFeedback, since
        /// all four use accelerationRamp.
        /// </summary>
        public float AccRampChopper
        {
            get { return accelerationRamp; }
            set { accelerationRamp = value; }
        }

        /// <summary>
        /// Writing this also changes DecRampChopper4Q, DecRampInverter and DecRampFeedback, since
        /// all four use decelerationRamp.
        /// </summary>
        public float DecRampChopper
        {
            get { return decelerationRamp; }
            set { decelerationRamp = value; }
        }
        /// <summary>
        /// Same field as AccRampChopper. Setting 7.5 here makes AccRampChopper return 7.5 too.
        /// </summary>
        public float AccRampChopper4Q
        {
            get { return accelerationRamp; }
            set { accelerationRamp = value; }
        }

        /// <summary>
        /// Same field as DecRampChopper.
        /// </summary>
        public float DecRampChopper4Q
        {
            get { return decelerationRamp; }
            set { decelerationRamp = value; }
        }
        /// <summary>
        /// Same field as AccRampChopper. The last write through any acceleration property wins.
        /// </summary>
        public float AccRampInverter
        {
            get { return accelerationRamp; }
            set { accelerationRamp = value; }
        }

        /// <summary>
        /// Same field as DecRampChopper. The last write through any deceleration property wins.
        /// </summary>
        public float DecRampInverter
        {
            get { return decelerationRamp; }
            set { decelerationRamp = value; }
        }
        /// <summary>
        /// Same field as AccRampChopper.
        /// </summary>
        public float AccRampFeedback
        {
            get { return accelerationRamp; }
            set { accelerationRamp = value; }
        }

        /// <summary>
        /// Same field as DecRampChopper.
        /// </summary>
        public float DecRampFeedback
        {
            get { return decelerationRamp; }
            set { decelerationRamp = value; }
        }

        public int Q1
        {
            get { return q1; }
            set { q1 = value; }
        }

        public int Q2
        {
            get { return q2; }
            set { q2 = value; }
        }

        public int Q3
        {
            get { return q3; }
            set { q3 = value; }
        }

        public int Q4
        {
            get { return q4; }
            set { q4 = value; }
        }

        public int Q5
        {
            get { return q5; }
            set { q5 = value; }
        }

        public int Q6
        {
            get { return q6; }
            set { q6 = value; }
        }

        public int StartStop
        {
            get { return startStop; }
            set { startStop = value; }
        }

        public Point WindowLocation
        {
            get { return windowLocation; }
            set { windowLocation = value; }
        }

        /// <summary>
        /// Returns 805 by 619 from the field initializer unless it has been assigned.
        /// </summary>
        public Size WindowSize
        {
            get { return windowSize; }
            set { windowSize = value; }
        }

        /// <summary>
        /// Reads as FormWindowState.Normal until assigned, because the field starts at the enum's
        /// zero value.
        /// </summary>
        public FormWindowState WindowState
        {
            get { return windowState; }
            set { windowState = value; }
        }

        public double DockRightPortion
        {
            get { return dockRightPortion; }
            set { dockRightPortion = value; }
        }

        public int Splitter
        {
            get { return splitter; }
            set { splitter = value; }
        }
        public int Splitter8960
        {
            get { return splitter8960; }
            set { splitter8960 = value; }
        }
        #endregion
    }
}
