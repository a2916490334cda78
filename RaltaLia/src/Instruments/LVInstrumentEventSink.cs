/*
 * Passes instrument notifications on to subscribers as a MarshalByRefObject, so code in another
 * application domain can hold a remoting proxy to one sink and call its On methods while the
 * handlers run where the sink lives. Each notification pairs a private delegate field, a public
 * event whose add and remove accessors replace that field through a lock-free compare-and-swap
 * loop, and a raiser that invokes the field when it is not null. The raisers are marked OneWay, so
 * a remoting caller does not wait for them to finish and gets no result or exception back. The
 * null lease keeps the sink reachable through its proxy for the life of its domain.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization.Formatters;

namespace RaltaLia.Instruments
{
	// InstrumentEventSink
	// Internal class for defining the events raised by the SDK's interfaces.
	internal class LVInstrumentEventSink : MarshalByRefObject
	{
		/// <summary>
		/// Each field holds the subscriber list of exactly one event below; its accessors swap in a
		/// new list as a whole rather than changing the old one, its raiser reads it, and null
		/// means nobody is subscribed.
		/// </summary>
		private InstrumentClosingHandler InstrumentClosingEvent;
		private InstrumentLoadedHandler InstrumentLoadedEvent;
		private InstrumentAskingHandler DataTableAskingDataEvent;
		private InstrumentModifyingSettingsHandler DataTableModifyingSettingsEvent;
		private InstrumentModifyingHandler DataTableModifyingDataEvent;
		private InstrumentOpeningGraphHandler DataTableOpeningGraphEvent;
		private InstrumentSettingRFPowerHandler SettingRFPowerEvent;
		private InstrumentSettingsForDataTableChangedHandler SettingsForDataTableChangedEvent;
		private Instrument8960CtrlOpModeChangedHandler OpModeChangedEvent;
		/// <summary>
		/// ChangeUnitsEvent shares its delegate type with DataTableModifyingDataEvent but keeps its
		/// own list, so a handler added to one of those events is never called for the other.
		/// </summary>
		private InstrumentModifyingHandler ChangeUnitsEvent;
		private InstrumentAskingAI AskingAILocalEvent;
		private InstrumentNotifyingOpcServer NotifyingOpcServerLocalEvent;
		private InstrumentSavingStateHandler SavingStateEvent;
		private InstrumentRangeUpdateNeededHandler RangeUpdateNeededEvent;
		private UpdateSettingPanelVisibilityHandler UpdateSettingPanelVisibilityEvent;

		// Constructor -- do nothing
		public LVInstrumentEventSink()
		{
		}

		/// <summary>
		/// Without this override remoting would give the sink a default lease, and once that lease
		/// lapsed, subscribers and raisers in other domains would find the proxy disconnected.
		/// </summary>
		[ComVisible(true)]
		public override object InitializeLifetimeService()
		{
			// Returning null means it will live indefinitely
			return null;
		}

		// Raise InstrumentClosing event
		[OneWay(), ComVisible(true),]
		public void OnInstrumentClosing(LVInstrumentEventArgs e)
		{
			// The null test is needed because invoking a null delegate throws
			// NullReferenceException; with no subscribers the call does nothing. Handlers run in
			// the order they were added, on the thread running this method, and an exception from
			// one stops the handlers after it.
			if (this.InstrumentClosingEvent != null)
				InstrumentClosingEvent(e);
		}
		// Delegate implementing InstrumentClosing event
		public event InstrumentClosingHandler InstrumentClosing
		{
			// Custom accessors let the field be updated with a compare-and-swap loop instead of
			// taking a lock on the sink, so subscriptions from several threads never block one
			// another.
			[ComVisible(true)]
			add
			{
				// savedHandler is the snapshot the new list is built from; oldHandler receives
				// what the field really held at the moment of the swap.
				InstrumentClosingHandler savedHandler;
				InstrumentClosingHandler oldHandler = this.InstrumentClosingEvent;
				// Example: the field holds A and this call adds B. It builds A+B, and
				// CompareExchange stores it only if the field still holds A. If another thread
				// stored A+C in between, nothing is stored, A+C is returned, the loop sees it
				// differs from A and retries, building A+C+B, so neither subscription is lost.
				do
				{
					savedHandler = oldHandler;
					// Delegate.Combine leaves both arguments unchanged and returns a new list;
					// with a null snapshot it returns value itself, so the first subscriber
					// becomes the whole list.
					InstrumentClosingHandler newHandler = (InstrumentClosingHandler)Delegate.Combine(savedHandler, value);
					// CompareExchange writes newHandler only if the field still holds savedHandler
					// by reference, and always returns the value the field held before the call.
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.InstrumentClosingEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
			[ComVisible(true)]
			remove
			{
				// Removal runs the same retry loop as add, so a removal racing with an addition on
				// another thread cannot undo that addition.
				InstrumentClosingHandler savedHandler;
				InstrumentClosingHandler oldHandler = this.InstrumentClosingEvent;
				do
				{
					savedHandler = oldHandler;
					// Delegate.Remove takes out the last occurrence of value; if value is absent
					// the same list comes back, and removing the only subscriber yields null,
					// which the raiser's null check then skips.
					InstrumentClosingHandler newHandler = (InstrumentClosingHandler)Delegate.Remove(savedHandler, value);
					// The casts to object in the loop condition force a reference comparison; the
					// delegate == operator compares invocation lists by content and could treat an
					// equal but newer list as the snapshot.
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.InstrumentClosingEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
		}

		// Raise InstrumentLoaded event
		[OneWay(), ComVisible(true),]
		public void OnInstrumentLoaded(LVInstrumentEventArgs e)
		{
			// When the caller is in another domain, e reaches here as a serialized copy, which
			// LVInstrumentEventArgs allows through its Serializable attribute.
			if (this.InstrumentLoadedEvent != null)
				InstrumentLoadedEvent(e);
		}
		// Delegate implementing InstrumentLoaded event
		public event InstrumentLoadedHandler InstrumentLoaded
		{
			// Subscribing here uses the same compare-and-swap loop as InstrumentClosing, applied
			// to the InstrumentLoaded list.
			[ComVisible(true)]
			add
			{
				InstrumentLoadedHandler savedHandler;
				InstrumentLoadedHandler oldHandler = this.InstrumentLoadedEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentLoadedHandler newHandler = (InstrumentLoadedHandler)Delegate.Combine(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.InstrumentLoadedEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
			[ComVisible(true)]
			remove
			{
				InstrumentLoadedHandler savedHandler;
				InstrumentLoadedHandler oldHandler = this.InstrumentLoadedEvent;
				do
				{
					savedHandler = oldHandler;
					// Removing a handler that was never added returns the list unchanged, so the
					// exchange succeeds at once and the loop ends after one pass.
					InstrumentLoadedHandler newHandler = (InstrumentLoadedHandler)Delegate.Remove(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.InstrumentLoadedEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
		}

		// Raise DataTableAskingData event
		[OneWay(), ComVisible(true),]
		public void OnDataTableAskingData(LVInstrumentEventArgs e)
		{
			// The field is read at the moment of the raise, so a handler added afterwards runs
			// only from the next raise on.
			if (this.DataTableAskingDataEvent != null)
				DataTableAskingDataEvent(e);
		}
		// Delegate implementing DataTableAskingData event
		public event InstrumentAskingHandler DataTableAskingData
		{
			// DataTableAskingData subscribers go into their own list, separate from every other
			// event that takes LVInstrumentEventArgs.
			[ComVisible(true)]
			add
			{
				InstrumentAskingHandler savedHandler;
				InstrumentAskingHandler oldHandler = this.DataTableAskingDataEvent;
				do
				{
					savedHandler = oldHandler;
					// Adding the same handler twice stores it twice, so it then runs twice per
					// raise and needs two removals to go away.
					InstrumentAskingHandler newHandler = (InstrumentAskingHandler)Delegate.Combine(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.DataTableAskingDataEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
			[ComVisible(true)]
			remove
			{
				InstrumentAskingHandler savedHandler;
				InstrumentAskingHandler oldHandler = this.DataTableAskingDataEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentAskingHandler newHandler = (InstrumentAskingHandler)Delegate.Remove(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.DataTableAskingDataEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
		}

		// Raise DataTableModifyingSettings event
		[OneWay(), ComVisible(true),]
		public void OnDataTableModifyingSettings(LVInstrumentEventArgs e)
		{
			// The same args object reaches every handler in turn, so a handler that sets Instance
			// changes the value that later handlers read.
			if (this.DataTableModifyingSettingsEvent != null)
				DataTableModifyingSettingsEvent(e);
		}
		// Delegate implementing DataTableModifyingSettings event
		public event InstrumentModifyingSettingsHandler DataTableModifyingSettings
		{
			[ComVisible(true)]
			add
			{
				InstrumentModifyingSettingsHandler savedHandler;
				InstrumentModifyingSettingsHandler oldHandler = this.DataTableModifyingSettingsEvent;
				do
				{
					savedHandler = oldHandler;
					// A handler added here is combined only into the settings list, not into the
					// DataTableModifyingData list.
					InstrumentModifyingSettingsHandler newHandler = (InstrumentModifyingSettingsHandler)Delegate.Combine(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.DataTableModifyingSettingsEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
			[ComVisible(true)]
			remove
			{
				InstrumentModifyingSettingsHandler savedHandler;
				InstrumentModifyingSettingsHandler oldHandler = this.DataTableModifyingSettingsEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentModifyingSettingsHandler newHandler = (InstrumentModifyingSettingsHandler)Delegate.Remove(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.DataTableModifyingSettingsEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
		}

		// Raise DataTableModifyingData event
		[OneWay(), ComVisible(true),]
		public void OnDataTableModifyingData(LVInstrumentEventArgs e)
		{
			// Raised with the same args type as ChangeUnits, but only handlers subscribed to
			// DataTableModifyingData run here.
			if (this.DataTableModifyingDataEvent != null)
				DataTableModifyingDataEvent(e);
		}
		// Delegate implementing DataTableModifyingData event
		public event InstrumentModifyingHandler DataTableModifyingData
		{
			[ComVisible(true)]
			add
			{
				InstrumentModifyingHandler savedHandler;
				InstrumentModifyingHandler oldHandler = this.DataTableModifyingDataEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentModifyingHandler newHandler = (InstrumentModifyingHandler)Delegate.Combine(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.DataTableModifyingDataEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
			[ComVisible(true)]
			remove
			{
				InstrumentModifyingHandler savedHandler;
				InstrumentModifyingHandler oldHandler = this.DataTableModifyingDataEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentModifyingHandler newHandler = (InstrumentModifyingHandler)Delegate.Remove(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.DataTableModifyingDataEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
		}

		// Raise DataTableOpeningGraph event
		[OneWay(), ComVisible(true),]
		public void OnDataTableOpeningGraph(LVInstrumentEventArgs e)
		{
			// Invokes only the opening-graph list; with no subscribers the raise is ignored.
			if (this.DataTableOpeningGraphEvent != null)
				DataTableOpeningGraphEvent(e);
		}
		// Delegate implementing DataTableOpeningGraph event
		public event InstrumentOpeningGraphHandler DataTableOpeningGraph
		{
			[ComVisible(true)]
			add
			{
				InstrumentOpeningGraphHandler savedHandler;
				InstrumentOpeningGraphHandler oldHandler = this.DataTableOpeningGraphEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentOpeningGraphHandler newHandler = (InstrumentOpeningGraphHandler)Delegate.Combine(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.DataTableOpeningGraphEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
			[ComVisible(true)]
			remove
			{
				InstrumentOpeningGraphHandler savedHandler;
				InstrumentOpeningGraphHandler oldHandler = this.DataTableOpeningGraphEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentOpeningGraphHandler newHandler = (InstrumentOpeningGraphHandler)Delegate.Remove(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.DataTableOpeningGraphEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
		}

		// Raise SettingRFPower event
		[OneWay(), ComVisible(true),]
		public void OnSettingRFPower(LVInstrumentEventArgs e, bool rfPowerState)
		{
			// This raiser also forwards its second argument, rfPowerState, unchanged to every
			// handler together with the args.
			if (this.SettingRFPowerEvent != null)
				SettingRFPowerEvent(e, rfPowerState);
		}
		// Delegate implementing SettingRFPower event
		public event InstrumentSettingRFPowerHandler SettingRFPower
		{
			[ComVisible(true)]
			add
			{
				InstrumentSettingRFPowerHandler savedHandler;
				InstrumentSettingRFPowerHandler oldHandler = this.SettingRFPowerEvent;
				do
				{
					savedHandler = oldHandler;
					// The cast back to the concrete handler type is needed because
					// Delegate.Combine returns the base Delegate type.
					InstrumentSettingRFPowerHandler newHandler = (InstrumentSettingRFPowerHandler)Delegate.Combine(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.SettingRFPowerEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
			[ComVisible(true)]
			remove
			{
				InstrumentSettingRFPowerHandler savedHandler;
				InstrumentSettingRFPowerHandler oldHandler = this.SettingRFPowerEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentSettingRFPowerHandler newHandler = (InstrumentSettingRFPowerHandler)Delegate.Remove(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.SettingRFPowerEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
		}


		// Raise SettingsForDataTableChanged event
		[OneWay(), ComVisible(true),]
		public void OnSettingsForDataTableChanged()
		{
			// Takes no arguments and passes none, so each handler gets only the call itself, with
			// no args object.
			if (this.SettingsForDataTableChangedEvent != null)
				SettingsForDataTableChangedEvent();
		}
		// Delegate implementing SettingsForDataTableChanged event
		public event InstrumentSettingsForDataTableChangedHandler SettingsForDataTableChanged
		{
			[ComVisible(true)]
			add
			{
				InstrumentSettingsForDataTableChangedHandler savedHandler;
				InstrumentSettingsForDataTableChangedHandler oldHandler = this.SettingsForDataTableChangedEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentSettingsForDataTableChangedHandler newHandler = (InstrumentSettingsForDataTableChangedHandler)Delegate.Combine(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.SettingsForDataTableChangedEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
			[ComVisible(true)]
			remove
			{
				InstrumentSettingsForDataTableChangedHandler savedHandler;
				InstrumentSettingsForDataTableChangedHandler oldHandler = this.SettingsForDataTableChangedEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentSettingsForDataTableChangedHandler newHandler = (InstrumentSettingsForDataTableChangedHandler)Delegate.Remove(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.SettingsForDataTableChangedEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
		}

		// Raise OpModeChanged event
		[OneWay(), ComVisible(true),]
		public void On8960CtrlOpModeChanged()
		{
			// Like SettingsForDataTableChanged this raise carries no arguments; it reads
			// OpModeChangedEvent, the field behind the OpModeChanged event.
			if (this.OpModeChangedEvent != null)
				OpModeChangedEvent();
		}
		// Delegate implementing OpModeChanged event
		public event Instrument8960CtrlOpModeChangedHandler OpModeChanged
		{
			[ComVisible(true)]
			add
			{
				Instrument8960CtrlOpModeChangedHandler savedHandler;
				Instrument8960CtrlOpModeChangedHandler oldHandler = this.OpModeChangedEvent;
				do
				{
					savedHandler = oldHandler;
					Instrument8960CtrlOpModeChangedHandler newHandler = (Instrument8960CtrlOpModeChangedHandler)Delegate.Combine(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.OpModeChangedEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
			[ComVisible(true)]
			remove
			{
				Instrument8960CtrlOpModeChangedHandler savedHandler;
				Instrument8960CtrlOpModeChangedHandler oldHandler = this.OpModeChangedEvent;
				do
				{
					savedHandler = oldHandler;
					Instrument8960CtrlOpModeChangedHandler newHandler = (Instrument8960CtrlOpModeChangedHandler)Delegate.Remove(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.OpModeChangedEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
		}

		// Raise ChangeUnits event
		[OneWay(), ComVisible(true),]
		public void OnChangeUnits(LVInstrumentEventArgs e)
		{
			// Only ChangeUnits subscribers run here, even though their delegate type matches
			// DataTableModifyingData.
			if (this.ChangeUnitsEvent != null)
				ChangeUnitsEvent(e);
		}
		// Delegate implementing ChangeUnits event
		public event InstrumentModifyingHandler ChangeUnits
		{
			[ComVisible(true)]
			add
			{
				InstrumentModifyingHandler savedHandler;
				InstrumentModifyingHandler oldHandler = this.ChangeUnitsEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentModifyingHandler newHandler = (InstrumentModifyingHandler)Delegate.Combine(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.ChangeUnitsEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
			[ComVisible(true)]
			remove
			{
				InstrumentModifyingHandler savedHandler;
				InstrumentModifyingHandler oldHandler = this.ChangeUnitsEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentModifyingHandler newHandler = (InstrumentModifyingHandler)Delegate.Remove(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.ChangeUnitsEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
		}
		// Raise AskingAI event
		[OneWay(), ComVisible(true),]
		public void OnAskingAI(LVInstrumentEventArgs e)
		{
			// Invokes AskingAILocalEvent, the field behind the AskingAI event, in the same
			// null-checked way as the other raisers.
			if (this.AskingAILocalEvent != null)
				AskingAILocalEvent(e);
		}
		// Delegate implementing AskingAI event
		public event InstrumentAskingAI AskingAI
		{
			[ComVisible(true)]
			add
			{
				InstrumentAskingAI savedHandler;
				InstrumentAskingAI oldHandler = this.AskingAILocalEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentAskingAI newHandler = (InstrumentAskingAI)Delegate.Combine(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.AskingAILocalEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
			[ComVisible(true)]
			remove
			{
				InstrumentAskingAI savedHandler;
				InstrumentAskingAI oldHandler = this.AskingAILocalEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentAskingAI newHandler = (InstrumentAskingAI)Delegate.Remove(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.AskingAILocalEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
		}

		// Raise NotifyingOpcServer event
		[OneWay(), ComVisible(true),]
		public void OnNotifyingOpcServer(OpcServerEventArgs e)
		{
			// Takes OpcServerEventArgs instead of LVInstrumentEventArgs; the null check and
			// in-order invocation are the same.
			if (this.NotifyingOpcServerLocalEvent != null)
				NotifyingOpcServerLocalEvent(e);
		}
		/// <summary>
		/// The accessors keep NotifyingOpcServerLocalEvent up to date with the same retry loop as
		/// the other events.
		/// </summary>
		public event InstrumentNotifyingOpcServer NotifyingOpcServer
		{
			[ComVisible(true)]
			add
			{
				InstrumentNotifyingOpcServer savedHandler;
				InstrumentNotifyingOpcServer oldHandler = this.NotifyingOpcServerLocalEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentNotifyingOpcServer newHandler = (InstrumentNotifyingOpcServer)Delegate.Combine(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.NotifyingOpcServerLocalEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
			[ComVisible(true)]
			remove
			{
				InstrumentNotifyingOpcServer savedHandler;
				InstrumentNotifyingOpcServer oldHandler = this.NotifyingOpcServerLocalEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentNotifyingOpcServer newHandler = (InstrumentNotifyingOpcServer)Delegate.Remove(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.NotifyingOpcServerLocalEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
		}

		// Raise InstrumentSavingState event
		[OneWay(), ComVisible(true),]
		public void OnInstrumentSavingState(LVSavedStateEventArgs e)
		{
			// Handlers get the saved state object itself through e.SavedState, with InstrumentType
			// and Index telling them which instrument and instance it belongs to.
			if (this.SavingStateEvent != null)
				SavingStateEvent(e);
		}
		// Delegate implementing InstrumentSavingState event
		public event InstrumentSavingStateHandler InstrumentSavingState
		{
			[ComVisible(true)]
			add
			{
				InstrumentSavingStateHandler savedHandler;
				InstrumentSavingStateHandler oldHandler = this.SavingStateEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentSavingStateHandler newHandler = (InstrumentSavingStateHandler)Delegate.Combine(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.SavingStateEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);

			}
			[ComVisible(true)]
			remove
			{
				InstrumentSavingStateHandler savedHandler;
				InstrumentSavingStateHandler oldHandler = this.SavingStateEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentSavingStateHandler newHandler = (InstrumentSavingStateHandler)Delegate.Remove(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.SavingStateEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
		}

		// Raise RangeUpdateNeeded event
		[OneWay(), ComVisible(true),]
		public void OnRangeUpdateNeeded(int value, int moduleIndex)
		{
			// Passes two plain integers instead of an args object, so nothing needs to be
			// serializable for this raise to cross domains.
			if (this.RangeUpdateNeededEvent != null)
				RangeUpdateNeededEvent(value, moduleIndex);
		}
		// Delegate implementing RangeUpdateNeeded event
		public event InstrumentRangeUpdateNeededHandler RangeUpdateNeeded
		{
			[ComVisible(true)]
			add
			{
				InstrumentRangeUpdateNeededHandler savedHandler;
				InstrumentRangeUpdateNeededHandler oldHandler = this.RangeUpdateNeededEvent;
				do
				{
					savedHandler = oldHandler;
					// Subscribers of RangeUpdateNeeded share one list and all receive the same
					// value and moduleIndex pair.
					InstrumentRangeUpdateNeededHandler newHandler = (InstrumentRangeUpdateNeededHandler)Delegate.Combine(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.RangeUpdateNeededEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
			[ComVisible(true)]
			remove
			{
				InstrumentRangeUpdateNeededHandler savedHandler;
				InstrumentRangeUpdateNeededHandler oldHandler = this.RangeUpdateNeededEvent;
				do
				{
					savedHandler = oldHandler;
					InstrumentRangeUpdateNeededHandler newHandler = (InstrumentRangeUpdateNeededHandler)Delegate.Remove(savedHandler, value);
					oldHandler = System.Threading.Interlocked.CompareExchange(ref this.RangeUpdateNeededEvent, newHandler, savedHandler);
				}
				while ((object)oldHandler != (object)savedHandler);
			}
		}

        // Raise UpdateSettingPanelVisibility event
        [OneWay(), ComVisible(true),]
        public void OnUpdateSettingPanelVisibility(string app, bool show)
        {
            // Forwards the app string and show flag unchanged to each handler; a null app string
            // is passed on as it is.
            if (this.UpdateSettingPanelVisibilityEvent != null)
                UpdateSettingPanelVisibilityEvent(app, show);
        }
        // Delegate implementing UpdateSettingPanelVisibility event
        public event UpdateSettingPanelVisibilityHandler UpdateSettingPanelVisibility
        {
            [ComVisible(true)]
            add
            {
                UpdateSettingPanelVisibilityHandler savedHandler;
                UpdateSettingPanelVisibilityHandler oldHandler = this.UpdateSettingPanelVisibilityEvent;
                do
                {
                    savedHandler = oldHandler;
                    UpdateSettingPanelVisibilityHandler newHandler = (UpdateSettingPanelVisibilityHandler)Delegate.Combine(savedHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref this.UpdateSettingPanelVisibilityEvent, newHandler, savedHandler);
                }
                while ((object)oldHandler != (object)savedHandler);
            }
            [ComVisible(true)]
            remove
            {
                UpdateSettingPanelVisibilityHandler savedHandler;
                UpdateSettingPanelVisibilityHandler oldHandler = this.UpdateSettingPanelVisibilityEvent;
                do
                {
                    savedHandler = oldHandler;
                    // Removing the last handler leaves the field null, after which this raiser's
                    // null check turns each call into a no-op.
                    UpdateSettingPanelVisibilityHandler newHandler = (UpdateSettingPanelVisibilityHandler)Delegate.Remove(savedHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref this.UpdateSettingPanelVisibilityEvent, newHandler, savedHandler);
                }
                while ((object)oldHandler != (object)savedHandler);
            }
        }
    }
}
