/*
 * Keeps named word lists in an SQLite file beside the executable. The table "dics" maps each
 * dictionary name to an integer id. Each dictionary's words live in their own table, "dic"
 * followed by that id, holding the word, its length and an optional hint. Each method builds SQL
 * text, quoting string values with Escape, and runs it through the manager. Query results come
 * back as DbResult and are closed in finally blocks so the manager's lock is released even when
 * reading fails.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Collections;

namespace PzlPaint
{
	public class PzlDictionary
	{
		SQLiteManager sm;
		HashSet<string> target_dic;
		public PzlDictionary()
		{
			target_dic = new HashSet<string>();
			string dbFile = Application.ExecutablePath;
			dbFile = Path.GetDirectoryName(dbFile) + Path.DirectorySeparatorChar + "dictionary.sqlite";
			sm = new SQLiteManager(dbFile);
			// On first use the database has no registry table, so an empty one is created.
			if (!sm.ExistTable("dics"))
			{
				sm.ExecScalar("create table dics (name text, id integer);");
			}
		}

		static string Escape(string value)
		{
			// Doubling quotes keeps a value inside its SQL literal, e.g. it's becomes it''s.
			return value == null ? null : value.Replace("'", "''");
		}

		public List<DictionaryData> EnumDictionaries()
		{
			List<DictionaryData> result = new List<DictionaryData>();
			DbResult reader = null;
			try
			{
				reader = sm.ExecCommand("select name, id from dics;");
				foreach (Dictionary<string, object> dic in reader)
				{
					// SQLite integers come back boxed as Int64, so the id is unboxed as long
					// before narrowing to int.
					result.Add(new DictionaryData()
					{
						name = (string)dic["name"],
						id = (int)(long)dic["id"],
					});
				}
			}
			finally 
			{
				if (reader != null)
					reader.Close();
			}
			return result;
		}

		public void SetDictionaryTarget(IEnumerable<string> target)
		{
			StringBuilder query = new StringBuilder();
			query.Append("select name from dics where ");
			bool first = true;
			// Names are joined with or, e.g. targets a and b give select name from dics where name
			// = 'a' or name = 'b';
			foreach (string t in target)
			{
				if (!first)
				{
					query.Append(" or ");
				}
				first = false;
				query.AppendFormat("name = '{0}'", Escape(t));
			}
			// An empty target selects nothing.
			if (first)
			{
				query.Append("0");
			}
			query.Append(";");
			DbResult reader = null;
			try
			{
				reader = sm.ExecCommand(query.ToString());
				// The new target replaces the earlier one.
				target_dic.Clear();
				foreach (Dictionary<string, object> res in reader)
				{
					// Only names that exist in dics end up in the set.
					target_dic.Add((string)res["name"]);
				}
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
			}
		}

		public int CreateDictionaryTable(string name)
		{
			if (ExistDictionary(name))
			{
				// Names must be unique in dics, so a duplicate name throws before anything is
				// written.
				throw new Exception();
			}
			int dicid = 1;
			object dic_maxid = sm.ExecScalar("select max(id) from dics");
			// max(id) is null on an empty registry, leaving the id at 1; with ids 1 and 4 present
			// the new id is 5.
			if (dic_maxid is Int64)
			{
				dicid = (int)(Int64)dic_maxid + 1;
			}
			sm.ExecNonQuery(string.Format("insert into dics values('{0}',{1});", Escape(name), dicid));
			// word is unique, and AppendWord uses insert or ignore, so a repeated word is skipped
			// silently.
			sm.ExecNonQuery(string.Format("create table dic{0} (word text unique, len integer, hint text);", dicid));
			sm.ExecNonQuery(string.Format("create index index{0} on dic{0} (word);", dicid));
			return dicid;
		}

		public void AppendWord(int id, string word, string hint)
		{
			StringBuilder query = new StringBuilder();
			query.AppendFormat("insert or ignore into dic{0}",id);
			if (hint == null)
			{
				// len stores string.Length, the count of UTF-16 characters.
				query.AppendFormat("(word, len) values ('{0}', {1});", Escape(word), word.Length);
			}
			else
			{
				query.AppendFormat("(word, len, hint) values ('{0}', {1}, '{2}');", Escape(word), word.Length, Escape(hint));
			}
			sm.ExecNonQuery(query.ToString());
		}

		public int GetDictionaryID(string name)
		{
			object o = sm.ExecScalar(string.Format("select id from dics where name='{0}';", Escape(name)));
			// When no row matches, the result is not Int64 and -1 is returned.
			if (o is Int64)
			{
				return (int)(Int64)o;
			}
			return -1;
		}

		public bool ExistDictionary(string name)
		{
			return GetDictionaryID(name) != -1;
		}

		public void DeleteDictionary(string name)
		{
			int id = GetDictionaryID(name);
			if (id != -1)
			{
				DeleteDictionary(id);
			}
		}

		public void DeleteDictionary(int id)
		{
			// The word table is dropped before its registry row is removed.
			sm.ExecNonQuery(string.Format("drop table dic{0};", id));
			sm.ExecNonQuery(string.Format("delete from dics where id={0};", id));
		}

		public void BeginTransaction()
		{
			sm.ExecNonQuery("begin;");
		}

		public void Rollback()
		{
			sm.ExecNonQuery("rollback;");
		}

		public void Commit()
		{
			sm.ExecNonQuery("commit;");
		}

		public SQLiteManager SQLite
		{
			get { return sm; }
		}
	}

	public class DictionaryData
	{
		public string name;
		public int id;
		public override string ToString()
		{
			return name;
		}
		public override bool Equals(object obj)
		{
			// An int argument matches on id. Any other argument falls back to reference equality.
			if (obj is Int32)
			{
				return id == (Int32)obj;
			}
			return base.Equals(obj);
		}
	}
}
