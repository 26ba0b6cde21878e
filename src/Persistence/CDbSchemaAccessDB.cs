/*
 * Desktop-database adapter over OLE DB with the same members as the SQL Server one. It renders
 * values as SQL literals, converts read values with Convert, and runs statements over one
 * OleDbConnection and at most one OleDbTransaction kept in fields. setConString must be called
 * before any statement. Each statement reopens a closed connection and joins the current
 * transaction, and transBegin is paired with one transCommit or transRollback.
 */
using System;
using System.Data.OleDb;

namespace PelnoVex.DORLEVIA.Persistence
{
    public class CDbSchemaAccessDB : IDbSchema
    {
        private OleDbConnection mDbCon;
        private OleDbTransaction mTransaction;

        public Object getDbCon()
        {
            // return open database connection 
            return getOpenDbCon();
        }

        /// <summary>
        /// Returns null before setConString. Otherwise it opens the connection only if it is Closed
        /// and a connection string is set.
        /// </summary>
        private OleDbConnection getOpenDbCon()
        {
            if (mDbCon == null)
            {
                return null;
            }
            else
            {
                // if db connection exists but is closed then open it
                if (mDbCon.State == System.Data.ConnectionState.Closed &&
                mDbCon.ConnectionString.Length > 0)
                {
                    mDbCon.Open();
                }
                return mDbCon;
            }
        }

        public void closeDbCon()
        {
            if (mDbCon == null)
            {
                return;
            }
            else
            {
                if (mDbCon.State !=
                System.Data.ConnectionState.Closed)
                {
                    mDbCon.Close();
                }
            }
        }

        public String parseString(Object o)
        {
            return Convert.ToString(o);
        }
        /// <summary>
        /// Convert maps a C# null to 0 here, not to -1 as in the SQL Server adapter.
        /// </summary>
        public double parseDouble(Object o)
        {
            return Convert.ToDouble(o);
        }
        public decimal parseDecimal(Object o)
        {
            return Convert.ToDecimal(o);
        }
        public int parseInt32(Object o)
        {
            return Convert.ToInt32(o);
        }
        public DateTime parseDateTime(Object o)
        {
            return Convert.ToDateTime(o);
        }
        public bool parseBoolean(Object o)
        {
            return Convert.ToBoolean(o);
        }
        /// <summary>
        /// A null gives the NULL keyword. Other text is wrapped in apostrophes with each inner
        /// apostrophe doubled, so it's becomes 'it''s'.
        /// </summary>
        public String strip(String s)
        {
            if (s == null)
            {
                return "NULL";
            }
            else
            {
                return "'" + s.Replace("'", "''") + "'"; // apostrophe (') with two apostrophes ('')
            }
        }
        /// <summary>
        /// Truncation happens on the raw text before quoting. A negative maxSize makes Substring
        /// throw.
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
        /// Replaces a culture decimal comma with a dot, so 2,75 becomes 2.75.
        /// </summary>
        public String strip(double i)
        {
            String str = Convert.ToString(i);
            str = str.Replace(",", "."); // Kommas dürfen beim insert nicht
                                         // verwendet werden
            return str;
        }
        public String strip(decimal d)
        {
            String str = Convert.ToString(d);
            str = str.Replace(",", "."); // Kommas dürfen beim insert nicht
                                         // verwendet werden
            return str;
        }
        /// <summary>
        /// True and false are written as 1 and 0.
        /// </summary>
        public String strip(bool b)
        {
            if (b)
            {
                return "1";
            }
            else
            {
                return "0";
            }
        }
        /// <summary>
        /// Always writes the date and time between # signs in year-month-day order. Unlike the SQL
        /// Server adapter, it does not turn DateTime.MinValue into NULL.
        /// </summary>
        public String strip(DateTime dt)
        {
            String sqlDateTime = "#" + dt.ToString("yyyy-MM-dd");
            sqlDateTime = sqlDateTime + " " + dt.ToString("HH:mm:ss");
            sqlDateTime = sqlDateTime + "#";
            return sqlDateTime;
        }

        /// <summary>
        /// Uses mTransaction, which is null outside a transaction.
        /// </summary>
        public void execute(String sql)
        {
            mDbCon = getOpenDbCon();
            OleDbCommand microsoftSqlCommand = new OleDbCommand(sql, mDbCon, mTransaction);
            microsoftSqlCommand.ExecuteNonQuery();
        }
        public int executeInsert(String sql)
        {
            mDbCon = getOpenDbCon();
            if (sql.Substring(sql.Length - 1, 1) != ";")
            {
                sql = sql + ";";
            }
            OleDbCommand microsoftSqlCommand = new OleDbCommand(sql, mDbCon, mTransaction);
            microsoftSqlCommand.ExecuteNonQuery();
            // the engine runs one statement a command: the new id comes from a second one
            microsoftSqlCommand.CommandText = "SELECT @@IDENTITY";
            return Convert.ToInt32(microsoftSqlCommand.ExecuteScalar());
        }

        /// <summary>
        /// The existing connection is closed before its string is replaced, because ADO.NET allows
        /// the change only on a closed connection. The next statement reopens it with the new
        /// string.
        /// </summary>
        public void setConString(String s)
        {
            if (mDbCon == null)
            {
                mDbCon = new OleDbConnection(s);
            }
            closeDbCon();
            mDbCon.ConnectionString = s;
        }
        /// <summary>
        /// Fills a new DataSet through an adapter, inside the current transaction if there is one.
        /// </summary>
        public System.Data.DataSet query(string sql)
        {
            // only open connection if no one exists.
            mDbCon = getOpenDbCon();
            // create the dataset, adapter and sql-command
            System.Data.DataSet ds = new System.Data.DataSet();
            OleDbCommand dac = new OleDbCommand(sql, mDbCon, mTransaction);
            // now create the adapter
            OleDbDataAdapter da = new OleDbDataAdapter(dac);
            // fill dataset
            da.Fill(ds);
            return ds;
        }
        /// <summary>
        /// Throws if a transaction is already open. A failure from BeginTransaction is rethrown
        /// wrapped, and the field is reset to null.
        /// </summary>
        public void transBegin()
        {
            String msg;
            // only open connection if no one exists.
            mDbCon = getOpenDbCon();
            if (mTransaction != null)
            {
                msg = "Es ist bereits eine Transaktion auf fachlicher Ebene gestartet!";
                throw new Exception(msg);
            }
            try
            {
                mTransaction = mDbCon.BeginTransaction();
            }
            catch (Exception e)
            {
                msg = "Transaktion konnte nicht gestartet werden!";
                mTransaction = null;
                throw new Exception(msg, e);
            }
        }
        public void transCommit()
        {
            try
            {
                mTransaction.Commit();
            }
            finally
            {
                mTransaction = null;
            }
        }
        /// <summary>
        /// Requires a preceding transBegin. The field is cleared in finally whether or not Rollback
        /// succeeds.
        /// </summary>
        public void transRollback()
        {
            try
            {
                mTransaction.Rollback();
            }
            finally
            {
                mTransaction = null;
            }
        }

        /// <summary>
        /// Brackets the name so names with spaces or reserved words can be used in SQL.
        /// </summary>
        public string stripTableName(string tblName)
        {
            return "[" + tblName + "]";
        }
    }
}
