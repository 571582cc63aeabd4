/*
 * Base for backend clients. It owns the RestClient with a 4000 ms timeout and a JSON deserializer
 * that subclasses share, and it routes every public signal through one dispatcher. At
 * construction, and whenever Dispatcher is set, reflection walks the public fields and gives the
 * current dispatcher to each non-null USignal with zero to three type arguments.
 */
using RestSharp;
using RestSharp.Deserializers;
using RestSharp.Serialization.Json;
using TalriNix.Signal;
using TalriNix.Threading;
using System.Reflection;
using System;

namespace TalriNix.Client
{
    public abstract class BackendClientBase
    {
        protected RestClient restClient;
        protected JsonDeserializer deserializer = new JsonDeserializer();
        /// <summary>
        /// Stays a NullDispatcher until a caller assigns one.
        /// </summary>
        private IDispatcher dispatcher = new NullDispatcher();
        
        public BackendClientBase(string endpoint)
        {
            restClient = new RestClient(endpoint);
            restClient.Timeout = 4000;
            // Derived-class field initializers run before this base constructor body, so subclass
            // signals already exist when reflection scans them.
            InitializeSignals();
        }
        
        public IDispatcher Dispatcher
        {
            get { return dispatcher; }
            set
            {
                dispatcher = value;
                // Re-walking the fields switches every existing signal to the new dispatcher.
                InitializeSignals();
            }
        }
        
        private void InitializeSignals()
        {
            FieldInfo[] signals = this.GetType().GetFields();
            foreach (var field in signals)
            {
                if (field.FieldType == typeof(USignal) ||
                    (field.FieldType.IsGenericType &&
                    (field.FieldType.GetGenericTypeDefinition() == typeof(USignal<>) ||
                     field.FieldType.GetGenericTypeDefinition() == typeof(USignal<,>) ||
                     field.FieldType.GetGenericTypeDefinition() == typeof(USignal<,,>))))
                {
                    object signalValue = field.GetValue(this);
                    if (signalValue != null)
                    {
                        IDispatchableSignal signal = (IDispatchableSignal)signalValue;
                        if (signal != null)
                        {
                            signal.Dispatcher = dispatcher;
                        }
                        else
                        {
                            throw new Exception("Can't cast dispatchableSignal");
                        }
                    }
                }
            }
        }
    }
}
