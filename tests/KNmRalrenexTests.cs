using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServerStub;
using Xunit;

namespace KNmRalrenexBD.Tests
{
    /// <summary>
    /// Each test hosts the stand-in application server in this process on its own loopback port
    /// and joins KNmRalrenex to it as the desktop application does.
    /// </summary>
    public class KNmRalrenexTests : IDisposable
    {
        /// <summary>
        /// The exact text the test expects at the end of the exception message when a session is
        /// lost.
        /// </summary>
        private const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        private readonly int port;
        private ServiceHost host;
        private readonly KNmRalrenex server = new KNmRalrenex();
        private readonly StringWriter serverLog = new StringWriter();

        public KNmRalrenexTests()
        {
            // Binding to port 0 lets the OS pick a free port. The listener is stopped before the
            // host opens, so the port is released but nearly always still free.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Console.SetOut(serverLog);
            host = AppServer.Start(port);
            server.Set_Appserver("127.0.0.1", port.ToString());
        }

        public void Dispose()
        {
            // Abort tears the host down without waiting for open sessions to close.
            host.Abort();
        }

        private int Login(string password, out object dataOut, out string error)
        {
            return server.ProgramLogin(new object[] { "ana", password }, out dataOut, out error);
        }

        private void Login()
        {
            object dataOut;
            string error;
            Assert.Equal(0, Login("secreto", out dataOut, out error));
        }

        private void RestartHost()
        {
            host.Close();
            host = AppServer.Start(port);
        }

        [Fact]
        public void ProgramLoginReturnsTheServersAnswer()
        {
            object dataOut;
            string error;
            Assert.Equal(0, Login("secreto", out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal(1, Login("", out dataOut, out error));
            Assert.Equal("Login refused: user and password are required", error);
        }

        [Fact]
        public void MidasReadsSendTheirArgumentsAsArrays()
        {
            Login();
            int recsOut;
            object parameters = 5, ownerData = "o";
            Assert.Equal("P,-1,0,,[5],o", server.AS_GetRecords("P", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal(1, recsOut);
            Assert.Equal("", parameters);
            parameters = DBNull.Value;
            // "[]" with RecsOut 1 means DBNull became a one-element array whose element prints as
            // empty.
            Assert.Equal("P,-1,0,cmd,[],o", server.AS_GetRecords("P", -1, out recsOut, 0, "cmd", ref parameters, ref ownerData));
            Assert.Equal(1, recsOut);
            Assert.Equal("", parameters);
            Assert.Equal("Q,o", server.AS_GetParams("Q", ref ownerData));
            Assert.Equal("R,row,2,o", server.AS_RowRequest("R", "row", 2, ref ownerData));
            Assert.Equal("S,[]", server.AS_DataRequest("S", DBNull.Value));
            Assert.Equal("S,[a,b]", server.AS_DataRequest("S", new object[] { "a", "b" }));
            Assert.Equal("P,Q,R,S", server.AS_GetProviderNames());
        }

        [Fact]
        public void MidasWritesReturnWhatTheServerAnswered()
        {
            Login();
            int errorCount;
            object parameters = "x", ownerData = "o";
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("P", "delta", 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            server.AS_Execute("P", "cmd", ref parameters, ref ownerData);
            // AS_Execute writes the joined string back through the ref parameter. Here the
            // parameter is joined bare, since the contract types it as object rather than
            // object[].
            Assert.Equal("P,cmd,x,o", parameters);
        }

        [Fact]
        public void InterfaceCallsReturnWhatTheServerComputed()
        {
            Login();
            object dataOut;
            string error;
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            server.ActualizarSalidas("PRG");
            server.AsignaEmpresa(new object[] { 7 });
            Assert.Contains("ActualizarSalidas PRG", serverLog.ToString());
            Assert.Contains("AsignaEmpresa [7]", serverLog.ToString());
            server.BuscarPathProgramaArreglo(new object[] { "a", "b" }, "p", "t", "u", out dataOut);
            Assert.Equal(new object[] { "a", "b" }, dataOut);
            Assert.Equal(2, server.GenerarRMT(new object[] { "a", "b" }));
            Assert.Equal(1, server.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1" }, dataOut);
            Assert.Equal("", error);
            Assert.Equal(3, server.ExecFunction("F", new object[] { 1, 2, 3 }, out dataOut, out error));
            Assert.Equal(new object[] { 1, 2, 3 }, dataOut);
        }

        [Fact]
        public void LostSessionIsRetriedAfterANewLogin()
        {
            Login();
            RestartHost();
            int recsOut;
            object parameters = "x", ownerData = "o";
            Assert.Equal("P,1,0,cmd,[x],o", server.AS_GetRecords("P", 1, out recsOut, 0, "cmd", ref parameters, ref ownerData));
            RestartHost();
            object dataOut;
            string error;
            Assert.Equal(2, server.EjecutarSQL(new object[] { "a", "b" }, out dataOut, out error));
            RestartHost();
            // The test expects a 0 result but a non-empty error and dataOut of 0, unlike the fresh
            // login in the first test.
            Assert.Equal(0, Login("secreto", out dataOut, out error));
            Assert.NotEmpty(error);
            Assert.Equal(0, dataOut);
        }

        [Fact]
        public void LostSessionFailsGenericWithTheInactivityText()
        {
            Login();
            RestartHost();
            object dataOut;
            var e = Assert.Throws<COMException>(() => server.Generic(new object[] { "a" }, out dataOut));
            // The pattern requires a System exception type name directly followed by the
            // inactivity text, with nothing after it.
            Assert.Matches(@"^System\.[\w.]+Exception" + Inactivity + "$", e.Message);
        }

        [Fact]
        public void ServerFaultBeforeLoginArrivesAsComException()
        {
            var e = Assert.Throws<COMException>(() => server.AS_GetProviderNames());
            Assert.Equal("AS_GetProviderNames: the session is not logged in", e.Message);
        }

        [Fact]
        public void InputThatIsNotAnArrayIsRefused()
        {
            Login();
            object dataOut;
            var e = Assert.Throws<COMException>(() => server.BuscarPathProgramaArreglo("a", "p", "t", "u", out dataOut));
            // Passing a string where the contract takes object[] surfaces here as a COMException
            // naming the cast error. The AS_DataRequest call below throws InvalidCastException
            // itself.
            Assert.Contains("System.InvalidCastException", e.Message);
            Assert.Throws<InvalidCastException>(() => server.AS_DataRequest("S", "a"));
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            Login();
            server.Dispose();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }
    }
}
