using System;
using FSServer.Properties;
using MySqlConnector;

namespace FSServer.Classes
{
    /// <summary>
    /// The queries of the security checks. Each query takes its own connection from the pool, so
    /// the clients' callbacks can run at once.
    /// </summary>
    public class Database : IDisposable
    {
        /// <summary>
        /// Opens one connection at start, so that a wrong setting or a stopped server fails OnStart.
        /// </summary>
        public Database()
        {
            Open().Dispose();
        }

        public bool IsHardwareBanned(string MacAddress, string UniqueID)
        {
            return Convert.ToInt64(ExecuteScalar("SELECT COUNT(*) FROM bans WHERE mac_address = @MacAddress OR unique_id = @UniqueID",
                                                 new MySqlParameter("@MacAddress", MacAddress),
                                                 new MySqlParameter("@UniqueID", UniqueID))) > 0;
        }

        /// <summary>
        /// Null when no account has the token.
        /// </summary>
        public bool? IsAccountBanned(string Token)
        {
            object SBanned = ExecuteScalar("SELECT banned FROM accounts WHERE token = @Token",
                                           new MySqlParameter("@Token", Token));
            return SBanned == null ? (bool?)null : Convert.ToBoolean(SBanned);
        }

        private object ExecuteScalar(string Query, params MySqlParameter[] Parameters)
        {
            using (MySqlConnection SConnection = Open())
            using (MySqlCommand SCommand = new MySqlCommand(Query, SConnection))
            {
                SCommand.Parameters.AddRange(Parameters);
                return SCommand.ExecuteScalar();
            }
        }

        private MySqlConnection Open()
        {
            MySqlConnection SConnection = new MySqlConnection(Settings.Default.Database_ConnectionString);
            SConnection.Open();
            return SConnection;
        }

        public void Dispose()
        {
            MySqlConnection.ClearAllPools();
        }
    }
}
