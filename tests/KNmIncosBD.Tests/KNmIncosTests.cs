using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;

using KactusServer;
using Xunit;

namespace KNmIncosBD.Tests
{
    // Each test calls KNmIncos as the COM host does, logged in against the stand-in server hosted in-process on a free port
    public class KNmIncosTests : IDisposable
    {
        string port;
        ServiceHost host;
        KNmIncos knm = new KNmIncos();
        object login;
        object dataOut;
        string error;
        object owner;

        public KNmIncosTests()
        {
            // Binding to port 0 lets the OS pick a free loopback port; the listener is stopped at
            // once so the service host can bind that same number.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            port = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
            libre.Stop();
            host = KactusService.Abrir(port);
            knm.Set_Appserver("localhost", port);
            // xUnit builds a new instance for each test, so each test starts with its own
            // logged-in session as "ana".
            Assert.Equal(0, knm.ProgramLogin(new object[] { "ana", "clave" }, out login, out error));
        }

        public void Dispose()
        {
            knm.Dispose();
            host.Abort();
        }

        /// <summary>
        /// Closing and reopening the host on the same port ends the server-side session, so the
        /// next call reaches a new instance with no user, which refuses every call before
        /// ProgramLogin.
        /// </summary>
        void ReiniciarServidor()
        {
            host.Close();
            host = KactusService.Abrir(port);
        }

        object GetRecords(object parametros, out int recs)
        {
            object data = knm.AS_GetRecords("qEmpleados", -1, out recs, 0, "SELECT", ref parametros, ref owner);
            // Whatever is sent, KNmIncos is expected to hand back "" through the ref Params.
            Assert.Equal("", parametros);
            return data;
        }

        [Fact]
        public void ProgramLogin_AnswersTheUserOrTheErrorText()
        {
            Assert.Equal("ana", ((object[])login)[0]);
            Assert.NotEmpty((string)((object[])login)[1]);

            Assert.Equal(1, knm.ProgramLogin(new object[] { "", "clave" }, out dataOut, out error));
            Assert.Equal("Usuario no valido", error);
        }

        [Fact]
        public void AS_GetRecords_SendsParamsAsAnArray()
        {
            int recs;
            // A 100000-character record exceeds NetTcpBinding's default limits of 65536 bytes per
            // message and 8192 characters per string, so it only gets through with the raised
            // quotas.
            string registro = new string('r', 100000);
            Assert.Equal("qEmpleados SELECT [a," + registro + "]", GetRecords(new object[] { "a", registro }, out recs));
            Assert.Equal(2, recs);
            // A lone value goes out as a one-element array: "x" gives [x] and 1 record, and DBNull
            // gives one empty element, so "[]" and 1 record.
            Assert.Equal("qEmpleados SELECT [x]", GetRecords("x", out recs));
            Assert.Equal(1, recs);
            Assert.Equal("qEmpleados SELECT []", GetRecords(DBNull.Value, out recs));
            Assert.Equal(1, recs);
        }

        [Fact]
        public void ProviderRequests_AnswerFromTheirInput()
        {
            owner = "o";
            Assert.Equal("qCargos o", knm.AS_GetParams("qCargos", ref owner));
            Assert.Equal("qEmpleados 7", knm.AS_RowRequest("qEmpleados", 7, 2, ref owner));
            Assert.Equal(2, owner);
            Assert.Equal("qCargos [a,1]", knm.AS_DataRequest("qCargos", new object[] { "a", 1 }));
            Assert.Equal("qCargos []", knm.AS_DataRequest("qCargos", DBNull.Value));
            // Each provider is listed once, in order of first use in this session.
            Assert.Equal("qCargos,qEmpleados", knm.AS_GetProviderNames());
        }

        [Fact]
        public void AS_ApplyUpdates_And_AS_Execute_AnswerByRef()
        {
            int errores;
            // "r1;;r3" splits into r1, "" and r3; position 1 is empty, so the answer is "1" with
            // one error, and owner gets 3 - 1 = 2.
            Assert.Equal("1", knm.AS_ApplyUpdates("qEmpleados", "r1;;r3", -1, out errores, ref owner));
            Assert.Equal(1, errores);
            Assert.Equal(2, owner);
            Assert.Equal(DBNull.Value, knm.AS_ApplyUpdates("qEmpleados", "r1", -1, out errores, ref owner));
            Assert.Equal(0, errores);

            object parametros = "p";
            knm.AS_Execute("qEmpleados", "UPDATE", ref parametros, ref owner);
            Assert.Equal("UPDATE p", parametros);
            Assert.Equal("qEmpleados", owner);
        }

        [Fact]
        public void Generic_AnswersDataOut()
        {
            Assert.Equal(2, knm.Generic(new object[] { "a", 1 }, out dataOut));
            Assert.Equal(new object[] { "a", 1 }, dataOut);
            // DBNull goes out as a one-element array holding "", so the echo is {""} and the count
            // is 1.
            Assert.Equal(1, knm.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_AnswersTheServerClock()
        {
            Assert.InRange(knm.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_And_AsignaEmpresa_ActOnTheSession()
        {
            knm.ActualizarSalidas("NM001");
            knm.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal(new[] { "NM001" }, KactusService.Sesiones["ana"].Salidas);
            Assert.Equal("EMP01", KactusService.Sesiones["ana"].Empresa);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_AnswersEachProgram()
        {
            knm.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "/p", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "NM001.exe /p A ana", "NM002.exe /p A ana" }, dataOut);
        }

        [Fact]
        public void GenerarRMT_AnswersOrRaisesTheServerFault()
        {
            Assert.Equal(2, knm.GenerarRMT(new object[] { "a", "b" }));
            // The server's FaultException reaches the caller as a COMException with the same
            // message.
            Assert.Equal("No hay datos para generar el RMT", Assert.Throws<COMException>(() => knm.GenerarRMT(new object[0])).Message);
        }

        [Fact]
        public void EjecutarSQL_AnswersDataOutOrTheError()
        {
            Assert.Equal(0, knm.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            // Empresa is null because AsignaEmpresa was not called in this session.
            Assert.Equal(new object[] { "SELECT 1", "ana", null }, dataOut);
            Assert.Equal(1, knm.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Sentencia SQL vacia", error);
        }

        [Fact]
        public void LostSession_LogsInAgainOrRaisesTheInactivityMessage()
        {
            int recs;
            ReiniciarServidor();
            // After each restart, KNmIncos is expected to log in again for GetRecords and
            // EjecutarSQL, while Generic raises an error whose text ends in "ingrese nuevamente".
            Assert.Equal("qEmpleados SELECT [x]", GetRecords("x", out recs));
            ReiniciarServidor();
            Assert.Equal(0, knm.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            ReiniciarServidor();
            Assert.EndsWith("ingrese nuevamente", Assert.Throws<COMException>(() => knm.Generic(new object[] { "a" }, out dataOut)).Message);
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            knm.Dispose();
            // Once KNmIncos is disposed, a call raises a COMException instead of connecting again.
            Assert.Throws<COMException>(() => knm.BuscarFechaServidor());
        }
    }
}
