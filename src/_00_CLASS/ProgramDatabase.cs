using System.Configuration;
using System.Data.SqlClient;

namespace Calsaria._00_CLASS
{
    /// <summary>
    /// The program-wide SQL Server connection and the command that runs on it. Callers open and close it.
    /// </summary>
    public static class ProgramDatabase
    {
        public static SqlConnection MssqlConncetion = new SqlConnection(ConfigurationManager.ConnectionStrings["MSSQL"].ConnectionString);
        public static SqlCommand MssqlCommand = MssqlConncetion.CreateCommand();
    }
}
