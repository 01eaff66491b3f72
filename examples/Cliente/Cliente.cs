// Hace lo que hace el cliente Delphi: Cliente <host> <puerto> <usuario> <clave>
using System;

class Cliente
{
    static void Main(string[] args)
    {
        // Arguments, in order: host, port, user, password.
        KGnPSeguBD.KGnPSegu segu = new KGnPSeguBD.KGnPSegu();
        segu.Set_Appserver(args[0], args[1]);
        object datos;
        string error;
        // datos is declared as object, and an out argument must match the parameter type exactly.
        int resultado = segu.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
        Console.WriteLine("ProgramLogin: " + resultado + " " + error);
        // 0 means the login succeeded; only then are the further calls made.
        if (resultado == 0)
        {
            Console.WriteLine("BuscarFechaServidor: " + segu.BuscarFechaServidor());
            Console.WriteLine("AS_GetProviderNames: " + segu.AS_GetProviderNames());
        }
        segu.Dispose();
    }
}
