/*
 * Prints a greeting, then tries to open a MySQL connection to a local database from fixed
 * settings, printing the connection string with its password masked and reporting success or every
 * nested error message.
 */
using System;
using MySqlConnector;

public static partial class Functions
{
    public static void Start()
    {
        System.Console.WriteLine("Hello x#!");
        MySQLCheck();
    }
    public static void MySQLCheck()
    {
        try
        {
            using MySqlConnection conn = new MySqlConnection();
            MySqlConnectionStringBuilder sb = new MySqlConnectionStringBuilder();
            sb.Server = "localhost";
            sb.Database = "summit";
            sb.UserID = "summituser";
            sb.Password = "<password>";
            var cs = sb.ConnectionString;
            // A separate builder parsed from cs, so masking its password leaves cs intact for
            // connecting.
            var shown = new MySqlConnectionStringBuilder(cs);
            shown.Password = "***";
            System.Console.WriteLine(shown.ConnectionString);
            conn.ConnectionString = cs;
            conn.Open();
            if (conn.State == System.Data.ConnectionState.Open)
            {
                System.Console.WriteLine("Connection open");
            }
        }
        catch (Exception e)
        {
            System.Console.WriteLine(e.Message);
            // Walks the inner-exception chain so that wrapped causes are printed too.
            while (e.InnerException != null)
            {
                e = e.InnerException;
                System.Console.WriteLine(e.Message);
            }
        }
    }
}
