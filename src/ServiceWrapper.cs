using System;
using System.ServiceModel;

namespace KactusDiscovery
{
	/// <summary>Crea el canal WCF (net.tcp, con sesión) hacia el servicio alojado en la ip y el puerto dados</summary>
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		/// <param name="ip">Ip del servidor donde esta el servicio</param>
		/// <param name="puerto">Puerto del servidor</param>
		public ServiceWrapper(String ip, String puerto)
		{
			EndpointAddress address = new EndpointAddress("net.tcp://" + ip + ":" + puerto + "/");
			Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
		}
	}
}
