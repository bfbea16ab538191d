using System;

namespace PrintController.Device
{
    /// <summary>
    /// OpenPort returns the handle that ClosePort, Write, Recv, RecvOneByte, Read and GetError take
    /// back, whereas SendCancel and SendICMP take a port string instead. The telegram and size
    /// parameters are ref, so an implementation can replace the receive buffer. Callers should
    /// therefore use the returned array and actualRecvSize rather than the length of the buffer
    /// they passed.
    /// </summary>
    interface ILANDLLWrapper
    {
        #region interface method.

        /// <summary>
        /// Runs the startup.
        /// </summary>
        void Startup();

        /// <summary>
        /// Cleans this instance.
        /// </summary>
        void Clean();

        /// <summary>
        /// Open the port named port.
        /// </summary>
        /// <param name="port">prot name</param>
        /// <returns>handle of opened port</returns>
        IntPtr OpenPort(string port);

        /// <summary>
        /// Close the port.
        /// </summary>
        /// <param name="port">handle of opened port</param>
        void ClosePort(IntPtr port);

        /// <summary>
        /// Writes.
        /// </summary>
        /// <param name="port">handle of opened port</param>
        /// <param name="telegram">The telegram.</param>
        /// <param name="actualWrittenSize">Actual size of the written.</param>
        void Write(IntPtr port, byte[] telegram, ref int actualWrittenSize);

        /// <summary>
        /// Recvs the specified port.
        /// </summary>
        /// <param name="port">handle of opened port</param>
        /// <param name="telegram">The telegram.</param>
        /// <param name="actualRecvSize">Actual size of the recv.</param>
        void Recv(IntPtr port, ref byte[] telegram, ref int actualRecvSize);


        /// <summary>
        /// Recvs the one byte. 
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="telegram">The telegram.</param>
        /// <param name="actualRecvSize">Actual size of the recv.</param>
        void RecvOneByte(IntPtr port, ref byte telegram, ref int actualRecvSize);

        /// <summary>
        /// Reads the specified port.
        /// </summary>
        /// <param name="port">handle of opened port</param>
        /// <param name="telegram">The telegram.</param>
        /// <param name="actualRecvSize">Actual size of the recv.</param>
        void Read(IntPtr port, ref byte[] telegram, ref int actualRecvSize);


        /// <summary>
        /// Sends the cancel.
        /// </summary>
        /// <param name="port">The port.</param>
        void SendCancel(string port);

        /// <summary>
        /// Sets the use ICMP.
        /// </summary>
        /// <param name="turnOn">if set to <c>true</c> [turn on].</param>
        void SetUseICMP(bool turnOn);

        /// <summary>
        /// get error code of opened port.
        /// </summary>
        /// <param name="handle">handle of opened port</param>
        int GetError(IntPtr handle);

        /// <summary>
        /// Sends the icmp.
        /// </summary>
        /// <param name="port">The IP Address of sender.</param>
        bool SendICMP(string port);

        #endregion
    }
}
