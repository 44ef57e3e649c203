using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using MiroMex;
using Xunit;

namespace MiroMex.Tests
{
	/// <summary>Drives SybeZo through ServiceWrapper and net.tcp against the stand-in application server.</summary>
	public class SybeZoTests : IDisposable
	{
		readonly int port = FreePort();
		/// <summary>
		/// The server's record lists are static and outlive hosts, so a new provider name per test
		/// keeps each test's packets apart.
		/// </summary>
		readonly string provider = "P" + Guid.NewGuid().ToString("N");
		ServiceHost host;
		readonly SybeZo sybeZo = new SybeZo();

		public SybeZoTests()
		{
			host = AppServer.SybeZoService.Open(port);
			sybeZo.Set_Appserver("127.0.0.1", port.ToString());
		}

		public void Dispose()
		{
			// Abort tears the host down without waiting for open sessions, and it also works after
			// a test has already aborted it.
			host.Abort();
		}

		static int FreePort()
		{
			// Port 0 lets the system pick an unused loopback port; the listener is stopped at once
			// so the host can bind that port.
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

		void Login()
		{
			object dataOut;
			string txtError;
			Assert.Equal(0, Login("marta", "clave", out dataOut, out txtError));
		}

		/// <summary>The server goes away and a new one takes its port.</summary>
		void RestartServer()
		{
			host.Abort();
			// The new host has no logged-in session, and the client's old session is gone.
			host = AppServer.SybeZoService.Open(port);
		}

		object GetRecords(out int recsOut, ref object parameters)
		{
			object ownerData = null;
			return sybeZo.AS_GetRecords(provider, -1, out recsOut, 0, "", ref parameters, ref ownerData);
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

		[Fact]
		public void AS_ApplyUpdates_PacketComesBackFromAS_GetRecords()
		{
			Login();
			int errorCount = -1, recsOut;
			object ownerData = "owner";
			// The server returns null here; the assertion expects SybeZo to hand DBNull.Value back
			// instead.
			Assert.Equal(DBNull.Value, sybeZo.AS_ApplyUpdates(provider, Encoding.UTF8.GetBytes("fila1;"), 0, out errorCount, ref ownerData));
			Assert.Equal(0, errorCount);
			// The server never assigns OwnerData in AS_ApplyUpdates, so the caller's value is
			// kept.
			Assert.Equal("owner", ownerData);
			sybeZo.AS_ApplyUpdates(provider, Encoding.UTF8.GetBytes("fila2;"), 0, out errorCount, ref ownerData);

			object parameters = DBNull.Value;
			ownerData = null;
			// With Count 1, the server takes only the first stored packet, so only "fila1;" comes
			// back and recsOut is 1.
			byte[] packet = (byte[])sybeZo.AS_GetRecords(provider, 1, out recsOut, 0, null, ref parameters, ref ownerData);
			Assert.Equal("fila1;", Encoding.UTF8.GetString(packet));
			Assert.Equal(1, recsOut);
			Assert.Equal(1, ownerData); // the stand-in answers how many Params it got
			// The DBNull.Value sent as Params comes back as an empty string.
			Assert.Equal("", parameters);

			parameters = new object[] { "a", "b" };
			// Count -1 makes the server take every record and join their bytes, so both packets
			// come back in the order they were applied.
			packet = (byte[])GetRecords(out recsOut, ref parameters);
			Assert.Equal("fila1;fila2;", Encoding.UTF8.GetString(packet));
			Assert.Equal(2, recsOut);
			Assert.Contains(provider, ((string)sybeZo.AS_GetProviderNames()).Split(','));

			RestartServer(); // a timed-out packet is reported, not sent again
			Assert.StartsWith("System.TimeoutException", Assert.Throws<COMException>(() => sybeZo.AS_ApplyUpdates(provider, Encoding.UTF8.GetBytes("fila3;"), 0, out errorCount, ref ownerData)).Message);
			// The records survive the restart because they are static, so still seeing only fila1
			// and fila2 shows that fila3 was not stored.
			Assert.Equal("fila1;fila2;", Encoding.UTF8.GetString((byte[])GetRecords(out recsOut, ref parameters)));
		}

		[Fact]
		public void AS_CallsBringBackTheServersAnswers()
		{
			Login();
			Assert.Equal("a,b", sybeZo.AS_DataRequest(provider, new object[] { "a", "b" }));
			// With DBNull.Value as Data, the server joins nothing and answers an empty string.
			Assert.Equal("", sybeZo.AS_DataRequest(provider, DBNull.Value));
			object ownerData = null;
			// The provider has no records in this test, and the server answers its record count,
			// 0.
			Assert.Equal(0, sybeZo.AS_GetParams(provider, ref ownerData));
			Assert.Equal("fila", sybeZo.AS_RowRequest(provider, "fila", 1, ref ownerData));
			object parameters = null;
			sybeZo.AS_Execute(provider, "BORRAR", ref parameters, ref ownerData);
			// The server overwrites Params with "provider: CommandText", and SybeZo passes that
			// back through the ref argument.
			Assert.Equal(provider + ": BORRAR", parameters);
		}

		[Fact]
		public void Generic_ReturnsTheOutArrayAndResult()
		{
			Login();
			object dataOut;
			Assert.Equal(2, sybeZo.Generic(new object[] { "x", 7 }, out dataOut));
			Assert.Equal(new object[] { "x", 7 }, dataOut);
			// DBNull.Value reaches the server as a single empty item, so the echo has length 1.
			Assert.Equal(1, sybeZo.Generic(DBNull.Value, out dataOut));
			Assert.Equal(new object[] { "" }, dataOut);
		}

		[Fact]
		public void BuscarFechaServidor_ReturnsTheServersClock()
		{
			// The server runs in this process on the same clock, and BuscarFechaServidor needs no
			// login.
			Assert.InRange(sybeZo.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
		}

		[Fact]
		public void ProgramBookkeeping_Answers()
		{
			Login();
			object dataOut;
			sybeZo.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "-p", "A", "marta", out dataOut);
			// The server builds each entry as type/user/program followed by a space and the
			// parameters: "A" + "/" + "marta" + "/" + "NOMINA" + " " + "-p".
			Assert.Equal(new object[] { "A/marta/NOMINA -p" }, dataOut);
			Assert.Equal(3, sybeZo.GenerarRMT(new object[] { 1, 2, 3 }));
			sybeZo.ActualizarSalidas("NOMINA");
			sybeZo.AsignaEmpresa(new object[] { "EMP01" });
		}

		[Fact]
		public void EjecutarSQL_ReturnsResultOutArrayAndNoError()
		{
			Login();
			object dataOut;
			string error;
			Assert.Equal(2, sybeZo.EjecutarSQL(new object[] { "SELECT 1", 5 }, out dataOut, out error));
			Assert.Equal(new object[] { "SELECT 1", 5 }, dataOut);
			Assert.Equal("", error);

			RestartServer(); // a timed-out statement is reported, not run again
			Assert.StartsWith("System.TimeoutException", Assert.Throws<COMException>(() => sybeZo.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error)).Message);
		}

		[Fact]
		public void ProcesarAndProgreso_ReturnResultsAndOutArrays()
		{
			Login();
			object dataOut;
			string error;
			Assert.Equal(1, sybeZo.Procesar(new object[] { "proc" }, out dataOut, out error));
			Assert.Equal(new object[] { "proc" }, dataOut);
			Assert.Equal(2, sybeZo.Progreso(new object[] { "proc", 50 }, out dataOut, out error));
			Assert.Equal(new object[] { "proc", 50 }, dataOut);
		}

		[Fact]
		public void CallBeforeLogin_ThrowsTheServersFaultText()
		{
			// Without a login the server throws a FaultException; SybeZo is expected to turn it
			// into a COMException carrying exactly the fault's text.
			COMException e = Assert.Throws<COMException>(() => sybeZo.GenerarRMT(new object[] { 1 }));
			Assert.Equal("GenerarRMT: no hay login en esta sesión", e.Message);
		}

		[Fact]
		public void LostLink_AS_GetRecordsLogsInAgainAndAnswers()
		{
			Login();
			RestartServer();
			int recsOut;
			object parameters = DBNull.Value;
			// After the restart, the call is expected to succeed against the new server, and this
			// provider holds no records.
			Assert.Empty((byte[])GetRecords(out recsOut, ref parameters));
			Assert.Equal(0, recsOut);
		}

		[Fact]
		public void LostLink_GenericThrowsAndProcesarAnswersTheLinksError()
		{
			Login();
			RestartServer();
			object dataOut;
			COMException e = Assert.Throws<COMException>(() => sybeZo.Generic(new object[] { "a" }, out dataOut));
			Assert.StartsWith("System.TimeoutException", e.Message);
			Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", e.Message);

			// Set_Appserver is called again before the next login so that the client has a working
			// link.
			sybeZo.Set_Appserver("127.0.0.1", port.ToString());
			Login();
			RestartServer();
			string error;
			Assert.Equal(1, sybeZo.Procesar(new object[] { "a" }, out dataOut, out error));
			Assert.False(String.IsNullOrEmpty(error));
			// Unlike Generic, Procesar reports the lost link through its result 1, a non-empty
			// error text and dataOut set to 0, and does not throw.
			Assert.Equal(0, dataOut);
		}

		[Fact]
		public void Dispose_ClosesTheLinkAndToleratesALostServer()
		{
			Login();
			sybeZo.Dispose();
			object dataOut;
			// After Dispose, calls are expected to fail with a COMException whose text names
			// ObjectDisposedException.
			Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => sybeZo.Generic(new object[] { "a" }, out dataOut)).Message);

			sybeZo.Set_Appserver("127.0.0.1", port.ToString());
			Login();
			// With the server already gone, Dispose must still finish without throwing.
			host.Abort();
			sybeZo.Dispose();
		}
	}
}
