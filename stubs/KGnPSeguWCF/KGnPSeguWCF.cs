// Stand-in for the Kactus application server (KGnPSeguWCF): a plain in-memory service that
// answers every call of IKGnPSeguWCF from what it got, so that KGnPSegu can run against it.
namespace KGnPSeguWCF
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using KGnPSeguBD.ServiceReference;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KGnPSeguWCF : IKGnPSeguWCF
    {
        // Proveedor -> registros; la clave de un registro es el texto antes de su primer ';'.
        private static readonly Dictionary<string, List<string>> proveedores = new Dictionary<string, List<string>>();
        private string usuario;

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(KGnPSeguWCF));
            host.AddServiceEndpoint(typeof(IKGnPSeguWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/KGnPSeguWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            ServiceHost host = Abrir(int.Parse(args[0]));
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        private void Sesion()
        {
            if (usuario == null)
                throw new InvalidOperationException("Sesión no iniciada");
        }

        private static string Clave(string registro)
        {
            return registro.Split(';')[0];
        }

        private List<string> Proveedor(string nombre)
        {
            Sesion();
            List<string> registros;
            if (!proveedores.TryGetValue(nombre, out registros))
                throw new InvalidOperationException("Proveedor desconocido: " + nombre);
            return registros;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Sesion();
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(ProviderName))
                    proveedores[ProviderName] = new List<string>();
                List<string> registros = proveedores[ProviderName];
                foreach (string linea in ((string)Delta).Split('\n'))
                {
                    int i = registros.FindIndex(r => Clave(r) == Clave(linea));
                    if (i < 0)
                        registros.Add(linea);
                    else
                        registros[i] = linea;
                }
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            lock (proveedores)
            {
                List<string> registros = Proveedor(ProviderName).Take(Count == -1 ? int.MaxValue : Count).ToList();
                RecsOut = registros.Count;
                return string.Join("\n", registros);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            lock (proveedores)
                return string.Join("\n", Proveedor(ProviderName).Where(r => r.Contains((string)Data[0])));
        }

        public object AS_GetProviderNames()
        {
            Sesion();
            lock (proveedores)
                return string.Join(",", proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            lock (proveedores)
                return Proveedor(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            lock (proveedores)
                return Proveedor(ProviderName).Find(r => Clave(r) == (string)Row);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            lock (proveedores)
                Proveedor(ProviderName).RemoveAll(r => Clave(r) == CommandText);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string clave = pDataIN != null && pDataIN.Length > 1 ? pDataIN[1] as string : null;
            if (string.IsNullOrEmpty(clave) || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pDataOUT = null;
                pStError = "Usuario o clave vacíos";
                return 1;
            }
            usuario = (string)pDataIN[0];
            pDataOUT = new object[] { usuario, DateTime.Now };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Sesion();
            Console.WriteLine("ActualizarSalidas " + usuario + ": " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pArrPrograma.Select(p => (object)Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Sesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Sesion();
            Console.WriteLine("AsignaEmpresa " + usuario + ": " + string.Join(",", pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Sesion();
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pDataOUT = null;
                pStError = "Sentencia vacía";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0] };
            pStError = "";
            return 0;
        }
    }
}
