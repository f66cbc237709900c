/*
 * Holds one open SQLite connection to a database file and creates the file first if it is missing.
 * SQL text runs against that connection: ExecNonQuery lets errors escape and ExecScalar turns them
 * into null. ExecCommand binds its arguments and passes the command, together with a shared lock
 * object, to a DbResult.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;

namespace PzlPaint
{
    public class SQLiteManager : IDisposable
    {
        DbConnection connection;

        /// <summary>
        /// The same object goes to every DbResult; if the DbResult constructor throws, ExecCommand
        /// exits this object's monitor before rethrowing.
        /// </summary>
        readonly object lockobj = new object();

        public SQLiteManager(string path)
        {
            if (!System.IO.File.Exists(path))
            {
                SQLiteConnection.CreateFile(path);
            }
            connection = new SQLiteConnection("Data Source=" + path);
            connection.Open();
        }

        ~SQLiteManager()
        {
            this.Dispose();
        }

        /// <summary>
        /// The finalizer and explicit callers share this method, and setting connection to null
        /// makes a second call do nothing. Every Exec method needs the connection, so none may be
        /// called after Dispose.
        /// </summary>
        public void Dispose()
        {
            if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }
        }

        public void ExecNonQuery(string sqlcmd)
        {
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = sqlcmd;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns null both when the query yields no value and when it throws, because every
        /// exception is swallowed; callers cannot tell the two cases apart.
        /// </summary>
        public object ExecScalar(string sqlcmd)
        {
            object ret = null;
            try
            {
                using (DbCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText = sqlcmd;
                    ret = cmd.ExecuteScalar();
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }

        public DbResult ExecCommand(string sqlcmd, params object[] args)
        {
            DbResult result = null;
            DbCommand cmd = connection.CreateCommand();
            cmd.CommandText = sqlcmd;
            // Values go in as parameters @p0, @p1, ... in order.
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.Add(new SQLiteParameter("@p" + i, args[i]));
            try
            {
                result = new DbResult(cmd, lockobj);
            }
            catch (Exception)
            {
                System.Threading.Monitor.Exit(lockobj);
                throw;
            }
            return result;
        }

        public bool ExistTable(string tablename)
        {
            // Single quotes in the name are doubled and null is treated as empty, so the name a'b
            // is queried as 'a''b'; a null from ExecScalar means there is no such table.
            object ret = ExecScalar(string.Format("SELECT name FROM sqlite_master WHERE type='table' AND name='{0}';", (tablename ?? string.Empty).Replace("'", "''")));
            return (ret != null);
        }

    }
}
