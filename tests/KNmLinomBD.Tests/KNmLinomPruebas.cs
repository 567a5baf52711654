/*
 * Exercises KNmLinom end to end against Servidor, which answers each call with the operation name,
 * the session's user and company, and what it received. xUnit builds a new instance per test, so
 * each test gets its own free loopback port, its own host opened in the constructor and its own
 * KNmLinom, and Dispose frees both. Most tests log in first through Conectado, since Servidor
 * rejects calls from a session without ProgramLogin. They then compare the echoed arrays or
 * "|"-joined strings with what was sent. Reinicia and the closed-host cases check what the client
 * does when the server session or the server itself goes away.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmLinomBD;
using ServidorKactus;
using Xunit;

namespace KNmLinomBD.Tests
{
	// Cada prueba abre el stand-in del servidor Kactus en un puerto libre de loopback y llama a KNmLinom como el cliente Delphi.
	public class KNmLinomPruebas : IDisposable
	{
		/// <summary>
		/// Field initializers run before the constructor body, so the port is already chosen when
		/// the constructor opens the host on it.
		/// </summary>
		private readonly string g_puerto = PuertoLibre();
		private ServiceHost g_host;
		private readonly KNmLinom g_servidor = new KNmLinom();

		public KNmLinomPruebas()
		{
			g_host = Servidor.Abrir(int.Parse(g_puerto));
		}

		public void Dispose()
		{
			g_servidor.Dispose();
			g_host.Close();
		}

		private static string PuertoLibre()
		{
			// Port 0 makes the OS pick a free port. The listener is stopped right away so
			// Servidor.Abrir can bind the same number.
			TcpListener pEscucha = new TcpListener(IPAddress.Loopback, 0);
			pEscucha.Start();
			int _puerto = ((IPEndPoint)pEscucha.LocalEndpoint).Port;
			pEscucha.Stop();
			return _puerto.ToString();
		}

		/// <summary>
		/// Takes and returns object rather than object[], so KNmLinom methods such as EjecutarSQL
		/// and Procesar convert straight to it as method groups. Out parameters must match exactly,
		/// so this also fixes their signature.
		/// </summary>
		private delegate int Llamada(object pDataIn, out object pDataOut, out string pStError);

		/// <summary>
		/// Sets the endpoint again on every login and sends the user plus "clave". Servidor stores
		/// only the first element as the session user.
		/// </summary>
		private int Login(string pUsuario, out object pDataOut, out string pStError)
		{
			g_servidor.Set_Appserver("127.0.0.1", g_puerto);
			return g_servidor.ProgramLogin(new object[] { pUsuario, "clave" }, out pDataOut, out pStError);
		}

		/// <summary>
		/// Asserts the login result, so a later failure in a test cannot come from a missing
		/// session.
		/// </summary>
		private KNmLinom Conectado()
		{
			object pDataOut;
			string pStError;
			Assert.Equal(0, Login("admin", out pDataOut, out pStError));
			return g_servidor;
		}

		/// <summary>
		/// Servidor keeps user and company per session, so the reopened host on the same port has
		/// no login for the client's existing session.
		/// </summary>
		private void Reinicia()
		{
			g_host.Close();
			g_host = Servidor.Abrir(int.Parse(g_puerto));
		}

		/// <summary>
		/// Sends { "a", 7 }. The return is 2, the input length. The out data is the operation,
		/// "admin", a null company (AsignaEmpresa not called) and the input array echoed back.
		/// </summary>
		private static void Responde(string pOperacion, Llamada pLlamada)
		{
			object pDataOut;
			string pStError;
			Assert.Equal(2, pLlamada(new object[] { "a", 7 }, out pDataOut, out pStError));
			Assert.Equal(new object[] { pOperacion, "admin", null, new object[] { "a", 7 } }, (object[])pDataOut);
			Assert.Equal("", pStError);
		}

		[Fact]
		public void ConectaEIniciaSesion()
		{
			object pDataOut;
			string pStError;
			Assert.Equal(0, Login("admin", out pDataOut, out pStError));
			Assert.Equal(new object[] { "ProgramLogin", "admin", null, new object[] { "admin", "clave" } }, (object[])pDataOut);
			Assert.Equal("", pStError);
		}

		[Fact]
		public void IniciaSesionSinServidorOConUsuarioVacio()
		{
			object pDataOut;
			string pStError;
			Assert.Equal(1, Login("", out pDataOut, out pStError));
			Assert.Equal("Usuario vacío", pStError);

			// With no server listening the client does not throw: the test expects result 0,
			// DataOut 0 and a non-empty error text. The host is then reopened so Dispose has one
			// to close.
			g_host.Close();
			Assert.Equal(0, g_servidor.ProgramLogin(new object[] { "admin" }, out pDataOut, out pStError));
			Assert.Equal(0, pDataOut);
			Assert.NotEmpty(pStError);
			g_host = Servidor.Abrir(int.Parse(g_puerto));
		}

		[Fact]
		public void LeePorUnProveedor()
		{
			KNmLinom pServidor = Conectado();
			int pRecsOut;
			object pParams = new object[] { "p1", "p2" };
			object pOwnerData = "o";
			// Servidor joins every field with "|" and prints a null company as "null". The Params
			// array { "p1", "p2" } is first joined on its own, giving "p1|p2". RecsOut is the
			// Params length, 2, and pParams is expected back as "", not the array sent.
			Assert.Equal("AS_GetRecords|admin|null|dspEmp|5|1|SELECT|p1|p2|o", pServidor.AS_GetRecords("dspEmp", 5, out pRecsOut, 1, "SELECT", ref pParams, ref pOwnerData));
			Assert.Equal(2, pRecsOut);
			Assert.Equal("", pParams);
			Assert.Equal("AS_GetParams|admin|null|dspEmp|o", pServidor.AS_GetParams("dspEmp", ref pOwnerData));
			Assert.Equal("AS_RowRequest|admin|null|dspEmp|fila|3|o", pServidor.AS_RowRequest("dspEmp", "fila", 3, ref pOwnerData));
			Assert.Equal("AS_DataRequest|admin|null|dspEmp|a|b", pServidor.AS_DataRequest("dspEmp", new object[] { "a", "b" }));
			Assert.Equal("AS_GetProviderNames|admin|null|", pServidor.AS_GetProviderNames());
		}

		[Fact]
		public void AS_GetRecordsNormalizaCommandTextYParams()
		{
			KNmLinom pServidor = Conectado();
			int pRecsOut;
			object pOwnerData = "o";
			object pParams = DBNull.Value;
			// A null CommandText arrives as "": Servidor would print a null as "null". DBNull
			// Params arrive as one empty element, so the trace is "...|0|0|" + "" + "|" + "" +
			// "|o" and RecsOut is 1.
			Assert.Equal("AS_GetRecords|admin|null|dspEmp|0|0|||o", pServidor.AS_GetRecords("dspEmp", 0, out pRecsOut, 0, null, ref pParams, ref pOwnerData));
			Assert.Equal(1, pRecsOut);
			pParams = "unico";
			// A single non-array value reaches the server wrapped in a one-element array, so
			// RecsOut is again 1.
			Assert.Equal("AS_GetRecords|admin|null|dspEmp|0|0||unico|o", pServidor.AS_GetRecords("dspEmp", 0, out pRecsOut, 0, "", ref pParams, ref pOwnerData));
			Assert.Equal(1, pRecsOut);
			Assert.Equal("", pParams);
		}

		[Fact]
		public void DBNullLlegaComoArregloVacio()
		{
			KNmLinom pServidor = Conectado();
			object pDataOut;
			// DBNull.Value reaches the server as { "" }, length 1, so Generic returns 1.
			Assert.Equal(1, pServidor.Generic(DBNull.Value, out pDataOut));
			Assert.Equal(new object[] { "Generic", "admin", null, new object[] { "" } }, (object[])pDataOut);
			Assert.Equal("AS_DataRequest|admin|null|dspEmp|", pServidor.AS_DataRequest("dspEmp", DBNull.Value));
		}

		[Fact]
		public void EscribePorUnProveedor()
		{
			KNmLinom pServidor = Conectado();
			int pErrorCount;
			object pOwnerData = "o";
			// Servidor returns null from AS_ApplyUpdates, and the client hands it back as
			// DBNull.Value. OwnerData returns as the echo string.
			Assert.Equal(DBNull.Value, pServidor.AS_ApplyUpdates("dspEmp", "delta", -1, out pErrorCount, ref pOwnerData));
			Assert.Equal(0, pErrorCount);
			Assert.Equal("AS_ApplyUpdates|admin|null|dspEmp|delta|-1|o", pOwnerData);
			object pParams = "p";
			pServidor.AS_Execute("dspEmp", "UPDATE", ref pParams, ref pOwnerData);
			// AS_Execute echoes the OwnerData it received, so the previous echo string is nested
			// at the end of the new one.
			Assert.Equal("AS_Execute|admin|null|dspEmp|UPDATE|p|AS_ApplyUpdates|admin|null|dspEmp|delta|-1|o", pOwnerData);
		}

		[Fact]
		public void PeticionGenerica()
		{
			KNmLinom pServidor = Conectado();
			// Generic has no error output, so the lambda sets pStError to "" to fit Llamada and
			// the helper's check.
			Responde("Generic", (object pDataIn, out object pDataOut, out string pStError) =>
			{
				pStError = "";
				return pServidor.Generic(pDataIn, out pDataOut);
			});
		}

		[Fact]
		public void FechaDelServidor()
		{
			// The call runs before both bounds are read, so the server time must lie between one
			// minute ago and the later DateTime.Now.
			Assert.InRange(Conectado().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now);
		}

		[Fact]
		public void ProgramasYSusRutas()
		{
			KNmLinom pServidor = Conectado();
			pServidor.ActualizarSalidas("KNMLIQUI");
			object pDataOut;
			pServidor.BuscarPathProgramaArreglo(new object[] { "KNMLIQUI" }, "par", "A", "admin", out pDataOut);
			Assert.Equal(new object[] { "BuscarPathProgramaArreglo", "admin", null, new object[] { new object[] { "KNMLIQUI" }, "par", "A", "admin" } }, (object[])pDataOut);
		}

		[Fact]
		public void EmpresaYRMT()
		{
			KNmLinom pServidor = Conectado();
			// After AsignaEmpresa the company fills the third field of every echo. GenerarRMT
			// returns the input length, 2.
			pServidor.AsignaEmpresa(new object[] { "EMP01" });
			Assert.Equal(2, pServidor.GenerarRMT(new object[] { "EMP01", 2026 }));
			Assert.Equal("AS_GetProviderNames|admin|EMP01|", pServidor.AS_GetProviderNames());
		}

		[Fact]
		public void EjecutaSQL()
		{
			Responde("EjecutarSQL", Conectado().EjecutarSQL);
		}

		[Fact]
		public void ProcesaLaNomina()
		{
			KNmLinom pServidor = Conectado();
			Responde("Procesar", pServidor.Procesar);
			Responde("NuevasNovedades", pServidor.NuevasNovedades);
			Responde("BorrarSimulacion", pServidor.BorrarSimulacion);
			Responde("Progreso", pServidor.Progreso);
			Responde("AsignarLotes", pServidor.AsignarLotes);
		}

		[Fact]
		public void FuncionRemota()
		{
			KNmLinom pServidor = Conectado();
			// ExecRemoteFunction echoes the function name as the operation, so the expected label
			// is "CalcularNeto".
			Responde("CalcularNeto", (object pDataIn, out object pDataOut, out string pStError) =>
				pServidor.ExecRemoteFunction("CalcularNeto", pDataIn, out pDataOut, out pStError));
		}

		[Fact]
		public void ReconectaTrasPerderLaSesion()
		{
			KNmLinom pServidor = Conectado();
			Reinicia();
			int pRecsOut;
			object pParams = "p";
			object pOwnerData = "o";
			// The restarted host has no user, yet the echo carries "admin". The client therefore
			// opened a new session and repeated the login before answering.
			Assert.Equal("AS_GetRecords|admin|null|dspEmp|0|0||p|o", pServidor.AS_GetRecords("dspEmp", 0, out pRecsOut, 0, "", ref pParams, ref pOwnerData));

			// After a second restart no recovery is expected: Generic must throw a COMException
			// with this message.
			Reinicia();
			object pDataOut;
			COMException _Ex = Assert.Throws<COMException>(() => pServidor.Generic(new object[] { "a" }, out pDataOut));
			Assert.Contains("El tiempo de inactividad ha sido superado", _Ex.Message);
		}

		[Fact]
		public void FallaDelServidorLlegaComoCOMException()
		{
			// The endpoint is set but no ProgramLogin is made. The FaultException text from
			// Servidor must arrive unchanged as the COMException message.
			g_servidor.Set_Appserver("127.0.0.1", g_puerto);
			object pDataOut;
			COMException _Ex = Assert.Throws<COMException>(() => g_servidor.Generic(new object[] { "a" }, out pDataOut));
			Assert.Equal("Generic: la sesión no ha hecho ProgramLogin", _Ex.Message);
		}

		[Fact]
		public void LiberaElCanal()
		{
			KNmLinom pServidor = Conectado();
			pServidor.Dispose();
			object pDataOut;
			// After Dispose the call fails as a COMException whose message names
			// ObjectDisposedException.
			Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => pServidor.Generic(new object[] { "a" }, out pDataOut)).Message);
		}
	}
}
