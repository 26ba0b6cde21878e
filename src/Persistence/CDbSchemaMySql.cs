/*
 * MySQL implementation of IDbSchema: it turns values into SQL literal text for callers that build
 * statements, runs statements over one lazily opened connection, and converts returned column
 * values. setConString must be called first, because until then getDbCon returns null. Every
 * command is bound to the current transaction, so statements between transBegin and transCommit or
 * transRollback run inside it.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;

namespace PelnoVex.DORLEVIA.Persistence {
	public class CDbSchemaMySql : IDbSchema {
		private MySqlConnection mDbCon = null;
		private MySqlTransaction mTransaction = null;

		/// <summary>
		/// Builds a quoted string literal: null becomes the keyword NULL, and backslashes and
		/// single quotes are doubled, so it's becomes 'it''s'.
		/// </summary>
		public String strip(String s) {
			if(s == null) {
				return "NULL";
			}
			return "'" + s.Replace("\\", "\\\\").Replace("'","''") + "'";
		}

		public String parseString(Object o) {
			return Convert.ToString(o);
		}

		public Double parseDouble(Object o) {
			return Convert.ToDouble(o);
		}

		public Decimal parseDecimal(Object o) {
			return Convert.ToDecimal(o);
		}

		public Int32 parseInt32(Object o) {
			return Convert.ToInt32(o);
		}

		/// <summary>
		/// Eight characters with a colon are taken as a bare time such as 13:45:00 and prefixed
		/// with the date of DateTime(0), so only the time of day carries meaning; an empty value
		/// gives DateTime(0), and a null argument throws when ToString is called.
		/// </summary>
		public DateTime parseDateTime(Object o) {
			try {
				if(o.ToString().Length == 8)  {
					if(o.ToString().IndexOf(':') >= 0) {
						DateTime lvDateBase = new DateTime(0);
						string lvTime = lvDateBase.ToString("dd.MM.yyyy") + " " + o.ToString();
						return Convert.ToDateTime(lvTime);
					} else {
						return Convert.ToDateTime(o);
					}
				} else if(o.ToString().Length > 0)  {
					return Convert.ToDateTime(o);
				} else {
					return new DateTime(0);
				}

			} catch(Exception e) {
				throw e;
			}
		}

		public Boolean parseBoolean(Object o) {
			return Convert.ToBoolean(o);
		}

		public Object getDbCon() {
			return this.getOpenDbCon();
		}

		/// <summary>
		/// Opens the connection on demand only when it is closed and has a connection string;
		/// returns null before setConString.
		/// </summary>
		private MySqlConnection getOpenDbCon() {
			if(this.mDbCon == null) {
				return null;
			}
			if(this.mDbCon.State == System.Data.ConnectionState.Closed && this.mDbCon.ConnectionString.Length > 0) {
				this.mDbCon.Open();
			}
			return this.mDbCon;
		}

		public void closeDbCon() {
			if(this.mDbCon == null) {
				return;
			}
			if(this.mDbCon.State != System.Data.ConnectionState.Closed) {
				this.mDbCon.Close();
			}
		}

		/// <summary>
		/// Truncates before escaping, so the literal can be longer than maxSize: maxSize 3 and ab'c
		/// give ab' and then 'ab'''.
		/// </summary>
		public String strip(String s, Int32 maxSize) {

			if(s == null) {
				return "NULL";
			}

			if(s.Length > maxSize) {
				s = s.Substring(0, maxSize);
			}

			return this.strip(s);
		}
		public String strip(Int32 i) {
			return i.ToString();
		}

		/// <summary>
		/// Convert.ToString follows the current culture, so a comma decimal separator is replaced
		/// to give the dot MySQL expects, e.g. 3,5 becomes 3.5.
		/// </summary>
		public String strip(Double i) {
			String lvNumber = Convert.ToString(i);
			lvNumber = lvNumber.Replace(",",".");
			return lvNumber;
		}
		public String strip(decimal d) {
			String lvNumber = Convert.ToString(d);
			lvNumber = lvNumber.Replace(",",".");
			return lvNumber;
		}
		public String strip(Boolean b) {
			if(b) return "1";
			return "0";
		}

		/// <summary>
		/// The time is added only when it is not midnight: 14:30 gives the quoted date followed by
		/// 14:30:00, while midnight gives just the quoted date.
		/// </summary>
		public String strip(DateTime dt) {
			String lvResult ="'" + dt.ToString("yyyy-MM-dd") ;
			if (dt.ToString("HH:mm:ss")!= "00:00:00") {
				lvResult = lvResult + " " +dt.ToString("HH:mm:ss");
			}
			lvResult= lvResult + "'";
			return lvResult;
		}

		public void execute(String sql) {
			mDbCon = this.getOpenDbCon();
			MySqlCommand cmd = new MySqlCommand(sql, this.mDbCon, this.mTransaction);
			cmd.ExecuteNonQuery();
		}

		public Int32 executeInsert(String sql) {
			// MySQL
			mDbCon = this.getOpenDbCon();
			// Ensures a statement separator before the id query is appended; an empty sql string
			// throws here.
			if(sql.Substring(sql.Length-1,1) != ";") {
				sql = sql + ";";
			}
			// LAST_INSERT_ID is per connection, and one command runs both statements on it, so
			// ExecuteScalar returns the id generated by this insert.
			sql = sql + "SELECT LAST_INSERT_ID()";
			MySqlCommand cmd = new MySqlCommand(sql, this.mDbCon, this.mTransaction);
			return Convert.ToInt32(cmd.ExecuteScalar());
		}

		public void setConString(String s) {
			if(mDbCon == null) {
				mDbCon = new MySqlConnection(s);
			}
			// The connection must be closed before its ConnectionString can be changed.
			this.closeDbCon();
			mDbCon.ConnectionString = s;
		}

		public DataSet query(String sql) {
			mDbCon = this.getOpenDbCon();
			DataSet ds = new DataSet();
			MySqlCommand cmd = new MySqlCommand(sql, this.mDbCon, this.mTransaction);
			MySqlDataAdapter da = new MySqlDataAdapter(cmd);
			da.Fill(ds);
			return ds;
		}

		public void transBegin() {
			mDbCon = this.getOpenDbCon();
			String lvMessage;
			// Only one transaction at a time; a nested begin throws instead of starting a second.
			if(this.mTransaction != null) {
				lvMessage = "Es ist bereits eine Transaktion auf fachlicher Ebene gestartet!";
				throw new Exception(lvMessage);
			}
			try {
				// BeginTransaction needs an open connection, which getOpenDbCon just ensured.
				this.mTransaction = this.mDbCon.BeginTransaction();
			} catch(Exception e) {
				lvMessage = "Transaktion konnte nicht gestartet werden!";
				this.mTransaction = null;
				throw new Exception(lvMessage, e);
			}
		}

		public void transCommit() {
			try {
				this.mTransaction.Commit();
			} finally {
				// Cleared even if Commit throws, so a later transBegin is allowed; without a begun
				// transaction this throws NullReferenceException and the field stays null.
				this.mTransaction = null;
			}
		}

		public void transRollback() {
			try {
				this.mTransaction.Rollback();
			} finally {
				this.mTransaction=null;
			}
		}

		/// <summary>
		/// Wraps the name in backticks, MySQL's identifier quote.
		/// </summary>
		public string stripTableName(String tblName) {
			return "`" + tblName + "`";
		}
	}
}
