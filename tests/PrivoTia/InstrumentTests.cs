/*
 * Checks that LVInstrumentEventSink raises every public event once from its On methods and stops
 * once the handlers are removed. A counting handler of each event's own delegate type is built
 * from an expression tree. Every public method whose name starts with On is then invoked by
 * reflection with generated arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Instruments;
using Xunit;

namespace RaltaLia.Tests.PrivoTia
{
    public class InstrumentTests
    {
        [Fact]
        public void EventSinkRaisesEachEventToItsSubscribers()
        {
            LVInstrumentEventSink sink = new LVInstrumentEventSink();
            Dictionary<string, int> raised = new Dictionary<string, int>();
            List<Action> unsubscribe = new List<Action>();
            foreach (EventInfo ev in typeof(LVInstrumentEventSink).GetEvents())
            {
                string name = ev.Name;
                raised[name] = 0;
                // name is a fresh local on each loop pass, so each closure counts its own event.
                Action hit = () => raised[name]++;
                ParameterExpression[] parameters = ev.EventHandlerType.GetMethod("Invoke").GetParameters()
                    .Select(p => Expression.Parameter(p.ParameterType)).ToArray();
                // The lambda takes the delegate's parameters and ignores them, so one counter fits
                // any handler signature.
                Delegate handler = Expression.Lambda(ev.EventHandlerType, Expression.Invoke(Expression.Constant(hit)), parameters).Compile();
                ev.AddEventHandler(sink, handler);
                // The same delegate instance is kept, since RemoveEventHandler needs it to find
                // the subscription.
                unsubscribe.Add(() => ev.RemoveEventHandler(sink, handler));
            }
            LVSavedStateEventArgs saved = null;
            sink.InstrumentSavingState += e => saved = e;
            LVSavedStateEventArgs state = new LVSavedStateEventArgs(new LVDigitalOutputSerializable(), typeof(LVDigitalOutputSerializable));

            Action raiseAll = () =>
            {
                foreach (MethodInfo raiser in typeof(LVInstrumentEventSink).GetMethods().Where(m => m.Name.StartsWith("On")))
                    raiser.Invoke(sink, raiser.GetParameters().Select(p => p.ParameterType == typeof(LVSavedStateEventArgs) ? state
                        : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
            };
            raiseAll();
            // 15 is the number of public events found on the sink.
            Assert.Equal(15, raised.Count);
            Assert.All(raised, r => Assert.True(r.Value == 1, r.Key + " raised " + r.Value + " times"));
            Assert.Same(state, saved);

            unsubscribe.ForEach(a => a());
            raiseAll();
            Assert.All(raised, r => Assert.Equal(1, r.Value));
        }
    }
}
