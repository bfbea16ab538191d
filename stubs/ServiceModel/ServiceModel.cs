// Stand-in for WCF's System.ServiceModel named pipes (NetNamedPipeBinding, ServiceHost, ChannelFactory<T>),
// which do not run under Mono 6.8. Only the members the code calls, over System.IO.Pipes: each call connects,
// writes the operation name and its arguments (DataContractSerializer), and reads back "ok" + the return value
// or the server's exception text, which the caller gets as CommunicationException.
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace System.ServiceModel.Channels
{
    public abstract class Binding
    {
        public TimeSpan ReceiveTimeout { get; set; }
    }
}

namespace System.ServiceModel
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public sealed class ServiceContractAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class OperationContractAttribute : Attribute { }

    [Serializable]
    public class CommunicationException : Exception
    {
        public CommunicationException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    [Serializable]
    public class EndpointNotFoundException : CommunicationException
    {
        public EndpointNotFoundException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    [Serializable]
    public class AddressAlreadyInUseException : CommunicationException
    {
        public AddressAlreadyInUseException(string message) : base(message) { }
    }

    public enum NetNamedPipeSecurityMode { None, Transport }

    public class NetNamedPipeBinding : Binding
    {
        /// <summary>
        /// The security mode is ignored here, whereas WCF applies transport security when the mode
        /// is Transport.
        /// </summary>
        public NetNamedPipeBinding(NetNamedPipeSecurityMode securityMode) { }
        public int MaxBufferSize { get; set; }
        /// <summary>
        /// Both size limits are stored but never checked here, whereas WCF rejects a received
        /// message larger than MaxReceivedMessageSize.
        /// </summary>
        public long MaxReceivedMessageSize { get; set; }
    }

    public interface IClientChannel : IDisposable
    {
        void Close();
    }

    internal static class PipeWire
    {
        /// <summary>
        /// This is a fixed one-second limit on connecting, where WCF uses the binding's
        /// OpenTimeout; this stub ignores the binding given to ChannelFactory.
        /// </summary>
        internal const int ConnectTimeout = 1000;

        /// <summary>The pipe name for an address, e.g. net.pipe://local/Request/127.0.0.1 -> local_Request_127.0.0.1.</summary>
        internal static string PipeName(string address)
        {
            return Regex.Replace(address.Substring(address.IndexOf("://", StringComparison.Ordinal) + 3), "[^A-Za-z0-9.-]", "_");
        }

        internal static string Write(Type type, object value)
        {
            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text))
                new DataContractSerializer(type).WriteObject(writer, value);
            return text.ToString();
        }

        internal static object Read(Type type, string xml)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
                return new DataContractSerializer(type).ReadObject(reader);
        }
    }

    public class ChannelFactory<TChannel>
    {
        private readonly string address;

        public ChannelFactory(Binding binding, string remoteAddress)
        {
            address = remoteAddress;
        }

        public TChannel CreateChannel()
        {
            return (TChannel)new PipeProxy(typeof(TChannel), address).GetTransparentProxy();
        }

        /// <summary>
        /// This does nothing, whereas WCF's ChannelFactory.Close also closes the channels it
        /// created.
        /// </summary>
        public void Close() { }
    }

    /// <summary>The client side: every call of a contract method goes over a new pipe connection.</summary>
    internal class PipeProxy : RealProxy, IRemotingTypeInfo
    {
        private readonly Type contract;
        private readonly string address;

        internal PipeProxy(Type contract, string address) : base(contract)
        {
            this.contract = contract;
            this.address = address;
        }

        public string TypeName { get; set; }

        // Lets the caller cast the channel to IClientChannel/IDisposable, as WCF's channels allow.
        public bool CanCastTo(Type fromType, object o) { return true; }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            MethodInfo method = (MethodInfo)call.MethodBase;
            try
            {
                // IClientChannel.Close and Dispose: nothing stays open between calls.
                object result = method.DeclaringType.IsAssignableFrom(contract) ? Call(method, call.Args) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }

        private object Call(MethodInfo method, object[] args)
        {
            using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", PipeWire.PipeName(address), PipeDirection.InOut))
            {
                try
                {
                    pipe.Connect(PipeWire.ConnectTimeout);
                }
                catch (Exception e) when (e is TimeoutException || e is IOException)
                {
                    throw new EndpointNotFoundException("There was no endpoint listening at " + address + ".", e);
                }
                bool ok;
                string reply;
                try
                {
                    BinaryWriter writer = new BinaryWriter(pipe);
                    writer.Write(method.Name);
                    ParameterInfo[] parameters = method.GetParameters();
                    for (int i = 0; i < parameters.Length; i++)
                        writer.Write(PipeWire.Write(parameters[i].ParameterType, args[i]));
                    writer.Flush();
                    BinaryReader reader = new BinaryReader(pipe);
                    ok = reader.ReadBoolean();
                    reply = reader.ReadString();
                }
                catch (IOException e)
                {
                    throw new CommunicationException("The pipe connection to " + address + " was lost.", e);
                }
                if (!ok) throw new CommunicationException(reply);
                return method.ReturnType == typeof(void) ? null : PipeWire.Read(method.ReturnType, reply);
            }
        }
    }

    /// <summary>Serves a singleton: one accept thread per endpoint, each connection served on the thread pool.</summary>
    public class ServiceHost
    {
        private readonly object singleton;
        private readonly List<KeyValuePair<Type, string>> endpoints = new List<KeyValuePair<Type, string>>();
        private readonly List<Thread> accepting = new List<Thread>();
        private volatile bool closed;

        /// <summary>
        /// Base addresses are ignored, so each endpoint address must be absolute, whereas WCF
        /// resolves relative addresses against them. WCF also refuses a singleton whose service
        /// lacks InstanceContextMode.Single, which this stub does not check.
        /// </summary>
        public ServiceHost(object singletonInstance, params Uri[] baseAddresses)
        {
            singleton = singletonInstance;
        }

        public void AddServiceEndpoint(Type implementedContract, Binding binding, string address)
        {
            endpoints.Add(new KeyValuePair<Type, string>(implementedContract, address));
        }

        public void Open()
        {
            foreach (KeyValuePair<Type, string> endpoint in endpoints)
            {
                // Linux lets a second server take over a pipe name, so ask first whether someone already answers.
                using (NamedPipeClientStream probe = new NamedPipeClientStream(".", PipeWire.PipeName(endpoint.Value), PipeDirection.InOut))
                {
                    try { probe.Connect(100); }
                    catch (Exception e) when (e is TimeoutException || e is IOException) { continue; }
                }
                throw new AddressAlreadyInUseException("There is already a listener on " + endpoint.Value + ".");
            }
            foreach (KeyValuePair<Type, string> endpoint in endpoints)
                accepting.Add(new Thread(() => Accept(endpoint.Key, PipeWire.PipeName(endpoint.Value))) { IsBackground = true });
            accepting.ForEach(thread => thread.Start());
        }

        public void Close()
        {
            closed = true;
            // Wake each accept thread so that it sees the flag and lets its pipe go before Close returns.
            foreach (KeyValuePair<Type, string> endpoint in endpoints)
                using (NamedPipeClientStream wake = new NamedPipeClientStream(".", PipeWire.PipeName(endpoint.Value), PipeDirection.InOut))
                    try { wake.Connect(100); } catch (Exception) { }
            // This waits at most a second per accept thread and does not wait for calls in
            // progress, while WCF's Close lets them finish within CloseTimeout.
            accepting.ForEach(thread => thread.Join(1000));
        }

        private void Accept(Type contract, string pipeName)
        {
            while (!closed)
            {
                NamedPipeServerStream pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
                pipe.WaitForConnection();
                if (closed) pipe.Dispose();
                else ThreadPool.QueueUserWorkItem(_ => Serve(contract, pipe));
            }
        }

        /// <summary>
        /// Calls reach the one instance concurrently from the thread pool, unlike WCF's default
        /// ConcurrencyMode.Single, which admits one call at a time.
        /// </summary>
        private void Serve(Type contract, NamedPipeServerStream pipe)
        {
            using (pipe)
            {
                BinaryReader reader = new BinaryReader(pipe);
                BinaryWriter writer = new BinaryWriter(pipe);
                string operation;
                try { operation = reader.ReadString(); }
                catch (IOException) { return; }  // a probe or a wake-up connection that sends nothing
                bool ok = true;
                string reply = "";
                try
                {
                    MethodInfo method = contract.GetMethod(operation);
                    ParameterInfo[] parameters = method.GetParameters();
                    object[] args = new object[parameters.Length];
                    for (int i = 0; i < args.Length; i++)
                        args[i] = PipeWire.Read(parameters[i].ParameterType, reader.ReadString());
                    object result = method.Invoke(singleton, args);
                    if (method.ReturnType != typeof(void)) reply = PipeWire.Write(method.ReturnType, result);
                }
                catch (Exception e)
                {
                    // WCF would return a FaultException that hides this text unless
                    // IncludeExceptionDetailInFaults is set, but here the exception's type and
                    // message go back to the caller.
                    Exception fault = e is TargetInvocationException ? e.InnerException : e;
                    ok = false;
                    reply = fault.GetType().FullName + ": " + fault.Message;
                }
                try
                {
                    writer.Write(ok);
                    writer.Write(reply);
                    writer.Flush();
                }
                catch (IOException) { }  // the caller has gone
            }
        }
    }
}
