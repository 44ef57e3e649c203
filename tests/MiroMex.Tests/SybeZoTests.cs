using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using MiroMex;
using Xunit;

namespace MiroMex.Tests
{
	public class SybeZoTests : IDisposable
	{
		readonly int port = FreePort();
		ServiceHost host;
		readonly SybeZo sybeZo = new SybeZo();

		public SybeZoTests()
		{
			host = AppServer.SybeZoService.Open(port);
			sybeZo.Set_Appserver("127.0.0.1", port.ToString());
		}

		public void Dispose()
		{
			host.Abort();
		}

		static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		int Login(string user, string password, out object dataOut, out string txtError)
		{
			return sybeZo.ProgramLogin(new object[] { user, password }, out dataOut, out txtError);
		}

		[Fact]
		public void ProgramLogin_AnswersTheUserOrTheServersError()
		{
			object dataOut;
			string txtError;
			Assert.Equal(0, Login("marta", "clave", out dataOut, out txtError));
			object[] user = Assert.IsType<object[]>(dataOut);
			Assert.Equal("MARTA", user[0]);
			Assert.IsType<int>(user[1]);

			Assert.Equal(1, Login("marta", "", out dataOut, out txtError));
			Assert.Equal("El usuario o la contraseña están vacíos", txtError);
		}
	}
}
