/*
 * Exposes a WCF client to COM callers. Set_Appserver stores the server and port and opens the
 * channel. The other public methods forward their arguments to that channel, casting variant
 * inputs to object arrays where the contract needs them, and turn WCF failures into a COMException
 * or an error return. ProgramLogin keeps its input so InicializaServer can open a fresh channel
 * and replay that login. The AS_ methods other than AS_Execute, plus EjecutarSQL and Progreso, use
 * this to retry once after a CommunicationException, and some also after a TimeoutException; the
 * rest report failures at once. Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;
using System.ServiceModel;
using KNmLinomBD.ServiceReference;

namespace KNmLinomBD
{
	/// <summary>
	/// AutoDual also exposes the class's own public members to COM clients, and the ProgId lets
	/// late-bound callers create it by name.
	/// </summary>
	[Guid("3E15661C-731F-43D5-BC61-3AC04B26F219"), ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), ProgId("KNmLinomBD.KNmLinom")]
    public class KNmLinom : IKNmLinom, Midas.IAppServer, IDisposable
    {
		/// <summary>
		/// Channel to the service. It is null until Set_Appserver runs, so an earlier call fails
		/// with a NullReferenceException that each method's general catch turns into a
		/// COMException.
		/// </summary>
		private IKNmLinomWCF com;
		/// <summary>
		/// Fixed notice placed after the exception type name in the COMException raised for many
		/// communication and timeout failures that are not retried.
		/// </summary>
		private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last input given to ProgramLogin, kept so InicializaServer can log in again with it.
        /// g_data_out and g_Txterror only receive the outputs of that replayed login.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Server and port from the last Set_Appserver call, reused by InicializaServer to open a
        /// fresh channel.
        /// </summary>
        private string g_Servidor;
        private string g_Puerto;

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) 
			{
				try
				{
					object result = com.AS_ApplyUpdates(ProviderName, Delta , MaxErrors, out ErrorCount, ref OwnerData );
					// A null result becomes DBNull.Value, which reaches COM callers as a Null
					// variant rather than an Empty one.
					if (result == null) 
					{
						return System.DBNull.Value;
					}
				
					return result;
				}
				catch (FaultException _Ex) 
				{
					// FaultException derives from CommunicationException, so it must be caught
					// first. A fault raised by the service passes its message through without any
					// reconnect.
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					// Any other communication failure rebuilds the channel, logs in again and
					// repeats the call once. An exception from this retry is thrown inside the
					// catch block, so it leaves the method without COMException wrapping.
					InicializaServer();
					object result = com.AS_ApplyUpdates(ProviderName, Delta , MaxErrors, out ErrorCount, ref OwnerData );
					if (result == null) 
					{
						return System.DBNull.Value;
					}

					return result;
				}
				catch(TimeoutException _Ex)
				{
					// A timeout gets the same single reconnect and retry.
					InicializaServer();
					object result = com.AS_ApplyUpdates(ProviderName, Delta , MaxErrors, out ErrorCount, ref OwnerData );
					if (result == null)
					{
						return System.DBNull.Value;
					}

					return result;
				}
				catch(Exception _Ex) 
				{
					throw new COMException( _Ex.GetType().FullName + _Ex.Message );
				}

		}

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData) 
			{
				// Null CommandText and DBNull Params are replaced with "" first, so the service
				// never receives null or DBNull for them.
				if (CommandText == null)
				{
					CommandText = "";
				}
				if (Params is System.DBNull)
				{
					Params = "";
				}
				
				// The contract needs an object[]. An array passes through as is, and any other
				// value is wrapped in a one-element array: Params = 7 gives {7}, DBNull gives {""}
				// and null gives {null}.
				object[] lsparams;
				if (Params is object[] && !(Params is System.DBNull))
				{
					lsparams = (object[])Params;
				}
				else
				{
					lsparams = new object[1];
					lsparams[0] = Params;
				}

				try
				{	
					// Changes the service makes to lsparams are not copied back; Params is reset
					// to "" instead. RecsOut and OwnerData do flow back to the caller.
					object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lsparams, ref OwnerData);
					Params = "";
					return result;
				}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					InicializaServer();
					object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lsparams, ref OwnerData);
					Params = "";
					return result;
				}
				catch(TimeoutException _Ex)
				{
					InicializaServer();
					object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lsparams, ref OwnerData);
					Params = "";
					return result;
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + _Ex.Message);
				}

			}

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] lsparams;
            // This conversion runs outside the try. A Data that is neither DBNull nor an object[]
            // raises InvalidCastException unwrapped, while a null Data is sent as a null array.
            if (!(Data is System.DBNull))
            {
                lsparams = (object[])Data;
            }
            else
            {
                lsparams = new object[1];
                lsparams[0] = "";
            }
			try
			{
            return com.AS_DataRequest(ProviderName, lsparams);
			}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					// Only communication failures are retried here. A timeout is reported with the
					// notice in Message.
					InicializaServer();
					return com.AS_DataRequest(ProviderName, lsparams);
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException( _Ex.GetType().FullName + Message);
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + _Ex.Message);
				}
        }

        public object AS_GetProviderNames()
        {
			try
			{
				return com.AS_GetProviderNames();
			}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					InicializaServer();
					return com.AS_GetProviderNames();
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException( _Ex.GetType().FullName + Message );
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + _Ex.Message);
				}

		}

		public object AS_GetParams(string ProviderName, ref object OwnerData) 
			{
				try
				{
					return com.AS_GetParams(ProviderName, ref OwnerData);
				}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					InicializaServer();
					return com.AS_GetParams(ProviderName, ref OwnerData);
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + Message );
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + _Ex.Message);
				}

				
			}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
			{
				try
				{
					return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

				}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					InicializaServer();
					return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + Message);
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + _Ex.Message);
				}
			}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) 
			{
				try
				{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

				}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					// Unlike the other AS_ methods, a communication failure here is not retried;
					// it is reported with the exception's own message.
					throw new COMException(_CEx.Message);
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + Message);
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + _Ex.Message);
				}

			}

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError) 
			{
				try
				{ 
					// The input is saved before the cast and the call, so a later InicializaServer
					// replays it even if this attempt fails.
					g_data_in = p_data_in;
				object[] lsparams = (object[])p_data_in;
				
				object[] result;
				 int  _result = com.ProgramLogin(pDataIN:lsparams, pDataOUT: out result, pStError: out p_txtError);
				p_data_out = result;
				return _result;
				}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					// Communication failures and timeouts do not throw. The method returns 0, with
					// a boxed 0 in p_data_out and the exception message in p_txtError.
					p_data_out = 0;
					p_txtError = _CEx.Message;
					return 0;
				}
				catch(TimeoutException _Ex)
				{
					p_data_out = 0;
					p_txtError = _Ex.Message;
					return 0;
				}
				catch(Exception _Ex)
				{
					// Here other errors carry only their message, without the type name.
					throw new COMException(_Ex.Message);
				}
		   }

		public int Generic(object pDataIN, out object pDataOUT)
		   {
				object[] pDataIN1;
				// A DBNull input becomes {""}. Any other value is cast before the try, so a
				// non-array input raises InvalidCastException unwrapped.
				if (pDataIN is System.DBNull)
				{
					pDataIN1 = new object[1];
					pDataIN1[0] = "";
				}
				else
				{
					pDataIN1 = (object[])pDataIN;
				}
				
				try
				{	
					object[] psalida;
					int result = com.Generic(pDataIN: pDataIN1, pDataOUT: out psalida);
					pDataOUT = psalida;
					return result;
				}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					// Generic never reconnects: communication failures and timeouts both raise a
					// COMException carrying the notice in Message.
					throw new COMException( _CEx.GetType().FullName + Message);
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + Message);
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + _Ex.Message);
				}

			}

		public DateTime BuscarFechaServidor()
		   {
				try
				{
					return com.BuscarFechaServidor();
				}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					throw new COMException(_CEx.GetType().FullName + "  " + Message);
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + "  " + Message);
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + "  " + _Ex.Message);
				}
		   }

		public void ActualizarSalidas(string pStCodProg)
		   {
			   try
			   {
					// No reconnect here. com is only replaced by Set_Appserver, either directly or
					// through InicializaServer.
					com.ActualizarSalidas(pStCodProg);
			   }
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					throw new COMException(_CEx.GetType().FullName + "  " + Message);
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + "  " + Message);
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + "  " + _Ex.Message);
				}
		   }

		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT ) 
		   {
			   try
			   {
					// pArrPrograma must be an object[]. Because the cast is inside the try, any
					// other value surfaces as a COMException naming InvalidCastException.
					object[] pArrPrograma1 = (object[])pArrPrograma;
	
					object[] pDataOUT1;
					com.BuscarPathProgramaArreglo(pArrPrograma1, pStParams, pStTipUsua, pStCodUsua, out pDataOUT1);
					pDataOUT = pDataOUT1;
			   }
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					throw new COMException(_CEx.GetType().FullName + "  " + Message);
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + "  " + Message);
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + "  " + _Ex.Message);
				}

		   }

		public int GenerarRMT(object pDataIN)
		   {
			   try
			   {
					// This cast and the ones in the methods below sit inside the try, so a
					// non-array input surfaces as a COMException naming InvalidCastException.
					object[] pDataIN1 = (object[])pDataIN;
	
					return com.GenerarRMT(pDataIN: pDataIN1);
			   }
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					throw new COMException( _CEx.GetType().FullName + "  " + Message);
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException( _Ex.GetType().FullName + "  " + Message);
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + "  " + _Ex.Message);
				}
		   }

		public void AsignaEmpresa(object pDataIN)
		   {
			   try
			   {
					object[] pDataIN1 = (object[])pDataIN;
	
					com.AsignaEmpresa(pDataIN: pDataIN1);
			   }
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					throw new COMException( _CEx.GetType().FullName + "  " + Message);
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException( _Ex.GetType().FullName + "  " + Message);
				}
				catch(Exception _Ex)
				{
					throw new COMException( _Ex.GetType().FullName + "  " + _Ex.Message);
				}
			   }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] pDataIN1;
            object[] pDataOUT1;
            int result;
			try
			{
            pDataIN1 = (object[])pDataIN;

            result = com.EjecutarSQL(pDataIN: pDataIN1, pDataOUT: out pDataOUT1, pStError: out pStError);
            pDataOUT = pDataOUT1;
            return result;
			}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					// Communication failures and timeouts both reconnect and retry once. pDataIN1
					// is assigned again because C# does not treat an assignment made in the try as
					// definite inside the catch.
					InicializaServer();
					pDataIN1 = (object[])pDataIN;
					result = com.EjecutarSQL(pDataIN: pDataIN1, pDataOUT: out pDataOUT1, pStError: out pStError);
					pDataOUT = pDataOUT1;
					return result;
				}
				catch(TimeoutException _Ex)
				{
					InicializaServer();
					pDataIN1 = (object[])pDataIN;
					result = com.EjecutarSQL(pDataIN: pDataIN1, pDataOUT: out pDataOUT1, pStError: out pStError);
					pDataOUT = pDataOUT1;
					return result;
				}
				catch(Exception _Ex)
				{
					throw new COMException( _Ex.GetType().FullName + "  " + _Ex.Message);
				}
        }

		public int Procesar(object pDataIn, out object pDataOut, out string pStError)
			{
				try
				{
					object[] _pDataIn = (object[])pDataIn;
			
					object[] _pOut;
					int _result = com.Procesar(pDataIn: _pDataIn, pDataOut: out _pOut, pStError: out pStError);
					pDataOut = _pOut;
					return _result;
				}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					// As in ProgramLogin, communication failures and timeouts return 0, with a
					// boxed 0 in pDataOut and the message in pStError, instead of throwing.
					pDataOut = 0;
					pStError = _CEx.Message;
					return 0;
				}
				catch(TimeoutException _Ex)
				{
					pDataOut = 0;
					pStError = _Ex.Message;
					return 0;
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + "  " + _Ex.Message);
				}
			}

		public int NuevasNovedades(object pDataIn, out object pDataOut, out string pStError)
			{
				try
				{
					object[] _pDataIn = (object[])pDataIn;
			
					object[] _pOut;
					int _result = com.NuevasNovedades(pDataIn: _pDataIn, pDataOut: out _pOut, pStError: out pStError);
					pDataOut = _pOut;
					return _result;
				}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					throw new COMException( _CEx.GetType().FullName + "  " + Message);
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException( _Ex.GetType().FullName + "  " + Message);
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + "  " + _Ex.Message);
				}
			}

		public int BorrarSimulacion(object pDataIn, out object pDataOut, out string pStError)
			{
				try
				{
					object[] _pDataIn = (object[])pDataIn;

					object[] _pOut;
					int _result = com.BorrarSimulacion(pDataIn: _pDataIn, pDataOut: out _pOut, pStError: out pStError);
					pDataOut = _pOut;
					return _result;
				}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					throw new COMException( _CEx.GetType().FullName + "  " + Message);
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException( _Ex.GetType().FullName + "  " + Message);
				}
				catch(Exception _Ex)
				{
					throw new COMException( _Ex.GetType().FullName + "  " + _Ex.Message);
				}
			}

		public int Progreso(object pDataIn, out object pDataOut, out string pStError)
		   {
			   object[] _pDataIn;
			   object[] _pOut;
			   int _result;
				try
				{
					_pDataIn = (object[])pDataIn;
			
					_result = com.Progreso(pDataIn: _pDataIn, pDataOut: out _pOut, pStError: out pStError);
					pDataOut = _pOut;
					return _result;
				}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					// The same single reconnect and retry as EjecutarSQL, for both communication
					// failures and timeouts.
					InicializaServer();
					_pDataIn = (object[])pDataIn;
					_result = com.Progreso(pDataIn: _pDataIn, pDataOut: out _pOut, pStError: out pStError);
					pDataOut = _pOut;
					return _result;
				}
				catch(TimeoutException _Ex)
				{
					InicializaServer();
					_pDataIn = (object[])pDataIn;
					_result = com.Progreso(pDataIn: _pDataIn, pDataOut: out _pOut, pStError: out pStError);
					pDataOut = _pOut;
					return _result;
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + "  " + _Ex.Message);
				}
		   }

		public int AsignarLotes(object pDataIn, out object pDataOut, out string pStError)
			{
				try
				{
					object[] _pDataIn = (object[])pDataIn;

					object[] _pOut;
					int _result = com.AsignarLotes(pDataIn: _pDataIn, pDataOut: out _pOut, pStError: out pStError);
					pDataOut = _pOut;
					return _result;
				}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					throw new COMException( _CEx.GetType().FullName + "  " + Message);
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException( _Ex.GetType().FullName + "  " + Message);
				}
				catch(Exception _Ex)
				{
					throw new COMException(_Ex.GetType().FullName + "  " + _Ex.Message);
				}
			}

		public int ExecRemoteFunction(string FunctionName, object pDataIn, out object pDataOut, out string pStError)
			{
				try
				{
					object[] _pDataIn = (object[])pDataIn;

					object[] _pOut;
					int _result = com.ExecRemoteFunction(FunctionName, pDataIn: _pDataIn, pDataOut: out _pOut, pStError: out pStError);
					pDataOut = _pOut;
					return _result;
				}
				catch(FaultException _Ex)
				{
					throw new COMException(_Ex.Message);
				}
				catch(CommunicationException _CEx)
				{
					throw new COMException(_CEx.GetType().FullName + "  " + Message);
				}
				catch(TimeoutException _Ex)
				{
					throw new COMException( _Ex.GetType().FullName + "  " + Message);
				}
				catch(Exception _Ex)
				{
					throw new COMException( _Ex.GetType().FullName + "  " + _Ex.Message);
				}
			}

       /// <summary>
       /// Opens a new channel from the stored server and port, and so a new session, since the
       /// contract requires sessions. The last login is then replayed on it before the caller
       /// retries its request. If ProgramLogin was never called, g_data_in is null and that null is
       /// sent. Only a login result of 1 throws. The 0 that ProgramLogin returns on a communication
       /// failure or timeout lets the retry go ahead.
       /// </summary>
       private void InicializaServer()
        {
            Set_Appserver(g_Servidor, g_Puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Must run before any other method because it creates com. Each call stores the server and
        /// port for reconnects and replaces com with the channel that ServiceWrapper builds for
        /// them.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_Servidor = pStServidor;
            g_Puerto = pStPuerto;
            com = new ServiceWrapper<IKNmLinomWCF>(pStServidor, pStPuerto).Channel;
        }

        private void OnChannelFaulted(Object sender, System.EventArgs e)
        {
        }

		public void Dispose()
		{
			if (com != null)
			{
				// A faulted channel is aborted because Close on a faulted WCF channel throws; any
				// other state is closed normally. com keeps its reference afterwards, so only a
				// new Set_Appserver call gives this object a working channel.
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
	}
}
