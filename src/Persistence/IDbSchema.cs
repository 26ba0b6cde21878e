/*
 * Contract for a database dialect: the strip overloads format values as SQL literal text, and
 * query, execute and executeInsert run statements. The trans methods control a single transaction,
 * and the parse methods convert column values back to .NET types.
 */
using System;
using System.Data;

namespace PelnoVex.DORLEVIA.Persistence {
	public interface IDbSchema {
		String strip(String s);
		String strip(Int32 i);
		String strip(Boolean b);
		String strip(DateTime dt);
		String strip(Double i);
		String strip(decimal d);
		String stripTableName(String tblName);
		DataSet query(String sql);
		void execute(String sql);
		Int32 executeInsert(String sql);
		void setConString(String s);
		void closeDbCon();
		Object getDbCon();
		void transBegin();
		void transCommit();
		void transRollback();
		String parseString(Object o);
		Double parseDouble(Object o);
		Int32 parseInt32(Object o);
		DateTime parseDateTime(Object o);
		Boolean parseBoolean(Object o);
		decimal parseDecimal(Object o);
	}
}
