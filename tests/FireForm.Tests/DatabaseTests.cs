/*
 * Checks that _1099_S_DatabaseOperations stores, reads back, overwrites and deletes 1099-S records
 * in the Forms2026 table, and that it encrypts TINs once it has encryption methods. Each test
 * instance opens a connection to a database with a fresh Guid name and runs the schema script on
 * it. It then hands that connection to the operations object, and Dispose closes it. Assertions
 * either query the table directly through Query or reload records through Select. They compare
 * records property by property over the I_1099_S interface.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FireFormData.Forms2026;
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;
using Xunit;

namespace FireForm.Tests
{
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// Carries the test's open connection into SetConnection; Transaction is null, so the
        /// operations get no transaction to join.
        /// </summary>
        private class CallerConnection : IDatabaseConnection
        {
            public SqlConnection Connection { get; set; }
            public SqlTransaction Transaction => null;
        }

        /// <summary>
        /// A new Guid per instance gives each test its own database name, so no test sees another's
        /// rows; Open reads the Database key to pick the database.
        /// </summary>
        private readonly SqlConnection _connection = new SqlConnection($"Server=localhost;Database=FireForm-{Guid.NewGuid():N}");
        private readonly _1099_S_DatabaseOperations _operations = new _1099_S_DatabaseOperations();

        /// <summary>
        /// An empty database with the schema script applied, batch by batch as sqlcmd runs it.
        /// </summary>
        public DatabaseTests()
        {
            // The connection must be open before the script runs and must stay open for the whole
            // test, because a shared in-memory SQLite database lasts only while a connection to it
            // is open.
            _connection.Open();
            string script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "FireFormData", "Forms2026", "_1099_S.sql"));
            // Splits the script at lines holding only GO, as sqlcmd does. It skips blank or
            // whitespace-only batches, which a GO at the very end or two GO lines in a row would
            // leave.
            foreach (string batch in Regex.Split(script, @"^GO\s*$", RegexOptions.Multiline).Where(b => b.Trim().Length > 0))
            {
                using var command = new SqlCommand { Connection = _connection, CommandText = batch };
                command.ExecuteNonQuery();
            }
            // SetConnection has to come before any other call on the operations object;
            // CallsBeforeSetConnectionThrow checks the exception thrown otherwise.
            _operations.SetConnection(new CallerConnection { Connection = _connection });
        }

        public void Dispose() => _connection.Dispose();

        /// <summary>
        /// Runs raw SQL and returns the first result table; values keep the types the database
        /// gives, so Id compares as long, as in the 1200L and 1L assertions.
        /// </summary>
        private DataTable Query(string sql)
        {
            using var command = new SqlCommand { Connection = _connection, CommandText = sql };
            var set = new DataSet();
            new SqlDataAdapter(command).Fill(set);
            return set.Tables[0];
        }

        private static List<object> List(params object[] items) => items.ToList();

        /// <summary>
        /// Compares every property declared on I_1099_S with object.Equals on boxed values, so a
        /// decimal, DateTime or bool must match in both value and type; the property name becomes
        /// the failure message.
        /// </summary>
        private static void AssertSameRecord(I_1099_S expected, I_1099_S actual)
        {
            foreach (var property in typeof(I_1099_S).GetProperties())
                Assert.True(Equals(property.GetValue(expected), property.GetValue(actual)), property.Name);
        }

        /// <summary>
        /// Select gets a record carrying only its Id and must fill the other properties from the
        /// stored row; a failed result fails the test here.
        /// </summary>
        private _1099_S Reload(long id)
        {
            var record = new _1099_S { Id = id };
            Assert.True(_operations.Select(List(record)).Success);
            return record;
        }

        [Fact]
        public void InsertStoresEveryColumn()
        {
            // One record with every box filled and one with only an Id, so both non-null values
            // and nulls reach the table.
            var full = Records.Complete(1);
            var sparse = new _1099_S { Id = 2, FILERS_country_code_ = null };
            Assert.True(_operations.Insert(List(full, sparse)).Success);

            var rows = Query("SELECT * FROM [Forms2026].[1099-S] ORDER BY Id").Rows;
            Assert.Equal(2, rows.Count);
            // Every interface property must land in the column of the same name, with a null
            // property stored as DBNull; with no encryption methods set, both encrypted TIN
            // columns hold empty strings.
            foreach (var (record, row) in new[] { (full, rows[0]), (sparse, rows[1]) })
            {
                foreach (var property in typeof(I_1099_S).GetProperties())
                    Assert.Equal(property.GetValue(record) ?? DBNull.Value, row[property.Name]);
                Assert.Equal("", row["FILERS_federal_ID_no__enc"]);
                Assert.Equal("", row["TRANSFERORS_TIN__enc"]);
            }
        }

        [Fact]
        public void InsertStoresLargeListsInChunks()
        {
            // Inserts 1,200 records in one call; the test passes only if every Id from 1 to 1200
            // is present, whatever batching Insert does inside.
            var records = Enumerable.Range(1, 1200).Select(id => (object)Records.Complete(id)).ToList();
            Assert.True(_operations.Insert(records).Success);

            var row = Query("SELECT COUNT(DISTINCT Id) AS Count, MIN(Id) AS First, MAX(Id) AS Last FROM [Forms2026].[1099-S]").Rows[0];
            Assert.Equal(1200L, row["Count"]);
            Assert.Equal(1L, row["First"]);
            Assert.Equal(1200L, row["Last"]);
        }

        [Fact]
        public void InsertOfARepeatedIdFailsWithItsSql()
        {
            Assert.True(_operations.Insert(List(Records.Complete(1))).Success);
            // The second insert of Id 1 must fail. Insert reports the failure in its result
            // instead of throwing, carrying the exception and the INSERT text it ran.
            var result = _operations.Insert(List(Records.Complete(1)));
            Assert.False(result.Success);
            Assert.NotNull(result.Exception);
            Assert.StartsWith("INSERT INTO [Forms2026].[1099-S] ([Id], ", result.Sql);
        }

        [Fact]
        public void SelectFillsEveryPropertyBackAsStored()
        {
            var full = Records.Complete(1);
            // The sparse record mixes nulls with one set country and must come back equal, with
            // the filer country still null rather than an empty string.
            var sparse = new _1099_S { Id = 2, FILERS_country_code_ = null, TRANSFERORS_country_ = "ca" };
            _operations.Insert(List(full, sparse));

            AssertSameRecord(full, Reload(1));
            var reloadedSparse = Reload(2);
            AssertSameRecord(sparse, reloadedSparse);
            Assert.Null(reloadedSparse.FILERS_country_code_);

            // Reads the column list of the 1099-S_tbl table type in schema Forms2026 through the
            // catalog views: 45 names in declared order, Id first and CORRECTED_ last.
            var columns = _operations.GetTableParameterColumnNames("Forms2026", "1099-S_tbl");
            Assert.Equal(new[] { "Id", "VOID_", "FILERS_federal_ID_no_", "FILERS_federal_ID_no__enc", "FILERS_firstname_" }, columns.Take(5));
            Assert.Equal(45, columns.Count);
            Assert.Equal("CORRECTED_", columns.Last());
        }

        [Fact]
        public void UpdateOverwritesTheStoredRowsOfTheGivenIds()
        {
            _operations.Insert(List(Records.Complete(1), Records.Complete(2)));
            // Record 1 gets a new filer name, a Box 2 of 1 and two boxes cleared to null; after
            // Update it must match these values, while record 2 stays as inserted.
            var changed = Records.Complete(1, "New Name LLC");
            changed.Gross_proceeds_ = 1m;
            changed.Account_number_ = null;
            changed.Date_closing_ = null;

            Assert.True(_operations.Update(List(changed)).Success);

            AssertSameRecord(changed, Reload(1));
            AssertSameRecord(Records.Complete(2), Reload(2));
        }

        [Fact]
        public void DeleteRemovesOnlyTheGivenIds()
        {
            _operations.Insert(List(Records.Complete(1), Records.Complete(2), Records.Complete(3)));

            // Delete needs only the Id of each record; Ids 1 and 3 must remain.
            Assert.True(_operations.Delete(List(new _1099_S { Id = 2 })).Success);

            Assert.Equal(new[] { 1L, 3L }, Query("SELECT Id FROM [Forms2026].[1099-S] ORDER BY Id").Rows.Cast<DataRow>().Select(r => (long)r["Id"]));
        }

        [Fact]
        public void TinsAreStoredEncryptedAndReadBackDecrypted()
        {
            // Inserted before any encryption methods are set, so it goes into the plain columns.
            var plain = Records.Complete(2);
            _operations.Insert(List(plain));
            // A reversible test cipher: it prefixes enc: and reverses the text, and decrypt drops
            // the four-character prefix and reverses back. The filer TIN 12-3456789 becomes
            // enc:9876543-21, and record 1's transferor TIN 123-45-0001 becomes enc:1000-54-321.
            Func<string, string> encrypt = s => s == null ? null : "enc:" + new string(s.Reverse().ToArray());
            Func<string, string> decrypt = s => s == null ? null : new string(s.Substring(4).Reverse().ToArray());
            _operations.SetEncryptionMethods(encrypt, decrypt);
            var record = Records.Complete(1);
            _operations.Insert(List(record));

            // Once the methods are set, the plain TIN columns hold empty strings and the encrypted
            // columns hold the cipher text.
            var row = Query("SELECT * FROM [Forms2026].[1099-S] WHERE Id = 1").Rows[0];
            Assert.Equal("", row["FILERS_federal_ID_no_"]);
            Assert.Equal("enc:9876543-21", row["FILERS_federal_ID_no__enc"]);
            Assert.Equal("", row["TRANSFERORS_TIN_"]);
            Assert.Equal(encrypt(record.TRANSFERORS_TIN_), row["TRANSFERORS_TIN__enc"]);

            // Select must decrypt record 1's TINs and must still read back record 2, stored in
            // plain text earlier, unchanged.
            AssertSameRecord(record, Reload(1));
            AssertSameRecord(plain, Reload(2));
        }

        [Fact]
        public void ExtractOperableItemsKeepsThe1099SRecords()
        {
            var first = Records.Complete(1);
            var second = new _1099_S();
            // Only _1099_S items are kept, in their order; the string and the integer are dropped,
            // and a record with no values set still counts.
            Assert.Equal(List(first, second), _operations.ExtractOperableItems(List("text", first, 5, second)));
        }

        [Fact]
        public void CallsBeforeSetConnectionThrow()
        {
            // A fresh operations object with no SetConnection call throws a plain Exception with
            // this message.
            var exception = Assert.Throws<Exception>(() => new _1099_S_DatabaseOperations().Select(List(Records.Complete(1))));
            Assert.Equal("SetConnection must be called before other methods", exception.Message);
        }
    }
}
