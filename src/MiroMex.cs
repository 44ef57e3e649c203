/*
 * Exposes a COM object that forwards each call to a session-based WCF service channel and turns
 * its results and failures into forms a COM caller can use. Set_Appserver must run first: it
 * stores host and port and builds the channel in com, which the forwarding methods use.
 * ProgramLogin sends the credentials and keeps them in g_data_in, so InicializaServer can rebuild
 * the channel from the stored host and port and log in again after a dropped connection.
 * Forwarding methods cast COM variants to object[] for the contract, then map exceptions. Service
 * faults become COMException with the fault text. Communication failures and timeouts either
 * reconnect and retry once, return error code 1, or raise COMException with the exception type
 * name and the inactivity message, depending on the method.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using MiroMex.ServiceReference;

namespace MiroMex
{
	/// <summary>Esta es la interfaz del componente para la COM</summary>
	[ComVisible(true), Guid("C7C7981F-0AB1-4BD5-B0B2-70638F5A26BE")]
	public interface ISybeZo
	{
		void Set_Appserver(String valueA, String valueB);
		Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);

		Int32 Generic(Object pDataIN, out Object pDataOUT);
		DateTime BuscarFechaServidor();
		void ActualizarSalidas(String pStCodProg);
		void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT);
		Int32 GenerarRMT(object pDataIN);
		void AsignaEmpresa(object pDataIN);
		int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
		int Procesar(Object pDataIn, out Object pDataOut, out string pStError);
		int Progreso(Object pDataIn, out Object pDataOut, out string pStError);
	}

	/// <summary>Interfaz del componente</summary>
	[ComVisible(true), ProgId("MiroMex.SybeZo"), ClassInterface(ClassInterfaceType.AutoDual), Guid("B142E951-F425-496D-BAF2-10A0CC47FADF")]
	public class SybeZo : ISybeZo, Midas.IAppServer, IDisposable
	{
		/// <summary>
		/// WCF channel created by Set_Appserver and replaced on each call to it; it stays null
		/// until then.
		/// </summary>
		private ISybeZoWCF com;
		/// <summary>
		/// Inactivity text appended to the exception type name when a connection fails or times
		/// out; the AS_ methods and Generic join them with no separator, the other methods with two
		/// spaces.
		/// </summary>
		string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
		/// <summary>
		/// Last input passed to ProgramLogin, replayed by InicializaServer to log in again on a
		/// rebuilt channel.
		/// </summary>
		object g_data_in;
		object g_data_out;
		string g_Txterror;
		/// <summary>
		/// Host and port stored by Set_Appserver so InicializaServer can rebuild the channel
		/// without the caller supplying them again.
		/// </summary>
		string g_ip;
		string g_puerto;
		/// <summary>Constructor</summary>
		public SybeZo()
		{
		}
		/// <summary>
		/// Rebuilds the channel and repeats the last login; ProgramLogin reports connection
		/// failures and timeouts as code 1 instead of throwing, so this check is what turns them
		/// into a COMException carrying the error text.
		/// </summary>
		private void InicializaServer()
		{
			Set_Appserver(g_ip, g_puerto);
			if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
				throw new COMException(g_Txterror);
		}

		public Object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData)
		{
			try
			{
				object p_data_out = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				// A null result is returned as DBNull.Value, which COM interop marshals as a null
				// variant rather than an empty one.
				if(p_data_out == null)
					return DBNull.Value;
				else
					return p_data_out;
			}
			catch (FaultException ex)
			{
				// FaultException derives from CommunicationException, so its clause has to come
				// first; a fault sent by the service is reported as is, without reconnecting.
				throw new COMException(ex.Message);
			}
			catch(CommunicationException)
			{
				// Reconnects and retries once; if the re-login or the retry throws, that exception
				// leaves the method unwrapped, because the sibling catch clauses do not cover code
				// inside a catch block.
				InicializaServer();
				object p_data_out = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if(p_data_out == null)
					return DBNull.Value;
				else
					return p_data_out;
			}
			catch (TimeoutException ex)
			{
				InicializaServer();
				// The server may already have applied the delta, so it is not sent again.
				throw new COMException(ex.GetType().FullName+Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ex.Message);
			}
		}


		public Object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText, ref Object Params, ref Object OwnerData)
		{
			// COM callers may pass a null string or a DBNull variant, and the service receives an
			// empty string in their place.
			if(CommandText == null)
				CommandText = "";
			if(Params is DBNull)
				Params = "";
			object[] p;
			// A non-array value, including the empty string that replaced DBNull, is wrapped as a
			// one-element array, since the service expects object[].
			if(Params is Object[])
				p = (Object[])Params;
			else
			{
				p = new Object[1];
				p[0] = Params;
			}
			try
			{
			  object p_data_out = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
			  // The ref Params handed back to the COM caller is reset to an empty string, so
			  // values the service writes into p are not passed on.
			  Params = "";
			  return p_data_out;
			}
			catch (FaultException ex)
			{
  				throw new COMException(ex.Message);
			}
			catch(CommunicationException)
			{
				InicializaServer();
				object p_data_out = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
			  Params = "";
			  return p_data_out;
			}
			catch (TimeoutException)
			{
  				// Unlike AS_ApplyUpdates, a timeout here also reconnects and repeats the request.
  				InicializaServer();
				object p_data_out = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
			  Params = "";
			  return p_data_out;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ex.Message);
			}
		}

		public Object AS_DataRequest(String ProviderName, Object Data)
		{
			object[] p;
			// Data must be DBNull or an object[]; this cast sits outside the try, so any other
			// value raises InvalidCastException straight to the caller instead of a COMException.
			if(!(Data is DBNull))
				p = (Object[])Data;
			else
			{
				p = new Object[1];
				p[0] = "";
			}
			try
			{
				return com.AS_DataRequest(ProviderName, p);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException)
			{
				InicializaServer();
				return com.AS_DataRequest(ProviderName, p);
			}
			catch (TimeoutException ex)
			{
				// A timeout is reported without reconnecting, unlike the communication failure
				// handled just above.
				throw new COMException(ex.GetType().FullName+Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ex.Message);
			}
		}

		public Object AS_GetProviderNames()
		{
			try
			{
				return com.AS_GetProviderNames();
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException)
			{
				InicializaServer();
				return com.AS_GetProviderNames();
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName+Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ex.Message);
			}
		}

		public Object AS_GetParams(String ProviderName, ref Object OwnerData)
		{
			try
			{
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName+Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ex.Message);
			}
		}

		public Object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)
		{
			try
			{
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException)
			{
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName+Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ex.Message);
			}
		}

		public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException ex)
			{
				// AS_Execute neither reconnects nor retries after a communication failure; the
				// caller only gets its message as a COMException.
				throw new COMException(ex.Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName+Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ex.Message);
			}
		}

		/// <summary>Función para asignar ip donde esta instalado el servicio wcf y el puerto donde esta alojado</summary>
		/// <param name="valueA">Ip del servidor donde esta el servicio</param>
		/// <param name="valueB">Puerto del servidor lalojado</param>
		public void Set_Appserver(String valueA, String valueB)
		{
			g_ip = valueA;
			g_puerto = valueB;
			// The previous channel is aborted rather than closed: Abort ends it at once and does
			// not throw when the channel is faulted, whereas Close would.
			if(com != null)
				((IClientChannel)com).Abort();
			/*se asigna la ip y puerto y se crea una conexion de wcf*/
			com = new KactusDiscovery.ServiceWrapper<ISybeZoWCF>(valueA, valueB).Channel;
		}
		void OnChannelFaulted(object sender, System.EventArgs e)
		{
			
		}
		/// <summary>
		/// Metodo que genera response de que fue exitoso el login
		/// </summary>
		/// <param name="p_data_in">object[] Recibe usercode, password</param>
		/// <param name="p_data_out">object[] Retornar NombreUsuario y IdUsuario</param>
		/// <param name="p_txtError">string Retorna si hay error o si no el usuario o password son vacios</param>
		/// <returns>int retona 1 si hay error, si es 0 no existe error</returns>
		public Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
		{
			try
			{
				// Se inicializa la variables globales
				g_data_in = p_data_in;
				// g_data_in is stored before this cast, so the value InicializaServer later
				// replays is whatever was passed here, even if this cast fails.
				object[] data_in = (Object[])p_data_in;	

				// Se utiliza una variable de tipo arreglo de objectos temporal para las variables out que recibe el servicio
				object[] p_data_outTemp;
				Int32 i = com.ProgramLogin(data_in, out p_data_outTemp, out p_txtError);

				// A la variable out de este componente se le asigna el valor del arreglo de objetos temporal del servicio		
				p_data_out = p_data_outTemp;
				return i;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException ex)
			{
				// Connection failures and timeouts come back as code 1 with the message instead of
				// an exception; p_data_out then holds a boxed 0, not an array.
				p_data_out = 0;
				p_txtError = ex.Message;
				return 1;
			}
			catch(TimeoutException ex)
			{
				p_data_out = 0;
				p_txtError = ex.Message;
				return 1;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message);
			}
		}	
		public int Generic(Object pDataIN, out object pDataOUT)
		{
			object[] p_dataIN;
			// DBNull is sent as a one-element array; any other value must be an object[], and a
			// failed cast here is thrown outside the try, unwrapped.
			if(pDataIN is DBNull)
			{
				p_dataIN = new Object[1];
				p_dataIN[0] = "";
			}
			else
				p_dataIN = (Object[])pDataIN;
			try
			{
				object[] p_dataOUT;
				int i = com.Generic(p_dataIN, out p_dataOUT);
				pDataOUT = p_dataOUT;
				return i;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException ex)
			{
				// Generic never reconnects; both connection failures and timeouts end in a
				// COMException with the inactivity message.
				throw new COMException(ex.GetType().FullName+Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName+Message);
			}
			catch(Exception ex)
			{
				throw new COMException(ex.GetType().FullName+ex.Message);
			}
		}
		public DateTime BuscarFechaServidor()
		{
			try
			{
				return com.BuscarFechaServidor();
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+ex.Message);
			}
		}
		public void ActualizarSalidas(String pStCodProg)
		{
			try
			{
				com.ActualizarSalidas(pStCodProg);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+ex.Message);
			}
		}
		public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT)
		{
			try
			{
				// This cast is inside the try, so input that is not an object[] comes back as a
				// COMException naming InvalidCastException.
				object[] p_arrPrograma = (Object[])pArrPrograma;
				object[] p_dataOut;
				com.BuscarPathProgramaArreglo(p_arrPrograma, pStParams, pStTipUsua, pStCodUsua, out p_dataOut);
				pDataOUT = p_dataOut;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+ex.Message);
			}
		}
		public int GenerarRMT(object pDataIN)
		{
			try
			{
				object[] p_dataIN = (Object[])pDataIN;
				return com.GenerarRMT(p_dataIN);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+ex.Message);
			}
		}
		public void AsignaEmpresa(object pDataIN)
		{
			try
			{
				object[] p_dataIN = (Object[])pDataIN;
				com.AsignaEmpresa(p_dataIN);			
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+ex.Message);
			}
		}
		public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
		{
			try
			{
				object[] p_dataIN = (Object[])pDataIN;
				object[] p_dataOUT;
				int i = com.EjecutarSQL( p_dataIN, out p_dataOUT, out pStError);
				pDataOUT = p_dataOUT;
				return i;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException)
			{
				// After reconnecting the statement is sent once more; the input is cast again
				// because the try block's locals are out of scope here.
				InicializaServer();
				object[] p_dataIN = (Object[])pDataIN;
				object[] p_dataOUT;
				int i = com.EjecutarSQL( p_dataIN, out p_dataOUT, out pStError);
				pDataOUT = p_dataOUT;
				return i;
			}
			catch (TimeoutException ex)
			{
				InicializaServer();
				// The server may already have run the statement, so it is not sent again.
				throw new COMException(ex.GetType().FullName+"  "+Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+ex.Message);
			}
		}
		public int Procesar(Object pDataIn, out Object pDataOut, out string pStError)
		{
			try
			{
				object[] p_dataIN = (Object[])pDataIn;
				object[] p_dataOUT;
				int i = com.Procesar(p_dataIN, out p_dataOUT, out pStError);
				pDataOut = p_dataOUT;
				return i;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				// Like ProgramLogin, Procesar reports connection failures and timeouts through
				// return code 1 and pStError, with pDataOut set to a boxed 0 and no reconnect.
				pDataOut = 0;
				pStError = ex.Message;
				return 1;
			}
			catch (TimeoutException ex)
			{
				pDataOut = 0;
				pStError = ex.Message;
				return 1;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName+"  "+ex.Message);
			}
		}

		public int Progreso(Object pDataIn, out Object pDataOut, out string pStError)
		{
			try
			{
				object[] p_dataIN = (Object[])pDataIn;
				object[] p_dataOUT;
				int i = com.Progreso(p_dataIN, out p_dataOUT, out pStError);
				pDataOut = p_dataOUT;
				return i;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException)
			{
				// Progreso reconnects and retries once on both connection failures and timeouts;
				// an exception from the retry escapes unwrapped.
				InicializaServer();
				object[] p_dataIN = (Object[])pDataIn;
				object[] p_dataOUT;
				int i = com.Progreso(p_dataIN, out p_dataOUT, out pStError);
				pDataOut = p_dataOUT;
				return i;
			}
			catch (TimeoutException)
			{
				InicializaServer();
				object[] p_dataIN = (Object[])pDataIn;
				object[] p_dataOUT;
				int i = com.Progreso(p_dataIN, out p_dataOUT, out pStError);
				pDataOut = p_dataOUT;
				return i;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}
		
		#region Clase para cerrar el objeto y los enlaces
		public void Dispose()
		{
			if(com != null)
			{
				// Close on a faulted channel throws, so a faulted channel is aborted; any other
				// state is closed so the session can end normally.
				if(((IClientChannel)com).State == CommunicationState.Faulted)
				{
					((IClientChannel)com).Abort();
				}
				else
				{
					((IClientChannel)com).Close();
				}
			}
		}
		#endregion
	}
}
