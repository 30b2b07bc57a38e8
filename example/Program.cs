using System;

namespace Example
{
    /// <summary>
    /// Does the desktop application's part: logs in through KNmRalrenex, reads the server's date
    /// and one set of records, then disposes it. Arguments: host port user password.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new KNmRalrenexBD.KNmRalrenex();
            server.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            int login = server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
            Console.WriteLine("Login: " + login + " " + error);
            if (login == 0)
            {
                Console.WriteLine("Server date: " + server.BuscarFechaServidor());
                int recsOut;
                object parameters = DBNull.Value, ownerData = "";
                object records = server.AS_GetRecords("Empleados", -1, out recsOut, 0, "select * from empleados", ref parameters, ref ownerData);
                Console.WriteLine("Records (" + recsOut + "): " + records);
            }
            server.Dispose();
        }
    }
}
