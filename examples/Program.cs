// Does what the COM host (the Delphi client) does: connects, logs in, reads the server's date and runs a SQL text.
// Use: Example.exe server port user password sql
using System;

using KNmIncosBD;

class Program
{
    static void Main(string[] args)
    {
        KNmIncos knm = new KNmIncos();
        try
        {
            knm.Set_Appserver(args[0], args[1]);

            object dataOut;
            string error;
            // A non-zero result means the login failed, with the reason in error, and then the
            // other calls are not tried.
            int login = knm.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + Texto(dataOut) + error);
            if (login != 0)
                return;

            Console.WriteLine("BuscarFechaServidor: " + knm.BuscarFechaServidor());

            int sql = knm.EjecutarSQL(new object[] { args[4] }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + sql + " " + Texto(dataOut) + error);
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error: " + ex.Message);
        }
        finally
        {
            knm.Dispose();
        }
    }

    static string Texto(object data)
    {
        // Array answers are joined with " | ". Anything else, null included, goes through
        // Convert.ToString.
        return data is object[] ? string.Join(" | ", (object[])data) : Convert.ToString(data);
    }
}
