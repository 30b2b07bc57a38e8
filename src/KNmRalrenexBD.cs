/*
 * Exposes a COM-visible object that implements a Midas app-server interface plus a set of business
 * calls, and forwards each call to the same-named operation on a WCF channel held in com. A caller
 * must first call Set_Appserver, which stores its two values and builds the channel, and then
 * ProgramLogin, which stores its input for later replay. When a call fails with a communication
 * error or timeout, some methods call InicializaServer to rebuild the channel from the stored
 * values, replay the login, and retry once. Other methods turn those failures into a COMException
 * carrying the inactivity message. Server faults and all other exceptions become COMExceptions, so
 * COM clients only ever see COM errors from the guarded calls.
 */
using System;
using System.Resources;
using System.Runtime.InteropServices;

using KactusDiscovery;

namespace KNmRalrenexBD
{
    /// <summary>
    /// COM clients program against this contract, and KNmRalrenex implements every member by
    /// delegating to the WCF service.
    /// </summary>
    [ComVisible(true), Guid("AC1410D2-54C8-4DF1-B397-1F8FDFC7F949")]
    public interface IKNmRalrenex
    {
            /// <summary>
            /// Must be called before any other member, because the channel field stays null until
            /// this runs.
            /// </summary>
            void Set_Appserver(string valueA, string valueB);
 /// <summary>
 /// The returned code is passed through from the server, and InicializaServer treats 1 as a failed
 /// login.
 /// </summary>
 int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);

 int Generic(Object pDataIN, out Object pDataOUT);
 System.DateTime BuscarFechaServidor();
 void ActualizarSalidas(string pStCodProg);
 void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
 int GenerarRMT(Object pDataIN);
 void AsignaEmpresa(Object pDataIN);
 int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
        int ExecFunction(string FunctionName, object pDataIn, out Object pDataOut, out string pStError);




    }


    /// <summary>
    /// AutoDual generates a dual class interface for the public members, so COM clients can also
    /// bind to the Midas.IAppServer methods through this class.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("EF0B1720-FE20-47C0-8529-3801CFFB0259"), ProgId("KNmRalrenexBD.KNmRalrenex")]
    public class KNmRalrenex : IKNmRalrenex, Midas.IAppServer, System.IDisposable
    {
        /// <summary>
        /// The current WCF channel. It is null until Set_Appserver runs and is replaced each time
        /// the server is reinitialised.
        /// </summary>
        private ServiceReference.IKNmRalrenexWCF com;
        /// <summary>
        /// The last login input given to ProgramLogin, which InicializaServer replays after a
        /// reconnect.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// Receives the output of a replayed login, and only InicializaServer writes it.
        /// </summary>
        private Object g_data_out;
        /// <summary>
        /// The error text from a replayed login, used as the COMException message when that login
        /// returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// This field and the next one hold the arguments of the last Set_Appserver call, so
        /// InicializaServer can rebuild the same channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        /// <summary>
        /// Appended after the exception type name. Some methods insert two spaces between them and
        /// others insert none, for example "System.TimeoutException" followed directly by the
        /// message.
        /// </summary>
        private const string InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";


        /// <summary>
        /// Leaves com null, so any call before Set_Appserver throws a NullReferenceException inside
        /// the try, which becomes a COMException.
        /// </summary>
        public KNmRalrenex() {
        
        }
        #region "Controlador de Errores"

     
        /// <summary>
        /// Rebuilds the channel and logs in again with the stored values. ProgramLogin returns 0
        /// rather than throwing on communication errors or timeouts, so this method throws only
        /// when the server itself answers 1.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            // Also rewrites g_data_in with the same stored value.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        #endregion
        #region "Implementacion AppServer"

        /// <summary>
        /// Each call builds a new channel and aborts the previous one, which may already have
        /// faulted after a lost connection.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // The new channel is built before the old one is aborted, so if construction throws,
            // com still refers to the previous channel.
            var discoveryTools = new ServiceWrapper<ServiceReference.IKNmRalrenexWCF>(valueA, valueB);
            // WCF client proxies implement IClientChannel, which makes this cast valid for a
            // channel built by the wrapper.
            if (com != null) ((System.ServiceModel.IClientChannel)com).Abort();
            com = discoveryTools.Channel;
        }
      
        void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        #endregion

        #region "Implementacion Midas"

        /// <summary>
        /// Forwards one update call. On a communication error or timeout it reconnects and retries
        /// exactly once, and the retry runs outside the try, so a second failure propagates
        /// unwrapped.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // The FaultException catch must stay before the CommunicationException catch, because
            // FaultException derives from it and would otherwise trigger a reconnect instead of
            // reporting the server's message.
            try
            {


                object val = com.AS_ApplyUpdates(ProviderName, Delta,
                    MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop marshals as a null
                // variant rather than an empty one.
                if (val == null) return DBNull.Value;
                else return val;
            }
            // Isolate specific exception types
            catch (System.ServiceModel.FaultException e)
            {
                // Translate and throw COM exception!
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                object val = com.AS_ApplyUpdates(ProviderName, Delta,
                    MaxErrors, out ErrorCount, ref OwnerData);
                if (val == null) return DBNull.Value;
                else return val;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object val = com.AS_ApplyUpdates(ProviderName, Delta,
                    MaxErrors, out ErrorCount, ref OwnerData);

                if (val == null) return DBNull.Value;
                else return val;

            }
            catch (Exception e)
            {
                // The type name and message are joined with no separator.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Normalises COM-side parameters into the object[] the WCF contract needs, then forwards.
        /// Communication errors and timeouts both trigger one reconnect and retry.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut,
          int Options, string CommandText, ref Object Params,
          ref Object OwnerData)
        {
            // A null command text becomes an empty string before it is sent.
            if (CommandText == null)
                CommandText = "";
            // A DBNull parameter becomes an empty string, and the else branch below then wraps it
            // as {""}.
            if (Params is System.DBNull)
                Params = "";

            object[] Param_Value;
            // An array passes through unchanged. Any other single value is wrapped, so Params = 5
            // becomes {5}.
            if (Params is Object[] && !(Params is System.DBNull))
                Param_Value = (object[])Params;
            else
            {
                Param_Value = new object[1];
                Param_Value[0] = Params;
            }

            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut,
                  Options, CommandText, ref Param_Value, ref OwnerData);
                // The caller's ref Params is reset to an empty string, and the server's updated
                // Param_Value is not copied back.
                Params = "";
                return result;
            }
            // Isolate specific exception types
            catch (System.ServiceModel.FaultException e)
            {
                // Translate and throw COM exception!
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Reconnects with the stored login and reissues the same request with the same
                // normalised parameters.
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut,
                  Options, CommandText, ref Param_Value, ref OwnerData);
                Params = "";
                return result;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut,
                  Options, CommandText, ref Param_Value, ref OwnerData);
                Params = "";
                return result;

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
 
        

        /// <summary>
        /// DBNull data becomes {""}. Any other value is cast to object[] outside the try, so a
        /// non-array throws InvalidCastException directly, and null passes through as a null array.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            Object[] Param_Value;

            if (!(Data is System.DBNull))
                Param_Value = (Object[])Data;
            else {
                Param_Value = new object[1];
                Param_Value[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, Param_Value);
            }
            // Isolate specific exception types
            catch (System.ServiceModel.FaultException e)
            {
                // Translate and throw COM exception!
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Only communication errors are retried here. A timeout is reported with the
                // inactivity message.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Param_Value);

            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + InactivityMessage);

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Retries once after a communication error, while a timeout becomes a COMException with
        /// the inactivity message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {

                return com.AS_GetProviderNames();
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Follows the same retry rule as AS_GetProviderNames: retry on a communication error,
        /// report on a timeout.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {

            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Follows the same retry rule as AS_GetProviderNames, and OwnerData is passed by ref so
        /// the server's update reaches the caller.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row,
          int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType,
                    ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType,
                    ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        /// <summary>
        /// Never reconnects. A communication error is reported with only its own message, and a
        /// timeout with the inactivity message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params,
          ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                // Translate and throw COM exception!
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion "Midas"
        #region "Implementacion Interfaz"

        /// <summary>
        /// Stores the input before calling the server, so a later reconnect replays it even if this
        /// login fails.
        /// </summary>
        public int ProgramLogin(Object p_data_in, out Object p_data_out,
              out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // A non-array input throws InvalidCastException, which the last catch turns into a
                // COMException carrying only the message.
                Object[] auxdata = (Object[])p_data_in;
                Object[] pDataOut_aux;
                int rv = com.ProgramLogin(auxdata, out pDataOut_aux,  out p_txtError);
                p_data_out = pDataOut_aux;
                return rv;
            }
            catch (System.ServiceModel.FaultException e)
            {
                // Translate and throw COM exception!
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Communication errors and timeouts do not throw. They return 0, put the boxed
                // integer 0 in p_data_out, and put the exception text in p_txtError.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }

            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }
        /// <summary>
        /// DBNull input is sent as {""}. Never reconnects, and both communication errors and
        /// timeouts report the inactivity message.
        /// </summary>
        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] auxdata;
            if (pDataIN is System.DBNull)
            {
                auxdata = new object[1];
                auxdata[0] = "";
            }
            else
            {
                // The cast runs outside the try, so a non-array input throws InvalidCastException
                // without being turned into a COMException.
                auxdata = (Object[])pDataIN;
            }

            try
            {
                Object[] pDataOut_aux;
                int rv = com.Generic(auxdata, out pDataOut_aux);
                pDataOUT = pDataOut_aux;
                return rv;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + InactivityMessage);
            }

            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
      
        /// <summary>
        /// Never reconnects. Every non-fault error reports the exception type, two spaces, then a
        /// message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Forwards the code with no local checks, using the same error translation as
        /// BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }
        /// <summary>
        /// The array cast runs inside the try, so a non-array input becomes a COMException, and the
        /// server's array is handed back through pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua,
               string pStCodUsua, out Object pDataOUT)
        {
            /*Busca los arreglos del los programas, dependiento del 
            * Tipo de Usuario y del Programador, si es un APP o un Desktop*/
            try
            {
                Object[] auxdata = (Object[])pArrPrograma;
                Object[] pDataOut_aux;
                com.BuscarPathProgramaArreglo(auxdata, pStParams, pStTipUsua, pStCodUsua, out pDataOut_aux);
                pDataOUT = pDataOut_aux;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }
 
        /// <summary>
        /// Returns the server's integer result unchanged, and a non-array input becomes a
        /// COMException.
        /// </summary>
        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                object[] auxdata = (Object[])pDataIN;
                return com.GenerarRMT(auxdata);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// Has no result. A failure reaches the caller only as a COMException.
        /// </summary>
        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                object[] auxdata = (Object[])pDataIN;
                com.AsignaEmpresa(auxdata);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Like ProgramLogin, passes through the server's code, output array and error text.
        /// Communication errors and timeouts trigger one reconnect and retry.
        /// </summary>
        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
        {
            try
            {
                Object[] pDataOut_aux;
                object[] auxdata = (Object[])pDataIN;
                int rv = com.EjecutarSQL(auxdata, out pDataOut_aux, out pStError);
                pDataOUT = pDataOut_aux;
                return rv;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                Object[] pDataOut_aux;
                // The input is cast again because the copy made inside the try is out of scope in
                // the catch block.
                object[] auxdata = (Object[])pDataIN;
                int rv = com.EjecutarSQL(auxdata, out pDataOut_aux, out pStError);
                pDataOUT = pDataOut_aux;
                return rv;
            }
            catch (System.TimeoutException e)
            {
                InicializaServer();
                Object[] pDataOut_aux;
                object[] auxdata = (Object[])pDataIN;
                int rv = com.EjecutarSQL(auxdata, out pDataOut_aux, out pStError);
                pDataOUT = pDataOut_aux;
                return rv;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Sends the function name and argument array to the server. Never reconnects, and
        /// communication errors and timeouts report the inactivity message.
        /// </summary>
        public int ExecFunction(string FunctionName, object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] auxdata = (Object[])pDataIn;
                Object[] pDataOut_aux;
                int rv = com.ExecFunction(FunctionName, auxdata, out pDataOut_aux, out pStError);
                pDataOut = pDataOut_aux;
                return rv;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion "Implementacion interfaz"

        #region IDisposable Members
        /// <summary>
        /// Close on a faulted channel throws, so a faulted channel is aborted instead. Only the
        /// current channel is open here, since Set_Appserver aborts the ones it replaces.
        /// </summary>
        public void Dispose()
        {
            // If Set_Appserver was never called there is no channel, and nothing is released.
            if (com != null)
            {
                var channel = (System.ServiceModel.IClientChannel)com;
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                {

                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }


            }


        }

        #endregion "IDisposable"
    }
}
