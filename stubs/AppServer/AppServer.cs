// Stand-in for the remote application server, which these machines lack: it hosts the contract
// and answers each call from its own arguments, with no business tier behind it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KNmRalrenexBD.ServiceReference;

namespace AppServerStub
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKNmRalrenexWCF
    {
        private string user;
        private readonly List<string> providers = new List<string>();

        public static ServiceHost Start(int port)
        {
            var host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IKNmRalrenexWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://127.0.0.1:" + port + "/IKNmRalrenexWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            var host = Start(int.Parse(args[0]));
            Console.WriteLine("Application server stand-in listening on port " + args[0]);
            Console.ReadLine();
            host.Close();
        }

        // Logs the call, refuses it outside a login and returns its arguments joined.
        private string Call(string operation, params object[] args)
        {
            string joined = string.Join(",", args.Select(a => a is object[] ? "[" + string.Join(",", (object[])a) + "]" : Convert.ToString(a)));
            Console.WriteLine(operation + " " + joined);
            if (user == null)
                throw new FaultException(operation + ": the session is not logged in");
            return joined;
        }

        private string Provider(string operation, string name, params object[] args)
        {
            string joined = Call(operation, new object[] { name }.Concat(args).ToArray());
            if (!providers.Contains(name)) providers.Add(name);
            return joined;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin " + pDataIN[0]);
            pDataOUT = new object[] { pDataIN[0] };
            pStError = "";
            if (string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pStError = "Login refused: user and password are required";
                return 1;
            }
            user = (string)pDataIN[0];
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Provider("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params.Length;
            return Provider("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data) { return Provider("AS_DataRequest", ProviderName, (object)Data); }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            return string.Join(",", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData) { return Provider("AS_GetParams", ProviderName, OwnerData); }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Provider("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Params = Provider("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg) { Call("ActualizarSalidas", pStCodProg); }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN) { Call("AsignaEmpresa", (object)pDataIN); }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", (object)pDataIN);
            return Echo(pDataIN, out pDataOUT, out pStError);
        }

        public int ExecFunction(string FunctionName, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Call("ExecFunction", FunctionName, pDataIn);
            return Echo(pDataIn, out pDataOut, out pStError);
        }

        private static int Echo(object[] data, out object[] dataOut, out string error)
        {
            dataOut = data;
            error = "";
            return data.Length;
        }
    }
}
