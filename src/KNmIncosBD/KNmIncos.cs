/*
 * Bridges COM clients to a remote WCF service. Each public method turns COM variants into object
 * arrays, forwards them over the single channel held in com, and converts service errors into
 * COMException. Set_Appserver must run first, because it creates the channel, and ProgramLogin
 * should follow, because its input is kept for reconnection. For AS_ApplyUpdates, AS_GetRecords
 * and EjecutarSQL, a broken connection or a timeout calls InicializaServer, which rebuilds the
 * channel and logs in again from the stored values, and then the call is retried once.
 * AS_DataRequest, AS_GetProviderNames, AS_GetParams and AS_RowRequest retry only on a broken
 * connection. Dispose closes or aborts the channel depending on its state.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using System.Windows.Forms;


using System.ServiceModel;

using System.ServiceModel.Description;

using KactusDiscovery;

namespace KNmIncosBD
{
    /// <summary>
    /// Exposed to COM under a fixed ProgId and class GUID; AutoDual generates a dual class
    /// interface, so both late-bound and early-bound clients can call these members.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmIncosBD.KNmIncos")]
    [Guid("134CA663-00DF-453E-A181-5F5F8C61D682")]
 
    public class KNmIncos : IKNmIncos, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Fixed text that several methods append to the exception type name, in place of the
        /// exception's own message, when they report a communication failure or a timeout to COM.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Channel to the remote service that every call goes through; it is null until
        /// Set_Appserver runs and is replaced each time InicializaServer reconnects.
        /// </summary>
        ServiceReference.IKNmIncosWCF com;


        /// <summary>
        /// Login input kept from the last ProgramLogin call, so InicializaServer can replay the
        /// same login after reconnecting.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Receive the output and error text of a replayed login; g_Txterror becomes the
        /// COMException message when that login returns 1.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Server and port from the last Set_Appserver call, which InicializaServer reuses to
        /// rebuild the channel.
        /// </summary>
        string g_server;
        string g_port;


        /// <summary>
        /// COM activation through the ProgId needs a public parameterless constructor; no channel
        /// exists until Set_Appserver is called.
        /// </summary>
        public KNmIncos()
        {
                
        }

        /// <summary>
        /// Called from catch blocks before a single retry: it rebuilds the channel from the stored
        /// server and port and logs in again with the stored login data. A login result of 1 aborts
        /// with the server's error text. Connection failures inside ProgramLogin return 0 rather
        /// than throw, so they do not stop the retry.
        /// </summary>
        private void InicializaServer()
        {
            
            
            Set_Appserver(g_server, g_port);
            int p_error = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            
            if (p_error == 1)
                throw new COMException(g_Txterror);
        }



        public void Set_Appserver(string server, string port)
        {
            // Stored before the channel is created, so InicializaServer can rebuild it later with
            // the same endpoint.
            g_server = server;
            g_port = port;


            // Dispose later casts this channel to IClientChannel, so the object returned by the
            // wrapper's Channel property has to support that cast.
            com = new ServiceWrapper<ServiceReference.IKNmIncosWCF>(server,port).Channel;
           
        }

        #region IAppServer Members

        /* SE USAN */
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // Sends the delta to the service and returns its result, turning a null reply into
            // DBNull.Value for the COM caller. Catch order matters: FaultException derives from
            // CommunicationException, so it is listed first. A service-side fault is therefore
            // reported without reconnecting, while broken connections and timeouts reconnect and
            // retry once.
            object value;
            try
            {
                
                value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (value == null)
                    return DBNull.Value;
                return value;
            }
            catch (FaultException ex)
            {
                throw new COMException (ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A second failure thrown inside this catch is not handled by the sibling catch
                // clauses, so it reaches the COM caller as the raw exception rather than as a
                // COMException.
                InicializaServer();
                value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (value == null)
                    return DBNull.Value;
                return value;
           
                
            }
            catch (TimeoutException ex)
            {

                InicializaServer();
                value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (value == null)
                    return DBNull.Value;
                return value;
            }
            catch (Exception ex)
            {
                // Any other exception becomes a COMException whose text is the full type name
                // joined directly to the message, with no separator between them.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Params is normalised into the object array the contract expects. DBNull becomes a
        /// one-element array holding an empty string, an existing object array is passed as is, and
        /// any other value, such as 5, is wrapped as {5}.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";

            if (Params is DBNull )
                Params = "";

            object[] varParams;
            if (Params is object [] && !(Params is DBNull))
            {
                varParams = (object[])Params;
            }
            else
            {
                varParams = new object[1];
                varParams[0] = Params;
            }
            try
            {
                object data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref varParams, ref OwnerData);

             
                // Params is reset to an empty string after a successful call, so values the
                // service writes back into varParams are not returned to the caller; OwnerData
                // does come back by reference.
                Params = "";

                
                return data ;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {

                // Retries with the same varParams and OwnerData after reconnecting; unlike
                // AS_ApplyUpdates, a null result is returned as is.
                InicializaServer();
                object data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref varParams, ref OwnerData);
             
                Params = "";
                return data;
                
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                object data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref varParams, ref OwnerData);

                Params = "";
                return data;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // DBNull is sent as a one-element array holding an empty string; any other value is
            // cast directly, so it must already be an object array.
            object[] varParams;
            if (!(Data is DBNull))
            {
                varParams = (object[])Data;
            }
            else
            {
                varParams = new object[1];
                varParams[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, varParams);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                
                    // Only a broken connection is retried here; a timeout is reported with the
                    // fixed message instead.
                    InicializaServer();
                    return com.AS_DataRequest(ProviderName, varParams);
               
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            // The call takes no input, so the retry after reconnecting simply repeats it.
            try
            {
               
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {

                InicializaServer();
                return com.AS_GetProviderNames();
                
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                
                // OwnerData is passed by reference, so whatever the service returns in it reaches
                // the COM caller.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
               
                    InicializaServer();
                    return com.AS_GetParams(ProviderName, ref OwnerData);
               
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
 
                // Row and RequestType are forwarded unchanged; like AS_GetParams, this retries
                // once on a broken connection but not on a timeout.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {

                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

                
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            // No retry of any kind: a broken connection becomes a COMException carrying the
            // exception's own message rather than the fixed text.
            try
            {
                
                // Params and OwnerData are passed by reference, so values the service writes back
                // reach the caller.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

               
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region IKNmIncos Members

        // ProgramLogin
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call, so InicializaServer replays exactly this
                // input even if this login fails.
                g_data_in = p_data_in;
                
                // The cast is inside the try, so input that is not an object array is reported as
                // a COMException by the general catch.
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
               
                int value = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                
                p_data_out = pDataOUT;

                


                return value;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Connection failures and timeouts do not throw: the caller gets 0, a boxed 0 as
                // output and the exception message as error text. InicializaServer sees the same
                // result during a reconnect.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
                
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
                
            }
            catch (Exception ex)
            {
                // Unlike most other methods, this general case passes only the message, without
                // the type name.
                throw new COMException(ex.Message);
            }
        }

        //Generic
        public Int32 Generic(object pDataIN, out object pDataOUT)
        {
            object[] varParams;
            // DBNull input becomes a one-element array holding an empty string; anything else is
            // cast before the try, so it must already be an object array.
            if (pDataIN is DBNull)
            {
                varParams = new object[1];
                varParams[0] = "";
            }
            else
            {
                varParams = (object[])pDataIN;
            }
            try
            {
                object[] pDataOut;
                Int32 result = com.Generic(varParams, out pDataOut);

                pDataOUT = pDataOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // No retry here: connection failures and timeouts both report the type name joined
                // directly to the fixed message.
                throw new COMException(ex.GetType().FullName + Message);
                
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        //BuscarFechaServidor 
        public DateTime BuscarFechaServidor()
        {
            // Failures are never retried. They are reported as the exception type name, two
            // spaces, and then either the fixed message or, in the general case, the exception's
            // own message.
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        // ActualizarSalidas
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {


                // Forwards the program code without retry; errors use the same two-space format as
                // BuscarFechaServidor.
                com.ActualizarSalidas(pStCodProg);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        // BuscarPathProgramaArreglo
        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so input that is not an object array comes back as a
                // COMException from the general catch.
                object[] pObjPrograma = (object[])pArrPrograma;
                object[] pOut;
                com.BuscarPathProgramaArreglo(pObjPrograma, pStParams, pStTipUsua, pStCodUsua, out pOut);
                pDataOUT = pOut;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        // GenerarRMT
        public Int32 GenerarRMT(Object pDataIN)
        {
            try
            {
 
                // The service's integer result is returned directly, and no failure is retried.
                object[] pObjPrograma = (object[])pDataIN;
                
                return com.GenerarRMT(pObjPrograma);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        // AsignaEmpresa
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                
                // Returns nothing; casting and error reporting match GenerarRMT.
                object[] pObjPrograma = (object[])pDataIN;
                com.AsignaEmpresa(pObjPrograma);
                
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        // EjecutarSQL
        public Int32 EjecutarSQL(object pDataIN,out object pDataOUT, out string pStError)
        {
            try
            {

                // EjecutarSQL is the only IKNmIncos method that reconnects and retries, on both
                // broken connections and timeouts.
                object[] pObjPrograma = (object[])pDataIN;

                object[] pOut;
                Int32 value = com.EjecutarSQL(pObjPrograma,out pOut, out pStError);

                pDataOUT = pOut;
                return value;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {

                InicializaServer();

                // The input is cast again because the variable from the try block is out of scope
                // here; a failure during this retry leaves the catch unchanged.
                object[] pObjPrograma = (object[])pDataIN;

                object[] pOut;
                Int32 value = com.EjecutarSQL(pObjPrograma, out pOut, out pStError);

                pDataOUT = pOut;
                return value;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();

                object[] pObjPrograma = (object[])pDataIN;

                object[] pOut;
                Int32 value = com.EjecutarSQL(pObjPrograma, out pOut, out pStError);

                pDataOUT = pOut;
                return value;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        #endregion

       


        #region IDisposable Members



        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Nothing happens if Set_Appserver was never called. A faulted channel is aborted, because
        /// Close on a faulted WCF channel throws; a channel in any other state is closed normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();

                }
            }
        }
        #endregion
    }
}
