// Stand-in for the Kactus application server, which can't be had here. It serves the library's own
// contract IKNmIncosWCF over net.tcp on loopback, one instance per session, and answers each call
// from its request and from what the session did before; a call before the login is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Xml;

using KNmIncosBD.ServiceReference;

namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KactusService : IKNmIncosWCF
    {
        // Last session of each user, so that the effect of a void call can be seen
        public static readonly Dictionary<string, KactusService> Sesiones = new Dictionary<string, KactusService>();

        public string Usuario;
        public object Empresa;
        public List<string> Salidas = new List<string>();
        List<string> proveedores = new List<string>();

        static void Main(string[] args)
        {
            Abrir(args[0]);
            Console.WriteLine("Kactus stand-in en net.tcp://localhost:" + args[0] + "/IKNmIncosWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(string port)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.Transport);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;

            ServiceHost host = new ServiceHost(typeof(KactusService));
            host.AddServiceEndpoint(typeof(IKNmIncosWCF), binding, "net.tcp://localhost:" + port + "/IKNmIncosWCF");
            host.Open();
            return host;
        }

        // Answers are texts: Mono's serializer takes no object[] inside an object
        static string Texto(params object[] valores)
        {
            return string.Join(" ", valores.Select(v => v is object[] ? "[" + string.Join(",", (object[])v) + "]" : v));
        }

        void Sesion()
        {
            if (Usuario == null)
                throw new FaultException("La sesion no ha ingresado: ejecute ProgramLogin");
        }

        void Proveedor(string ProviderName)
        {
            Sesion();
            if (!proveedores.Contains(ProviderName))
                proveedores.Add(ProviderName);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuario = pDataIN.Length > 0 ? pDataIN[0] as string : null;
            pDataOUT = new object[0];
            pStError = "";
            if (string.IsNullOrEmpty(usuario))
            {
                pStError = "Usuario no valido";
                return 1;
            }
            Usuario = usuario;
            lock (Sesiones)
                Sesiones[usuario] = this;
            pDataOUT = new object[] { usuario, OperationContext.Current.SessionId };
            return 0;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Proveedor(ProviderName);
            RecsOut = Params.Length;
            return Texto(ProviderName, CommandText, Params);
        }

        // Delta holds records split by ';': an empty one can't be applied, and the answer holds the positions of those
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Proveedor(ProviderName);
            string[] registros = Convert.ToString(Delta).Split(';');
            object[] errores = Enumerable.Range(0, registros.Length).Where(i => registros[i] == "").Cast<object>().ToArray();
            ErrorCount = errores.Length;
            OwnerData = registros.Length - errores.Length;
            return errores.Length == 0 ? null : Texto(errores);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Proveedor(ProviderName);
            return Texto(ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            Sesion();
            return string.Join(",", proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Proveedor(ProviderName);
            return Texto(ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Proveedor(ProviderName);
            OwnerData = RequestType;
            return Texto(ProviderName, Row);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Proveedor(ProviderName);
            Params = Texto(CommandText, Params);
            OwnerData = ProviderName;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Sesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Sesion();
            Salidas.Add(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pArrPrograma.Select(p => (object)(p + ".exe " + pStParams + " " + pStTipUsua + " " + pStCodUsua)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Sesion();
            if (pDataIN == null || pDataIN.Length == 0)
                throw new FaultException("No hay datos para generar el RMT");
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Sesion();
            Empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Sesion();
            string sql = pDataIN[0] as string;
            pDataOUT = new object[0];
            pStError = "";
            if (string.IsNullOrEmpty(sql))
            {
                pStError = "Sentencia SQL vacia";
                return 1;
            }
            pDataOUT = new object[] { sql, Usuario, Empresa };
            return 0;
        }
    }
}
