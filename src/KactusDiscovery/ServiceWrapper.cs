using System.ServiceModel;

namespace KactusDiscovery
{
	// Canal WCF hacia el servidor de aplicaciones Kactus (host y puerto).
	// El contrato exige sesiones, por eso NetTcpBinding; la ruta es el nombre del contrato.
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		public ServiceWrapper(string pStServidor, string pStPuerto)
		{
			NetTcpBinding pBinding = new NetTcpBinding(SecurityMode.None);
			EndpointAddress pDireccion = new EndpointAddress("net.tcp://" + pStServidor + ":" + pStPuerto + "/" + typeof(T).Name);
			Channel = new ChannelFactory<T>(pBinding, pDireccion).CreateChannel();
		}
	}
}
