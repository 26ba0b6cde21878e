/*
 * A theory that runs the same literal checks against four adapters. Each row gives the expected
 * text for a string, a date, a date with time, the zero DateTime and a table name. The current
 * culture is set to de-DE, showing that numbers always use a dot whatever the culture. The
 * original culture is restored in finally.
 */
using System;
using System.Globalization;
using System.Threading;
using PelnoVex.DORLEVIA.Persistence;
using Xunit;

namespace PelnoVex.DORLEVIA.Tests
{
    public class DbSchemaLiteralTests
    {
        [Theory]
        [InlineData(typeof(CDbSchemaMySql), @"'a\\b''c'", "'2024-03-05'", "'2024-03-05 14:30:15'", "'0001-01-01'", "`t x`")]
        [InlineData(typeof(CDbSchemaSqlServer), @"'a\b''c'", "'2024-03-05'", "'2024-03-05 14:30:15'", "NULL", "[t x]")]
        [InlineData(typeof(CDbSchemaSqlServerPsoBest), @"'a\b''c'", "'05.03.2024'", "'05.03.2024 14:30:15'", "NULL", "[t x]")]
        [InlineData(typeof(CDbSchemaAccessDB), @"'a\b''c'", "#2024-03-05 00:00:00#", "#2024-03-05 14:30:15#", "#0001-01-01 00:00:00#", "[t x]")]
        public void AdaptersRenderValuesAsSqlLiterals(Type adapter, string text, string date, string dateTime, string zero, string table)
        {
            // dynamic chooses the strip overload at run time from the argument type, which the
            // differing adapter types need.
            dynamic db = Activator.CreateInstance(adapter);
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(text, db.strip(@"a\b'c"));
                Assert.Equal("NULL", db.strip((string)null));
                // The length limit cuts "abcdef" to three characters before quoting.
                Assert.Equal("'abc'", db.strip("abcdef", 3));
                Assert.Equal("NULL", db.strip((string)null, 3));
                Assert.Equal("2.75", db.strip(2.75));
                Assert.Equal("1234.5", db.strip(1234.5m));
                Assert.Equal("1", db.strip(true));
                Assert.Equal("0", db.strip(false));
                Assert.Equal(date, db.strip(new DateTime(2024, 3, 5)));
                Assert.Equal(dateTime, db.strip(new DateTime(2024, 3, 5, 14, 30, 15)));
                // DateTime(0) is the first day of year 1. The MySQL and Access adapters render it
                // as a date, the SQL Server ones as NULL.
                Assert.Equal(zero, db.strip(new DateTime(0)));
                Assert.Equal(table, db.stripTableName("t x"));
                Assert.Equal(new DateTime(2024, 3, 5), db.parseDateTime("2024-03-05"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
