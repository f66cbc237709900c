/*
 * Runs a database command and exposes its rows as a forward-only sequence, each row a dictionary
 * from column name to value. The constructor takes the monitor on the given lock object, and Close
 * releases it. So every instance must be closed, on the thread that created it, before other users
 * of that lock can proceed. The object is its own enumerator, so it can be walked only once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using System.Collections;

namespace PzlPaint
{
	public class DbResult : IEnumerable, IEnumerator
	{
		object lockobj;
		System.Data.Common.DbCommand command;
		System.Data.Common.DbDataReader reader;

		void Initialize(System.Data.Common.DbCommand command, object lockobj)
		{
			this.lockobj = lockobj;
			this.command = command;

			// The lock is taken before the reader opens and stays held until Close.
			System.Threading.Monitor.Enter(lockobj);
			reader = command.ExecuteReader();
		}
		public DbResult(System.Data.Common.DbCommand command, object lockobj)
		{
			Initialize(command, lockobj);
		}
		public Dictionary<string, object> DataTypeName
		{
			get 
			{
				Dictionary<string, object> result = new Dictionary<string, object>();
				for (int i = 0; i < reader.FieldCount; ++i)
				{
					// If two columns share a name, the later column's type replaces the earlier
					// one.
					result[reader.GetName(i)] = reader.GetDataTypeName(i);
				}
				return result;
			}
		}
		public int FieldCount
		{
			get { return reader.FieldCount; }
		}

		#region IEnumerator メンバ
		public object Current
		{
			get {
				Dictionary<string, object> result = new Dictionary<string, object>();
				for (int i = 0; i < reader.FieldCount; ++i)
				{
					// DBNull is turned into a plain null so callers can test rows with a null
					// check.
					result[reader.GetName(i)] = (reader.IsDBNull(i)) ? null : reader.GetValue(i);
				}
				return result;
			}
		}

		public bool MoveNext()
		{
			// Returns false once the reader has passed the last row.
			return reader.Read();
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// Monitor.Exit needs the thread that entered the lock, so Close must run on the
		/// constructing thread.
		/// </summary>
		public void Close()
		{
			reader.Close();
			command.Dispose();
			// The reader and the command are closed before the lock is released.
			System.Threading.Monitor.Exit(lockobj);
		}

		#endregion

		#region IEnumerable メンバ

		public IEnumerator GetEnumerator()
		{
			// Returning this means a second foreach continues from the current row rather than
			// starting over.
			return this;
		}

		#endregion
	}
}
