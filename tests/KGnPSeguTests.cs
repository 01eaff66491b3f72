/*
 * Runs KGnPSegu end to end against the KGnPSeguWCF service hosted in this same process over
 * net.tcp on a free loopback port. xUnit builds a new instance for every test, so the constructor
 * opens a host and logs in as "usuario" with password "clave", and Dispose closes both. The stub
 * keeps its records in a static dictionary that every host in the process shares. So each test
 * writes to its own provider name, and data survives a host restart. The assertions also fix how
 * KGnPSegu maps WCF results and faults onto COM-style values.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KGnPSeguBD;
using Xunit;

// Cada prueba usa KGnPSegu como el cliente Delphi: new, Set_Appserver, ProgramLogin; cada una con su servidor,
// porque el TcpChannelListener de Mono puede perder una conexión que llega mientras cierra la sesión anterior.
public class KGnPSeguTests : IDisposable
{
    readonly int puerto = PuertoLibre();
    /// <summary>
    /// Not readonly because the reconnection test replaces it with a reopened host, which Dispose
    /// must then close.
    /// </summary>
    ServiceHost host;
    readonly KGnPSegu segu;
    readonly int resultado;
    readonly object datos;
    /// <summary>
    /// Passed by ref as OwnerData, which a readonly field cannot be outside the constructor.
    /// </summary>
    object owner;

    public KGnPSeguTests()
    {
        host = KGnPSeguWCF.KGnPSeguWCF.Abrir(puerto);
        string error;
        segu = Conectar("clave", out resultado, out datos, out error);
    }

    public void Dispose()
    {
        segu.Dispose();
        host.Close();
    }

    static int PuertoLibre()
    {
        // Port 0 lets the OS choose a free port; the listener is stopped at once so that
        // ServiceHost can bind that port.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int p = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return p;
    }

    KGnPSegu Conectar(string clave, out int resultado, out object datos, out string error)
    {
        // Set_Appserver comes before ProgramLogin, the same order Cliente uses.
        KGnPSegu s = new KGnPSegu();
        s.Set_Appserver("localhost", puerto.ToString());
        resultado = s.ProgramLogin(new object[] { "usuario", clave }, out datos, out error);
        return s;
    }

    [Fact]
    public void ProgramLogin_DevuelveElUsuario_OElErrorDelServidor()
    {
        Assert.Equal(0, resultado);
        // The stub's login answers with { user, server time }, so element 0 is the name that was
        // sent.
        Assert.Equal("usuario", ((object[])datos)[0]);

        int r; object d; string error;
        // An empty password gives result 1 from the stub's check; this extra client is disposed at
        // once.
        Conectar("", out r, out d, out error).Dispose();
        Assert.Equal(1, r);
        Assert.Equal("Usuario o clave vacíos", error);
    }

    [Fact]
    public void AS_ApplyUpdates_Y_AS_GetRecords()
    {
        int errores, recs;
        // "1;Ana\n2;Luis" holds two records keyed "1" and "2". The stub returns null here, and the
        // test expects it as DBNull.Value.
        Assert.Equal(DBNull.Value, segu.AS_ApplyUpdates("clientes", "1;Ana\n2;Luis", -1, out errores, ref owner));
        Assert.Equal(0, errores);

        object parametros = DBNull.Value;
        // Count 1 makes the stub take just the first record; -1 below becomes int.MaxValue, so it
        // takes all of them.
        Assert.Equal("1;Ana", segu.AS_GetRecords("clientes", 1, out recs, 0, null, ref parametros, ref owner));
        Assert.Equal(1, recs);
        // The test expects Params, which went in as DBNull.Value, to come back as "".
        Assert.Equal("", parametros);
        Assert.Equal("1;Ana\n2;Luis", segu.AS_GetRecords("clientes", -1, out recs, 0, null, ref parametros, ref owner));
        Assert.Equal(2, recs);
    }

    [Fact]
    public void Proveedores_Nombres_Parametros_Filas_Datos_Y_Execute()
    {
        int errores;
        segu.AS_ApplyUpdates("productos", "a;Mesa\nb;Silla\nc;Mesa de noche", -1, out errores, ref owner);
        Assert.Contains("productos", ((string)segu.AS_GetProviderNames()).Split(','));
        // The stub answers AS_GetParams with the number of records, 3 here.
        Assert.Equal(3, segu.AS_GetParams("productos", ref owner));
        Assert.Equal("b;Silla", segu.AS_RowRequest("productos", "b", 0, ref owner));
        // The stub filters by substring, so "Mesa" matches both "a;Mesa" and "c;Mesa de noche".
        Assert.Equal("a;Mesa\nc;Mesa de noche", segu.AS_DataRequest("productos", new object[] { "Mesa" }));
        // All three are expected, which is what the stub returns for an empty filter, since every
        // string contains "".
        Assert.Equal("a;Mesa\nb;Silla\nc;Mesa de noche", segu.AS_DataRequest("productos", DBNull.Value));

        object parametros = null;
        // The stub's AS_Execute deletes the records whose key equals CommandText, so the row keyed
        // "b" goes and the lookup below finds nothing.
        segu.AS_Execute("productos", "b", ref parametros, ref owner);
        Assert.Null(segu.AS_RowRequest("productos", "b", 0, ref owner));
    }

    [Fact]
    public void LlamadasKactus()
    {
        object salida;
        string error;
        Assert.Equal(2, segu.Generic(new object[] { "x", 5 }, out salida));
        Assert.Equal(new object[] { "x", 5 }, salida);
        // A DBNull.Value input is expected to reach the stub as a one-element array.
        Assert.Equal(1, segu.Generic(DBNull.Value, out salida));
        Assert.InRange(segu.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));

        segu.BuscarPathProgramaArreglo(new object[] { "KNmTeso", "KNmNomi" }, "", "U", "usuario", out salida);
        // The stub joins each name with its base directory and adds ".exe", so element 1 ends in
        // "KNmNomi.exe".
        Assert.EndsWith("KNmNomi.exe", (string)((object[])salida)[1]);
        Assert.Equal(2, segu.GenerarRMT(new object[] { "a", "b" }));

        Assert.Equal(0, segu.EjecutarSQL(new object[] { "SELECT 1", "x" }, out salida, out error));
        Assert.Equal("SELECT 1", ((object[])salida)[0]);
        Assert.Equal(1, segu.EjecutarSQL(new object[] { "" }, out salida, out error));
        Assert.Equal("Sentencia vacía", error);
    }

    [Fact]
    public void ActualizarSalidas_Y_AsignaEmpresa_LleganAlServidor()
    {
        TextWriter consola = Console.Out;
        StringWriter salida = new StringWriter();
        // The stub writes to Console in this same process, so redirecting Console.Out captures it.
        // The finally block restores it even if a call throws.
        Console.SetOut(salida);
        try
        {
            segu.ActualizarSalidas("KNmNomi");
            segu.AsignaEmpresa(new object[] { "420", "Kactus" });
        }
        finally
        {
            Console.SetOut(consola);
        }
        // The user name shows that the session started by the constructor's login reached these
        // calls.
        Assert.Contains("ActualizarSalidas usuario: KNmNomi", salida.ToString());
        Assert.Contains("AsignaEmpresa usuario: 420,Kactus", salida.ToString());
    }

    [Fact]
    public void FallaDelServidor_LlegaComoCOMException()
    {
        // The stub throws InvalidOperationException for an unknown provider and puts exception
        // details in faults. The test expects the message inside a COMException.
        COMException e = Assert.Throws<COMException>(() => segu.AS_GetParams("noexiste", ref owner));
        Assert.Contains("Proveedor desconocido: noexiste", e.Message);
    }

    [Fact]
    public void SesionCaida_SeReconectaYVuelveAIniciarSesion()
    {
        int errores, recs;
        segu.AS_ApplyUpdates("reconexion", "1;Ana\n2;Luis", -1, out errores, ref owner);
        // The restarted host answers on the same port with a new per-session instance that has no
        // user, so the read below succeeds only if KGnPSegu connects and logs in again.
        host.Close();
        host = KGnPSeguWCF.KGnPSeguWCF.Abrir(puerto);

        object parametros = DBNull.Value;
        Assert.Equal("1;Ana\n2;Luis", segu.AS_GetRecords("reconexion", -1, out recs, 0, "", ref parametros, ref owner));
        Assert.Equal(2, recs);
    }

    [Fact]
    public void Dispose_CierraElCanal()
    {
        segu.Dispose();
        object salida;
        // Any call after Dispose is expected to fail as a COMException.
        Assert.Throws<COMException>(() => segu.Generic(new object[] { "x" }, out salida));
    }
}
