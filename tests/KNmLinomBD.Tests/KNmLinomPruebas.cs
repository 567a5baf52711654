using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using KNmLinomBD;
using ServidorKactus;
using Xunit;

namespace KNmLinomBD.Tests
{
	// Cada prueba abre el stand-in del servidor Kactus en un puerto libre de loopback y llama a KNmLinom como el cliente Delphi.
	public class KNmLinomPruebas : IDisposable
	{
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
			TcpListener pEscucha = new TcpListener(IPAddress.Loopback, 0);
			pEscucha.Start();
			int _puerto = ((IPEndPoint)pEscucha.LocalEndpoint).Port;
			pEscucha.Stop();
			return _puerto.ToString();
		}

		private int Login(string pUsuario, out object pDataOut, out string pStError)
		{
			g_servidor.Set_Appserver("127.0.0.1", g_puerto);
			return g_servidor.ProgramLogin(new object[] { pUsuario, "clave" }, out pDataOut, out pStError);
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
	}
}
