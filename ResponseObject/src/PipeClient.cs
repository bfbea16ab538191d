/*
 * Sends a Response to another process over a WCF named pipe, opening a fresh channel per message.
 * The shared instance builds an unsecured binding with maximal limits, derives the pipe address
 * from the device path and SO identifier, calls Send synchronously, then closes the channel and
 * factory. Responses without IF are dropped silently.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using SharedObject;

namespace ResponseObject
{
    public class PipeClient
    {
        private Dictionary<string,ChannelFactory<ISendData>> ChannelDictionary = new Dictionary<string,ChannelFactory<ISendData>>();
        /// <summary>
        /// Created eagerly during type initialization, so Instance never returns null.
        /// </summary>
        private static PipeClient single = new PipeClient();

        /// <summary>
        /// Constructor
        /// </summary>
        private PipeClient(){}

        ~PipeClient()
        {
        }

        /// <summary>
        /// Instance of the object
        /// </summary>
        public static PipeClient Instance
        {
            get
            {
                return single;
            }
            
        }

        public delegate void CallBackEvent(Response data);
        /// <summary>
        /// Send Data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="soInformation"></param>
        public void SendData(Response data, SoInformation soInformation)
        {
            //create  NetNamedPipeBinding
            NetNamedPipeBinding pipeBinding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            // Int64.MaxValue ticks equals TimeSpan.MaxValue, so receiving never times out.
            pipeBinding.ReceiveTimeout = new TimeSpan(0x7fffffffffffffff);
            pipeBinding.MaxBufferSize = 2147483647;
            // Equals MaxBufferSize, which WCF requires under the default buffered transfer mode.
            pipeBinding.MaxReceivedMessageSize = 0x7fffffff;

            //Special case. Coordinator have no DevicePath property
            if (data.IF == null) return;

            //create EndPointAdress
            string endpointAddress = "net.pipe://local/" + data.IF.DeviceIF.DevicePath + soInformation.SOID;
            ChannelFactory<ISendData> pipeFactory = new ChannelFactory<ISendData>(pipeBinding, endpointAddress);
            //create client
            ISendData clientPipeProxy = pipeFactory.CreateChannel();
            try
            {
                //Call the method, wait for response
                clientPipeProxy.Send(data,data.IF.DeviceIF.DevicePath);
            }
            catch (Exception)
            {
                // Send failures reach the caller only after the finally block has closed the
                // channel.
                throw;
            }
            finally
            {
                // Errors while closing are swallowed so they cannot replace an exception thrown by
                // Send.
                try
                {
                    //Close the client and the channel
                    ((IClientChannel)clientPipeProxy).Close();
                    pipeFactory.Close();
                }
                catch (Exception)
                {}
            }

        }
    }
}
