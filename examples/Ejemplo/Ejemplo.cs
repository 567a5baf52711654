// Ejemplo: hace la parte del cliente Delphi. Uso: Ejemplo.exe <host> <puerto> <usuario>
using System;
using KNmLinomBD;

namespace Ejemplo
{
	public static class Ejemplo
	{
		public static void Main(string[] pArgs)
		{
			using (KNmLinom pServidor = new KNmLinom())
			{
				// Host and port come first and the user third. Fewer than three arguments throw
				// IndexOutOfRangeException.
				pServidor.Set_Appserver(pArgs[0], pArgs[1]);

				object pDataOut;
				string pStError;
				// ProgramLogin comes first so the later calls run in a logged-in session.
				int _result = pServidor.ProgramLogin(new object[] { pArgs[2] }, out pDataOut, out pStError);
				Console.WriteLine("ProgramLogin: " + _result + " " + Texto(pDataOut) + " " + pStError);

				int pRecsOut;
				// DBNull.Value is the empty Params value. It is passed by ref, so the call may
				// return it changed.
				object pParams = DBNull.Value;
				object pOwnerData = null;
				object pRegistros = pServidor.AS_GetRecords("dspEmpleados", -1, out pRecsOut, 0, null, ref pParams, ref pOwnerData);
				Console.WriteLine("AS_GetRecords: " + Texto(pRegistros));

				_result = pServidor.Procesar(new object[] { "NOMINA", 1 }, out pDataOut, out pStError);
				Console.WriteLine("Procesar: " + _result + " " + Texto(pDataOut) + " " + pStError);
			}
		}

		/// <summary>
		/// Object arrays print recursively in brackets, so { "a", new object[] { 1 } } gives "[a,
		/// [1]]". Any other value, null included, goes through Convert.ToString, and null gives "".
		/// </summary>
		private static string Texto(object pDato)
		{
			object[] pArreglo = pDato as object[];
			if (pArreglo == null)
			{
				return Convert.ToString(pDato);
			}
			return "[" + string.Join(", ", Array.ConvertAll(pArreglo, Texto)) + "]";
		}
	}
}
