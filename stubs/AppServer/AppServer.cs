// Stand-in for the application server that MiroMex.SybeZo reaches over WCF: ISybeZoWCF on net.tcp, per session, in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using MiroMex.ServiceReference;

namespace AppServer
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class SybeZoService : ISybeZoWCF
	{
		static readonly Dictionary<string, List<byte[]>> providers = new Dictionary<string, List<byte[]>>();
		static readonly List<string> users = new List<string>();
		string user;
		string company;

		static void Main(string[] args)
		{
			Open(Int32.Parse(args[0]));
			Console.WriteLine("AppServer listening on net.tcp://127.0.0.1:" + args[0] + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>Opens the service on net.tcp://127.0.0.1:port/.</summary>
		public static ServiceHost Open(int port)
		{
			ServiceHost host = new ServiceHost(typeof(SybeZoService));
			host.AddServiceEndpoint(typeof(ISybeZoWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:" + port + "/");
			host.Open();
			return host;
		}

		void Log(string operation, object input)
		{
			Console.WriteLine(operation + " user=" + (user ?? "-") + (company == null ? "" : " company=" + company) + " " + input);
		}

		/// <summary>Prints the call and refuses it while the session has no login.</summary>
		void Call(string operation, object input)
		{
			Log(operation, input);
			if (user == null)
				throw new FaultException(operation + ": no hay login en esta sesión");
		}

		static List<byte[]> Records(string providerName)
		{
			lock (providers)
			{
				List<byte[]> records;
				if (!providers.TryGetValue(providerName, out records))
					providers[providerName] = records = new List<byte[]>();
				return records;
			}
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			string code = pDataIN.Length > 0 ? pDataIN[0] as string : null;
			string password = pDataIN.Length > 1 ? pDataIN[1] as string : null;
			Log("ProgramLogin", code);
			pDataOUT = new object[0];
			if (String.IsNullOrEmpty(code) || String.IsNullOrEmpty(password))
			{
				pStError = "El usuario o la contraseña están vacíos";
				return 1;
			}
			int id;
			lock (users)
			{
				if (!users.Contains(code))
					users.Add(code);
				id = users.IndexOf(code) + 1;
			}
			user = code;
			pDataOUT = new object[] { code.ToUpperInvariant(), id };
			pStError = "";
			return 0;
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			Call("AS_ApplyUpdates", ProviderName);
			List<byte[]> records = Records(ProviderName);
			lock (records)
				records.Add((byte[])Delta);
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			Call("AS_GetRecords", ProviderName + " " + CommandText);
			List<byte[]> records = Records(ProviderName);
			lock (records)
			{
				byte[][] taken = records.Take(Count == -1 ? records.Count : Count).ToArray();
				RecsOut = taken.Length;
				OwnerData = Params.Length;
				return taken.SelectMany(r => r).ToArray();
			}
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			Call("AS_DataRequest", ProviderName);
			return String.Join(",", Data);
		}

		public object AS_GetProviderNames()
		{
			Call("AS_GetProviderNames", "");
			lock (providers)
				return String.Join(",", providers.Where(p => p.Value.Count > 0).Select(p => p.Key));
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			Call("AS_GetParams", ProviderName);
			return Records(ProviderName).Count;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			Call("AS_RowRequest", ProviderName);
			return Row;
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			Call("AS_Execute", ProviderName + " " + CommandText);
			Params = ProviderName + ": " + CommandText;
		}

		/// <summary>Hands the input back as the output; the result is the number of items.</summary>
		int Echo(string operation, object[] pDataIN, out object[] pDataOUT)
		{
			Call(operation, String.Join(",", pDataIN));
			pDataOUT = pDataIN;
			return pDataIN.Length;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			return Echo("Generic", pDataIN, out pDataOUT);
		}

		public DateTime BuscarFechaServidor()
		{
			Log("BuscarFechaServidor", "");
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Call("ActualizarSalidas", pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			Call("BuscarPathProgramaArreglo", String.Join(",", pArrPrograma));
			pDataOUT = pArrPrograma.Select(p => (object)(pStTipUsua + "/" + pStCodUsua + "/" + p + " " + pStParams)).ToArray();
		}

		public int GenerarRMT(object[] pDataIN)
		{
			Call("GenerarRMT", String.Join(",", pDataIN));
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			Call("AsignaEmpresa", String.Join(",", pDataIN));
			company = pDataIN[0].ToString();
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			pStError = "";
			return Echo("EjecutarSQL", pDataIN, out pDataOUT);
		}

		public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			pStError = "";
			return Echo("Procesar", pDataIn, out pDataOut);
		}

		public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
		{
			pStError = "";
			return Echo("Progreso", pDataIn, out pDataOut);
		}
	}
}
