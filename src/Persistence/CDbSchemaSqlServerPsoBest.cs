/*
 * SQL Server adapter. It turns .NET values into SQL literal text, converts values read back with
 * Convert, and runs statements over one SqlConnection and at most one SqlTransaction held in
 * fields. setConString must run first. Every later execute, executeInsert or query reopens the
 * connection if it was closed and joins the current transaction if one exists. transBegin pairs
 * with exactly one transCommit or transRollback, which clear the transaction so another can begin.
 */
using System;
using System.Data.SqlClient;

namespace PelnoVex.DORLEVIA.Persistence
{
    [Serializable()]
    public class CDbSchemaSqlServerPsoBest: IDbSchema
    {
        private SqlConnection mDbCon;
        private SqlTransaction mTransaction;
        /// <summary>
        /// Format for the date part of DateTime literals; the constructor sets it to
        /// day.month.year.
        /// </summary>
        private string mDateTimeFormatString;
		private String mConnectionString;
		
		public String ConnectionString {
			get { return mConnectionString; }
			set { mConnectionString = value; }
		}

        public string DateTimeFormatString
        {
            get { return mDateTimeFormatString; }
            set { mDateTimeFormatString = value; }
        }

        public CDbSchemaSqlServerPsoBest()
        {
            mDateTimeFormatString = "dd.MM.yyyy";
        }
		/// <summary>
		/// A null becomes the bare NULL keyword. Otherwise the text is quoted with its apostrophes
		/// doubled, so O'Brien becomes 'O''Brien'.
		/// </summary>
		public String strip(String s) {
			if (s == null) {
				return "NULL";
			} else {
				return "'" + s.Replace("'", "''") + "'"; // apostrophe (') with two apostrophes ('')
			}
		}
		public String parseString(Object o) {
			return Convert.ToString(o);
		}
        /// <summary>
        /// Only a C# null maps to -1; every other value goes to Convert.
        /// </summary>
        public double parseDouble(Object o)
        {
            if (o == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToDouble(o);
            }
        }
        public decimal parseDecimal(Object o)
        {
            return Convert.ToDecimal(o);
        }
        public int parseInt32(Object o)
        {
            if (o == null)
            {
                return -1;
            }
            else
            {
                return Convert.ToInt32(o);
            }
        }
        public DateTime parseDateTime(Object o)
        {
            return Convert.ToDateTime(o);
        }
        public bool parseBoolean(Object o)
        {
            return Convert.ToBoolean(o);
        }
        
        public Object getDbCon() {
			// return open database connection 
			return getOpenDbCon();
		}

        /// <summary>
        /// Returns null until setConString has created the connection. It opens the connection only
        /// when it is Closed and has a connection string.
        /// </summary>
        private SqlConnection getOpenDbCon()
        {
            if (mDbCon == null)
            {
                return null;
            }
            else
            {
                // if db connection exists but is closed then open it
                 if (mDbCon.State == System.Data.ConnectionState.Closed &&
                 mDbCon.ConnectionString.Length > 0) {
                 mDbCon.Open();
                 }
                return mDbCon;
            }
        }
        /// <summary>
        /// Closes the connection but keeps the object, so the next call reopens it.
        /// </summary>
        public void closeDbCon()
        {
            if (mDbCon == null)
            {
                return;
            }
            else
            {
                if (mDbCon.State != System.Data.ConnectionState.Closed)
                {
                    mDbCon.Close();
                }
            }
        }
		
		/// <summary>
		/// Cuts to maxSize before quoting, so doubled apostrophes do not count: abcdef with 3 gives
		/// 'abc'. maxSize must not be negative, or Substring throws.
		/// </summary>
		public String strip(String s, int maxSize)
        {
			if (s == null)
            {
				return "NULL";
            }
            else
            {
                if (s.Length > maxSize)
                {
                    // ggf. letzte Zeichen abhacken
                    s = s.Substring(0, maxSize);
                }
                return strip(s);
            }
		}
        public String strip(int i)
        {
			return Convert.ToString(i);
		}
        /// <summary>
        /// Convert.ToString follows the current culture, so a decimal comma as in 1,5 is turned
        /// into 1.5 for SQL.
        /// </summary>
        public String strip(double i)
        {
			String str = Convert.ToString(i);
			str = str.Replace(",", "."); // Kommas dürfen beim insert nicht verwendet werden
			return str;
		}
        public String strip(decimal d)
        {
            String str = Convert.ToString(d);
            str = str.Replace(",", "."); // Kommas dürfen beim insert nicht verwendet werden
            return str;
        }
        public String strip(bool b)
        {
			if (b) {
				return "1";
			} else {
				return "0";
			}
		}
		/// <summary>
		/// new DateTime(0) is DateTime.MinValue and is written as NULL. Other values get the date
		/// in mDateTimeFormatString. Only when the time is not midnight is a space and HH:mm:ss
		/// added, all inside one pair of apostrophes.
		/// </summary>
		public String strip(DateTime dt) {
            String sqlDateTime;
            if (dt == new DateTime(0))
            {
                sqlDateTime = "NULL";
            }
            else
            {

                sqlDateTime = "'" + dt.ToString(mDateTimeFormatString);
                if (dt.ToString("HH:mm:ss") != "00:00:00")
                {
                    sqlDateTime = sqlDateTime + " " + dt.ToString("HH:mm:ss");
                }
                sqlDateTime = sqlDateTime + "'";
            }
            return sqlDateTime;
		}
        /// <summary>
        /// Runs inside the current transaction, or without one when none was begun.
        /// </summary>
        public void execute(String sql)
        {
            mDbCon = getOpenDbCon();
            SqlCommand microsoftSqlCommand = new SqlCommand(sql, mDbCon, mTransaction);
            microsoftSqlCommand.ExecuteNonQuery();
		}
        public int executeInsert(String sql)
        {
            mDbCon = getOpenDbCon();
            // Ensures a trailing semicolon so the appended SELECT forms a second statement. An
            // empty string makes Substring throw.
            if (sql.Substring(sql.Length - 1, 1) != ";")
            {
                sql = sql + ";";
            }
            sql = sql + "SELECT @@IDENTITY";
            SqlCommand microsoftSqlCommand = new SqlCommand(sql, mDbCon, mTransaction);
            // ExecuteScalar returns the first column of the first row, here the last identity
            // value of the session, converted to int.
            return Convert.ToInt32(microsoftSqlCommand.ExecuteScalar());
		}

        /// <summary>
        /// The connection object is created once and reused. ADO.NET allows changing its connection
        /// string only while it is closed.
        /// </summary>
        public void setConString(String s)
        {
            if (mDbCon == null)
            {
                mDbCon = new SqlConnection(s);
            }
            closeDbCon();
            mDbCon.ConnectionString=s;
		}
		public System.Data.DataSet query(string sql) {
			// only open connection if no one exists.
			mDbCon = getOpenDbCon();
			// create the dataset, adapter and sql-command
			System.Data.DataSet ds = new System.Data.DataSet();
			SqlCommand dac = new SqlCommand(sql, mDbCon,mTransaction);
			// now create the adapter
			SqlDataAdapter da = new SqlDataAdapter(dac);
			// fill dataset
			da.Fill(ds);
			return ds;
		}
		/// <summary>
		/// Only one transaction may be open at a time, and a second call throws. A failing
		/// BeginTransaction is rethrown with the original as the inner exception.
		/// </summary>
		public void transBegin() {
            String msg;
            // only open connection if no one exists.
            SqlConnection dbCon = getOpenDbCon();
			if (mTransaction!=null) {
				msg = "Es ist bereits eine Transaktion auf fachlicher Ebene gestartet!";
                throw new Exception(msg);
			}
			try {
                mTransaction = dbCon.BeginTransaction();
			} catch (Exception e) {
                msg = "Transaktion konnte nicht gestartet werden!";
                mTransaction = null;
                throw new Exception(msg, e);
			}
		}
		/// <summary>
		/// Must follow transBegin. The finally clears the transaction even when Commit throws.
		/// </summary>
		public void transCommit() {
			try {
                mTransaction.Commit();
			} finally {
                mTransaction = null;
			}
		}
        public void transRollback()
        {
            try
            {
                mTransaction.Rollback();
			} finally {
                mTransaction = null;
			}
		}

        /// <summary>
        /// Wraps the name in square brackets, so Order Items becomes [Order Items].
        /// </summary>
        public string stripTableName(string tblName)
        {
            return "[" + tblName + "]";
        }

    }
}
