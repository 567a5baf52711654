// Stand-in del servidor de aplicaciones Kactus (el host detrás de IKNmLinomWCF), que no se reconstruye aquí.
// No es un servidor de nómina: sin base de datos ni reglas de nómina. Cada operación responde con lo que
// recibió, marcado con la operación, el usuario y la empresa de la sesión. Las respuestas de tipo object
// van como texto: el ServiceKnownType(object[]) de la operación no alcanza al valor de retorno en Mono; y Mono
// solo envía el mensaje de una FaultException con IncludeExceptionDetailInFaults.
using System;
using System.Threading;
using System.ServiceModel;
using KNmLinomBD.ServiceReference;

namespace ServidorKactus
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class Servidor : IKNmLinomWCF
	{
		private object g_usuario;
		private object g_empresa;

		public static ServiceHost Abrir(int pPuerto)
		{
			ServiceHost pHost = new ServiceHost(typeof(Servidor));
			pHost.AddServiceEndpoint(typeof(IKNmLinomWCF), new NetTcpBinding(SecurityMode.None),
				"net.tcp://127.0.0.1:" + pPuerto + "/" + typeof(IKNmLinomWCF).Name);
			pHost.Open();
			return pHost;
		}

		public static void Main(string[] pArgs)
		{
			Abrir(int.Parse(pArgs[0]));
			Console.WriteLine("Servidor Kactus (stand-in) escuchando en el puerto " + pArgs[0]);
			Thread.Sleep(Timeout.Infinite);
		}

		private object[] Marca(string pOperacion, object pRecibido)
		{
			if (g_usuario == null)
			{
				throw new FaultException(pOperacion + ": la sesión no ha hecho ProgramLogin");
			}
			return new object[] { pOperacion, g_usuario, g_empresa, pRecibido };
		}

		private string MarcaTexto(string pOperacion, params object[] pRecibido)
		{
			return Texto(Marca(pOperacion, Texto(pRecibido)));
		}

		private static string Texto(object[] pDatos)
		{
			return string.Join("|", Array.ConvertAll<object, string>(pDatos, _dato => _dato == null ? "null" : _dato.ToString()));
		}

		private int Responde(string pOperacion, object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			pDataOut = Marca(pOperacion, pDataIn);
			pStError = "";
			return pDataIn.Length;
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			if (string.IsNullOrEmpty(pDataIN[0] as string))
			{
				pDataOUT = null;
				pStError = "Usuario vacío";
				return 1;
			}
			g_usuario = pDataIN[0];
			pDataOUT = Marca("ProgramLogin", pDataIN);
			pStError = "";
			return 0;
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			OwnerData = MarcaTexto("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			RecsOut = Params.Length;
			return MarcaTexto("AS_GetRecords", ProviderName, Count, Options, CommandText, Texto(Params), OwnerData);
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			return MarcaTexto("AS_DataRequest", ProviderName, Texto(Data));
		}

		public object AS_GetProviderNames()
		{
			return MarcaTexto("AS_GetProviderNames");
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			return MarcaTexto("AS_GetParams", ProviderName, OwnerData);
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			return MarcaTexto("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			OwnerData = MarcaTexto("AS_Execute", ProviderName, CommandText, Params, OwnerData);
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			string _error;
			return Responde("Generic", pDataIN, out pDataOUT, out _error);
		}

		public DateTime BuscarFechaServidor()
		{
			Marca("BuscarFechaServidor", null);
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Marca("ActualizarSalidas", pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			pDataOUT = Marca("BuscarPathProgramaArreglo", new object[] { pArrPrograma, pStParams, pStTipUsua, pStCodUsua });
		}

		public int GenerarRMT(object[] pDataIN)
		{
			Marca("GenerarRMT", pDataIN);
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			Marca("AsignaEmpresa", pDataIN);
			g_empresa = pDataIN[0];
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			return Responde("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
		}

		public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			return Responde("Procesar", pDataIn, out pDataOut, out pStError);
		}

		public int NuevasNovedades(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			return Responde("NuevasNovedades", pDataIn, out pDataOut, out pStError);
		}

		public int BorrarSimulacion(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			return Responde("BorrarSimulacion", pDataIn, out pDataOut, out pStError);
		}

		public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			return Responde("Progreso", pDataIn, out pDataOut, out pStError);
		}

		public int AsignarLotes(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			return Responde("AsignarLotes", pDataIn, out pDataOut, out pStError);
		}

		public int ExecRemoteFunction(string FunctionName, object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			return Responde(FunctionName, pDataIn, out pDataOut, out pStError);
		}
	}
}
