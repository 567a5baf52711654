/*
 * Declares the COM-visible contract that clients bind to: a server and port setup call, a login,
 * and operations that pass variants, many of them returning an integer with an error text.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmLinomBD
{
	/// <summary>
	/// The fixed Guid is the identity COM clients compile against. Changing it, or reordering or
	/// changing members of this default dual interface, breaks clients already bound to it.
	/// </summary>
	[Guid("60ECB511-79D3-4582-98E0-88F80A0B601D"), ComVisible(true)]
	public interface IKNmLinom
	{
		void Set_Appserver(string pStServidor, string pStPuerto);

		int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
		int Generic(object pDataIN, out object pDataOUT);
		DateTime BuscarFechaServidor();
		void ActualizarSalidas(string pStCodProg);
		void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
		int GenerarRMT(object pDataIN);
		void AsignaEmpresa(object pDataIN);
		int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
		int Procesar(object pDataIn, out object pDataOut, out string pStError);
		int NuevasNovedades(object pDataIn, out object pDataOut, out string pStError);
		int BorrarSimulacion(object pDataIn, out object pDataOut, out string pStError);
		int Progreso(object pDataIn, out object pDataOut, out string pStError);
		int AsignarLotes(object pDataIn, out object pDataOut, out string pStError);
		int ExecRemoteFunction(string FunctionName, object pDataIn, out object pDataOut, out string pStError);
	}
}
