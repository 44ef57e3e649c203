// Plays the client program's part: it creates MiroMex.SybeZo (through COM on Windows, with new here) and uses it.
using System;
using System.Text;
using MiroMex;

class Program
{
	// Example.exe <ip> <port> <user> <password>
	static int Main(string[] args)
	{
		SybeZo sybeZo = new SybeZo();
		sybeZo.Set_Appserver(args[0], args[1]);
		object dataOut;
		string txtError;
		if (sybeZo.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out txtError) == 1)
		{
			Console.WriteLine(txtError);
			return 1;
		}
		object[] login = (object[])dataOut;
		Console.WriteLine("Usuario: " + login[0] + " (id " + login[1] + ")");
		Console.WriteLine("Fecha del servidor: " + sybeZo.BuscarFechaServidor());

		int errorCount, recsOut;
		object ownerData = null, parameters = DBNull.Value;
		sybeZo.AS_ApplyUpdates("Clientes", Encoding.UTF8.GetBytes("cliente de " + args[2] + ";"), 0, out errorCount, ref ownerData);
		byte[] packet = (byte[])sybeZo.AS_GetRecords("Clientes", -1, out recsOut, 0, "", ref parameters, ref ownerData);
		Console.WriteLine("Clientes: " + recsOut + " registro(s): " + Encoding.UTF8.GetString(packet));
		sybeZo.Dispose();
		return 0;
	}
}
