/*
 * Moves 1099-S form objects between memory and the [Forms2026].[1099-S] SQL Server table. It packs
 * a batch into the table-valued parameter @rows and runs one set-based SELECT, INSERT, UPDATE or
 * DELETE joined on Id. SetConnection must be called before any operation; SetEncryptionMethods may
 * also supply delegates that move the two tax-ID fields between plain and _enc columns. The
 * parameter table, the SQL text and the read-back all follow the column names of the
 * Forms2026.1099-S_tbl table type, which are looked up once and cached for the process. Select
 * first builds an Id-to-object lookup so each returned row can be written into the caller's
 * object, and errors raised while a command executes come back inside a DatabaseOperationResult
 * rather than as exceptions.
 */
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace FireFormData.Forms2026
{
    /// <summary>
    /// Every public operation takes a List&lt;object&gt; and acts only on the items that implement
    /// I_1099_S; any other item is dropped without error. Connection, transaction and delegates set
    /// through SetConnection and SetEncryptionMethods stay on the instance for every later call.
    /// The Id lookup is instance state replaced by each Select, Update and Delete, so two batches
    /// running at once on one instance would overwrite each other's lookup.
    /// </summary>
    [FormTypeAttribute("1099-S")]
    [FormYearAttribute(2026)]
    [DataOperationsAttribute()]
    public class _1099_S_DatabaseOperations : IDatabaseOperations
    {
        public _1099_S_DatabaseOperations()
        {
        }

        /// <summary>
        /// Copied from the IDatabaseConnection by SetConnection. Every command built here is
        /// attached to both, and a null _connection is the only thing CheckConnection rejects.
        /// </summary>
        SqlConnection _connection;
        SqlTransaction _transaction;
        /// <summary>
        /// Both stay null until SetEncryptionMethods is called. Null means the tax-ID fields are
        /// written and read as plain text; a non-null delegate switches writes or reads to the _enc
        /// columns, as shown in GetDataIntoTableValue and FillObjectFromDataRow.
        /// </summary>
        Func<string, string> _encrypt;
        Func<string, string> _decrypt;
        /// <summary>
        /// Maps a record Id to the caller's object for the current batch, so rows coming back from
        /// Select can be matched to the object they belong to. FillDictionary replaces it on each
        /// Select, Update and Delete.
        /// </summary>
        Dictionary<long, I_1099_S> _IdDataObjectDict = new Dictionary<long, I_1099_S>();
        Dictionary<Guid, I_1099_S> _ObjectIdDataObjectDict = new Dictionary<Guid, I_1099_S>();
        /// <summary>
        /// Static, so the column list fetched by the first non-empty GetTableParameterColumnNames
        /// call is shared by every instance in the process for its lifetime. An empty list means
        /// nothing has been cached yet.
        /// </summary>
        private static List<string> _tableColumnNames = new List<string>();

        /// <summary>
        /// Either delegate may be null, and each is checked on its own where it is used. Passing
        /// only encrypt sends writes to the _enc columns while reads still take the plain column,
        /// because the read path tests _decrypt alone.
        /// </summary>
        public void SetEncryptionMethods(Func<string, string> encrypt, Func<string, string> decrypt)
        {
            _encrypt = encrypt;
            _decrypt = decrypt;
        }
        /// <summary>
        /// The Connection and Transaction properties are read only at this moment. A transaction
        /// begun on the IDatabaseConnection afterwards is not picked up until SetConnection is
        /// called again.
        /// </summary>
        public void SetConnection(IDatabaseConnection connection)
        {
            _connection = connection.Connection;
            _transaction = connection.Transaction;
        }

        /// <summary>
        /// Refreshes the given objects from the table. The lookup must be filled before ExecuteData
        /// runs, because each result row finds its object through it. Duplicate Ids make
        /// ToDictionary throw ArgumentException here, before any SQL runs and outside the result
        /// wrapping. Objects whose Id has no table row are left unchanged, and the call still
        /// reports success.
        /// </summary>
        public DatabaseOperationResult Select(List<object> dataItems)
        {
            CheckConnection();
            // On first use this may query the table type's columns, and the connection it opens
            // stays open for ExecuteData.
            string sql = GetSelectSql();
            FillDictionary(ChangeListType(dataItems));
            // ChangeListType builds a fresh filtered list, but it holds the same object references
            // that went into the lookup, so the values read back land on the caller's objects.
            return ExecuteData(ChangeListType(dataItems), sql);
        }

        /// <summary>
        /// Inserts the batch with Ids supplied by the caller, because the generated INSERT names
        /// [Id] explicitly. The 1000 threshold is tested on the unfiltered list, so items that
        /// don't implement I_1099_S still count toward it.
        /// </summary>
        public DatabaseOperationResult Insert(List<object> dataItems)
        {
            CheckConnection();
            string sql = GetInsertSql();

            // For example, 999 items go out as one statement. With 1000 or more, each chunk
            // ChunkBy returns for size 500 runs as its own statement with its own parameter table.
            if (dataItems.Count < 1000)
            {
                return ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
            }
            else
            {
                ConcurrentBag<DatabaseOperationResult> lstResults = new ConcurrentBag<DatabaseOperationResult>();
                var chunks = SplitItemsByFormtype.ChunkBy(dataItems, 500);
                // Chunks run one after another on the shared connection and transaction, and a
                // failed chunk does not stop the later ones. Without an enclosing transaction, the
                // rows of chunks that succeeded stay in the table even when the call reports
                // failure.
                foreach (List<object> chunk in chunks)
                {
                    var result = ExecuteSql(ChangeListType(chunk), sql, _connection, _transaction);
                    lstResults.Add(result);
                }

                // ConcurrentBag enumeration follows no insertion order. When several chunks fail,
                // which failure is returned is not tied to chunk position.
                foreach (DatabaseOperationResult result in lstResults)
                {
                    if (!result.Success)
                        return result;
                }
                // With no failures, any one success result stands for the whole batch. Null comes
                // back only when ChunkBy produced no chunks.
                if (lstResults.TryTake(out DatabaseOperationResult anyResult))
                {
                    return anyResult;
                }
                return null;
            }
        }

        /// <summary>
        /// For each table row whose Id matches an item, overwrites every column listed in the table
        /// type with the item's value, nulls included. Items with no matching row change nothing
        /// and are not reported. The Id lookup is rebuilt here too, so duplicate Ids throw before
        /// the command runs.
        /// </summary>
        public DatabaseOperationResult Update(List<object> dataItems)
        {
            CheckConnection();
            string sql = GetUpdateSql();
            FillDictionary(ChangeListType(dataItems));
            return ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
        }

        /// <summary>
        /// Removes the table rows whose Id matches an item. Only the Id column of the parameter
        /// table takes part in the join, though GetDataIntoTableValue still fills every column.
        /// </summary>
        public DatabaseOperationResult Delete(List<object> dataItems)
        {
            CheckConnection();
            string sql = GetDeleteSql();
            FillDictionary(ChangeListType(dataItems));
            return ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
        }

        /// <summary>
        /// Filters by runtime type instead of casting the whole list, so foreign objects are
        /// skipped rather than raising InvalidCastException. A null element throws
        /// NullReferenceException at GetType. Each call builds a new list but keeps the original
        /// object references and order.
        /// </summary>
        private List<I_1099_S> ChangeListType(List<object> objects)
        {
            Type objectType = typeof(I_1099_S);
            List<I_1099_S> dataItems = objects.Where(q => objectType.IsAssignableFrom(q.GetType())).Select(q => (I_1099_S)q).ToList();
            return dataItems;
        }

        /// <summary>
        /// Returns the subset of a mixed list, in its original order, that Select, Insert, Update
        /// and Delete would act on, using the same assignability test as ChangeListType but keeping
        /// the items typed as object.
        /// </summary>
        public List<object> ExtractOperableItems(List<object> objects)
        {
            Type objectType = typeof(I_1099_S);
            List<object> dataItems = objects.Where(q => objectType.IsAssignableFrom(q.GetType())).ToList();
            return dataItems;
        }

        /// <summary>
        /// Guards only the connection. The transaction and the encryption delegates are optional
        /// and are not checked here.
        /// </summary>
        private void CheckConnection()
        {
            if (_connection == null)
                throw new Exception("SetConnection must be called before other methods");
        }

        private void ClearDictionaries()
        {
            _IdDataObjectDict.Clear();
        }

        /// <summary>
        /// Rebuilds the Id-to-object lookup from one batch. ToDictionary throws ArgumentException
        /// on a repeated Id, so each batch must carry distinct Ids, and an empty batch leaves an
        /// empty lookup.
        /// </summary>
        private void FillDictionary(List<I_1099_S> dataItems)
        {
            ClearDictionaries();
            _IdDataObjectDict = dataItems.ToDictionary(x => x.Id, x => x);
        }

        private DatabaseOperationResult ExecuteData(List<I_1099_S> dataItems, string sql)
        {
            if (_connection.State == ConnectionState.Closed)
            {
                _connection.Open();
            }
            using (var command = new SqlCommand())
            {
                // SqlClient requires a command on a connection with a pending local transaction to
                // carry that transaction, so the transaction is attached whenever one was
                // supplied.
                if (_transaction != null)
                    command.Transaction = _transaction;

                command.Connection = _connection;
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                DataTable rowTable = GetDataIntoTableValue(dataItems);

                // The whole batch travels as one structured parameter whose TypeName must name the
                // SQL Server table type, and the generated SQL refers to it as @rows. DataTable
                // columns are matched to the table type by position, which GetDataIntoTableValue
                // keeps by adding them in column_id order.
                SqlParameter parameter = new SqlParameter("@rows", SqlDbType.Structured);
                parameter.Value = rowTable;
                parameter.TypeName = "Forms2026.1099-S_tbl";
                command.Parameters.Add(parameter);

                try
                {
                    using (SqlDataAdapter da = new SqlDataAdapter(command))
                    {
                        DataSet ds = new DataSet();
                        // Fill loads the whole result into memory before any mapping starts.
                        // Tables[0] is the single result set the SELECT produces.
                        da.Fill(ds);
                        DataTable dt = ds.Tables[0];
                        foreach (DataRow row in dt.Rows)
                        {
                            // A row whose Id is missing from the lookup aborts the mapping with an
                            // exception, which the catch below turns into a failed result. Objects
                            // mapped from earlier rows keep their new values.
                            I_1099_S correspondingObject = FindDataObjectUsingDataRow(row);

                            if (correspondingObject == null)
                                throw new Exception("Value not found when mapping results");

                            FillObjectFromDataRow(row, correspondingObject);
                        }
                    }
                    return new DatabaseOperationResult(true, null, "");
                }
                catch (Exception ex)
                {
                    // The failed result carries the exception and the SQL text. That text holds
                    // only column names; the row values travel in the parameter and are not part
                    // of it.
                    return new DatabaseOperationResult(false, ex, sql);
                }
            }
        }

        /// <summary>
        /// The unboxing cast to long needs the Id column to come back as bigint; any other type
        /// throws InvalidCastException, which ExecuteData reports as a failed result. Returns null
        /// when the Id is not in the current batch.
        /// </summary>
        private I_1099_S FindDataObjectUsingDataRow(DataRow row)
        {
            long id = (long)row["Id"];
            if (_IdDataObjectDict.ContainsKey(id))
            {
                return _IdDataObjectDict[id];
            }
            return null;
        }

        /// <summary>
        /// Copies one result row into the object field by field, but only for fields whose column
        /// the table type declares. GetSelectSql builds its column list from the same names, so
        /// every column read here is in the result. DBNull becomes null in the nullable properties,
        /// and Id is assigned from the row unconditionally.
        /// </summary>
        private void FillObjectFromDataRow(DataRow row, I_1099_S dataObject)
        {
            // The names come from the static cache, so after the first lookup this costs only the
            // HashSet copy for each row.
            List<string> columns = GetTableParameterColumnNames("Forms2026", "1099-S_tbl");
            HashSet<string> columnNames = new HashSet<string>();
            foreach (string s in columns)
            {
                columnNames.Add(s);
            }
            dataObject.Id = (long)row["Id"];

            // VOID_ is read with Field<bool> where the other flags use bool?. The DBNull check in
            // front of it supplies the null case either way.
            if (columnNames.Contains("VOID_"))
            {
                if (row["VOID_"] == DBNull.Value)
                    dataObject.VOID_ = null;
                else
                    dataObject.VOID_ = row.Field<bool>("VOID_");
            }
            // With a decrypt delegate, a non-blank plain value wins and is taken as it stands. A
            // null, DBNull or whitespace-only plain value sends the read to
            // FILERS_federal_ID_no__enc, which GetSelectSql always selects beside it. For example,
            // plain '' and _enc holding a ciphertext yields _decrypt(ciphertext). Without the
            // delegate, only the plain column is read and the _enc column is ignored.
            if (columnNames.Contains("FILERS_federal_ID_no_"))
            {if (_decrypt != null)
                {
                    if (row["FILERS_federal_ID_no_"] != DBNull.Value && row.Field<string>("FILERS_federal_ID_no_") != null && row.Field<string>("FILERS_federal_ID_no_").Trim().Length > 0)
                    {
                        dataObject.FILERS_federal_ID_no_ = row.Field<string>("FILERS_federal_ID_no_");
                    }
                    else
                    {
                        // Field<string> returns null for a DBNull _enc value, so the delegate
                        // receives null when both columns are empty, and what happens then is up
                        // to the delegate.
                        dataObject.FILERS_federal_ID_no_ = _decrypt(row.Field<string>("FILERS_federal_ID_no__enc"));
                    }
                }
                else
                {
                    if (row["FILERS_federal_ID_no_"] == DBNull.Value)
                        dataObject.FILERS_federal_ID_no_ = null;
                    else
                        dataObject.FILERS_federal_ID_no_ = row.Field<string>("FILERS_federal_ID_no_");
                }
            }
            // The remaining plain fields follow one pattern: skip the field if the table type
            // lacks its column, map DBNull to null, otherwise cast with Field<T>. A new field
            // needs matching changes here, in GetDataIntoTableValue and in all three SQL builders.
            if (columnNames.Contains("FILERS_firstname_"))
            {
                if (row["FILERS_firstname_"] == DBNull.Value)
                    dataObject.FILERS_firstname_ = null;
                else
                    dataObject.FILERS_firstname_ = row.Field<string>("FILERS_firstname_");
            }
            if (columnNames.Contains("FILERS_lastname_"))
            {
                if (row["FILERS_lastname_"] == DBNull.Value)
                    dataObject.FILERS_lastname_ = null;
                else
                    dataObject.FILERS_lastname_ = row.Field<string>("FILERS_lastname_");
            }
            if (columnNames.Contains("FILERS_Name1_"))
            {
                if (row["FILERS_Name1_"] == DBNull.Value)
                    dataObject.FILERS_Name1_ = null;
                else
                    dataObject.FILERS_Name1_ = row.Field<string>("FILERS_Name1_");
            }
            if (columnNames.Contains("FILERS_address1_"))
            {
                if (row["FILERS_address1_"] == DBNull.Value)
                    dataObject.FILERS_address1_ = null;
                else
                    dataObject.FILERS_address1_ = row.Field<string>("FILERS_address1_");
            }
            if (columnNames.Contains("FILERS_address2_"))
            {
                if (row["FILERS_address2_"] == DBNull.Value)
                    dataObject.FILERS_address2_ = null;
                else
                    dataObject.FILERS_address2_ = row.Field<string>("FILERS_address2_");
            }
            if (columnNames.Contains("FILERS_city_"))
            {
                if (row["FILERS_city_"] == DBNull.Value)
                    dataObject.FILERS_city_ = null;
                else
                    dataObject.FILERS_city_ = row.Field<string>("FILERS_city_");
            }
            if (columnNames.Contains("FILERS_state_"))
            {
                if (row["FILERS_state_"] == DBNull.Value)
                    dataObject.FILERS_state_ = null;
                else
                    dataObject.FILERS_state_ = row.Field<string>("FILERS_state_");
            }
            if (columnNames.Contains("FILERS_ZIP_code_"))
            {
                if (row["FILERS_ZIP_code_"] == DBNull.Value)
                    dataObject.FILERS_ZIP_code_ = null;
                else
                    dataObject.FILERS_ZIP_code_ = row.Field<string>("FILERS_ZIP_code_");
            }
            if (columnNames.Contains("FILERS_country_code_"))
            {
                if (row["FILERS_country_code_"] == DBNull.Value)
                    dataObject.FILERS_country_code_ = null;
                else
                    dataObject.FILERS_country_code_ = row.Field<string>("FILERS_country_code_");
            }
            if (columnNames.Contains("FILERS_telephone_number_"))
            {
                if (row["FILERS_telephone_number_"] == DBNull.Value)
                    dataObject.FILERS_telephone_number_ = null;
                else
                    dataObject.FILERS_telephone_number_ = row.Field<string>("FILERS_telephone_number_");
            }
            if (columnNames.Contains("FILERS_email_"))
            {
                if (row["FILERS_email_"] == DBNull.Value)
                    dataObject.FILERS_email_ = null;
                else
                    dataObject.FILERS_email_ = row.Field<string>("FILERS_email_");
            }
            if (columnNames.Contains("FILERS_contact_name_"))
            {
                if (row["FILERS_contact_name_"] == DBNull.Value)
                    dataObject.FILERS_contact_name_ = null;
                else
                    dataObject.FILERS_contact_name_ = row.Field<string>("FILERS_contact_name_");
            }
            // Uses the same plain-or-encrypted rule as the filer's federal ID above, with
            // TRANSFERORS_TIN__enc as the fallback column.
            if (columnNames.Contains("TRANSFERORS_TIN_"))
            {
                if (_decrypt != null)
                {
                    if (row["TRANSFERORS_TIN_"] != DBNull.Value && row.Field<string>("TRANSFERORS_TIN_") != null && row.Field<string>("TRANSFERORS_TIN_").Trim().Length > 0)
                    {
                        dataObject.TRANSFERORS_TIN_ = row.Field<string>("TRANSFERORS_TIN_");
                    }
                    else
                    {
                        dataObject.TRANSFERORS_TIN_ = _decrypt(row.Field<string>("TRANSFERORS_TIN__enc"));
                    }
                }
                else
                {
                    if (row["TRANSFERORS_TIN_"] == DBNull.Value)
                        dataObject.TRANSFERORS_TIN_ = null;
                    else
                        dataObject.TRANSFERORS_TIN_ = row.Field<string>("TRANSFERORS_TIN_");
                }
            }
            if (columnNames.Contains("TRANSFERORS_Name1_"))
            {
                if (row["TRANSFERORS_Name1_"] == DBNull.Value)
                    dataObject.TRANSFERORS_Name1_ = null;
                else
                    dataObject.TRANSFERORS_Name1_ = row.Field<string>("TRANSFERORS_Name1_");
            }
            if (columnNames.Contains("TRANSFERORS_middle_"))
            {
                if (row["TRANSFERORS_middle_"] == DBNull.Value)
                    dataObject.TRANSFERORS_middle_ = null;
                else
                    dataObject.TRANSFERORS_middle_ = row.Field<string>("TRANSFERORS_middle_");
            }
            if (columnNames.Contains("TRANSFERORS_Name2_"))
            {
                if (row["TRANSFERORS_Name2_"] == DBNull.Value)
                    dataObject.TRANSFERORS_Name2_ = null;
                else
                    dataObject.TRANSFERORS_Name2_ = row.Field<string>("TRANSFERORS_Name2_");
            }
            if (columnNames.Contains("TRANSFERORS_suffix_"))
            {
                if (row["TRANSFERORS_suffix_"] == DBNull.Value)
                    dataObject.TRANSFERORS_suffix_ = null;
                else
                    dataObject.TRANSFERORS_suffix_ = row.Field<string>("TRANSFERORS_suffix_");
            }
            if (columnNames.Contains("TRANSFERORS_businessname_"))
            {
                if (row["TRANSFERORS_businessname_"] == DBNull.Value)
                    dataObject.TRANSFERORS_businessname_ = null;
                else
                    dataObject.TRANSFERORS_businessname_ = row.Field<string>("TRANSFERORS_businessname_");
            }
            if (columnNames.Contains("TRANSFERORS_Address1_"))
            {
                if (row["TRANSFERORS_Address1_"] == DBNull.Value)
                    dataObject.TRANSFERORS_Address1_ = null;
                else
                    dataObject.TRANSFERORS_Address1_ = row.Field<string>("TRANSFERORS_Address1_");
            }
            if (columnNames.Contains("TRANSFERORS_Address2_"))
            {
                if (row["TRANSFERORS_Address2_"] == DBNull.Value)
                    dataObject.TRANSFERORS_Address2_ = null;
                else
                    dataObject.TRANSFERORS_Address2_ = row.Field<string>("TRANSFERORS_Address2_");
            }
            if (columnNames.Contains("TRANSFERORS_city_"))
            {
                if (row["TRANSFERORS_city_"] == DBNull.Value)
                    dataObject.TRANSFERORS_city_ = null;
                else
                    dataObject.TRANSFERORS_city_ = row.Field<string>("TRANSFERORS_city_");
            }
            if (columnNames.Contains("TRANSFERORS_state_"))
            {
                if (row["TRANSFERORS_state_"] == DBNull.Value)
                    dataObject.TRANSFERORS_state_ = null;
                else
                    dataObject.TRANSFERORS_state_ = row.Field<string>("TRANSFERORS_state_");
            }
            if (columnNames.Contains("TRANSFERORS_country_"))
            {
                if (row["TRANSFERORS_country_"] == DBNull.Value)
                    dataObject.TRANSFERORS_country_ = null;
                else
                    dataObject.TRANSFERORS_country_ = row.Field<string>("TRANSFERORS_country_");
            }
            if (columnNames.Contains("TRANSFERORS_ZIP_"))
            {
                if (row["TRANSFERORS_ZIP_"] == DBNull.Value)
                    dataObject.TRANSFERORS_ZIP_ = null;
                else
                    dataObject.TRANSFERORS_ZIP_ = row.Field<string>("TRANSFERORS_ZIP_");
            }
            if (columnNames.Contains("TRANSFERORS_phone_"))
            {
                if (row["TRANSFERORS_phone_"] == DBNull.Value)
                    dataObject.TRANSFERORS_phone_ = null;
                else
                    dataObject.TRANSFERORS_phone_ = row.Field<string>("TRANSFERORS_phone_");
            }
            if (columnNames.Contains("TRANSFERORS_email_"))
            {
                if (row["TRANSFERORS_email_"] == DBNull.Value)
                    dataObject.TRANSFERORS_email_ = null;
                else
                    dataObject.TRANSFERORS_email_ = row.Field<string>("TRANSFERORS_email_");
            }
            // Dates and amounts are read as DateTime? and decimal?. Field<T> casts the stored
            // value, so the table's SQL types must map to exactly these CLR types, or
            // InvalidCastException is raised and ExecuteData returns a failed result.
            if (columnNames.Contains("Date_closing_"))
            {
                if (row["Date_closing_"] == DBNull.Value)
                    dataObject.Date_closing_ = null;
                else
                    dataObject.Date_closing_ = row.Field<DateTime?>("Date_closing_");
            }
            if (columnNames.Contains("Gross_proceeds_"))
            {
                if (row["Gross_proceeds_"] == DBNull.Value)
                    dataObject.Gross_proceeds_ = null;
                else
                    dataObject.Gross_proceeds_ = row.Field<decimal?>("Gross_proceeds_");
            }
            if (columnNames.Contains("Cash_gross_proceeds_"))
            {
                if (row["Cash_gross_proceeds_"] == DBNull.Value)
                    dataObject.Cash_gross_proceeds_ = null;
                else
                    dataObject.Cash_gross_proceeds_ = row.Field<decimal?>("Cash_gross_proceeds_");
            }
            if (columnNames.Contains("Digital_gross_proceeds_"))
            {
                if (row["Digital_gross_proceeds_"] == DBNull.Value)
                    dataObject.Digital_gross_proceeds_ = null;
                else
                    dataObject.Digital_gross_proceeds_ = row.Field<decimal?>("Digital_gross_proceeds_");
            }
            if (columnNames.Contains("Address_legal_description_"))
            {
                if (row["Address_legal_description_"] == DBNull.Value)
                    dataObject.Address_legal_description_ = null;
                else
                    dataObject.Address_legal_description_ = row.Field<string>("Address_legal_description_");
            }
            if (columnNames.Contains("Buyers_realestate_tax_"))
            {
                if (row["Buyers_realestate_tax_"] == DBNull.Value)
                    dataObject.Buyers_realestate_tax_ = null;
                else
                    dataObject.Buyers_realestate_tax_ = row.Field<decimal?>("Buyers_realestate_tax_");
            }
            if (columnNames.Contains("transferor_received_property_"))
            {
                if (row["transferor_received_property_"] == DBNull.Value)
                    dataObject.transferor_received_property_ = null;
                else
                    dataObject.transferor_received_property_ = row.Field<bool?>("transferor_received_property_");
            }
            if (columnNames.Contains("transferor_foreign_person_"))
            {
                if (row["transferor_foreign_person_"] == DBNull.Value)
                    dataObject.transferor_foreign_person_ = null;
                else
                    dataObject.transferor_foreign_person_ = row.Field<bool?>("transferor_foreign_person_");
            }
            if (columnNames.Contains("Code_for_digital_asset_received_"))
            {
                if (row["Code_for_digital_asset_received_"] == DBNull.Value)
                    dataObject.Code_for_digital_asset_received_ = null;
                else
                    dataObject.Code_for_digital_asset_received_ = row.Field<string>("Code_for_digital_asset_received_");
            }
            if (columnNames.Contains("Name_of_digital_asset_received_"))
            {
                if (row["Name_of_digital_asset_received_"] == DBNull.Value)
                    dataObject.Name_of_digital_asset_received_ = null;
                else
                    dataObject.Name_of_digital_asset_received_ = row.Field<string>("Name_of_digital_asset_received_");
            }
            // The count of digital assets is read as a string, so its table column must hold text;
            // a numeric column would fail the Field<string> cast.
            if (columnNames.Contains("Number_of_digital_assets_received_"))
            {
                if (row["Number_of_digital_assets_received_"] == DBNull.Value)
                    dataObject.Number_of_digital_assets_received_ = null;
                else
                    dataObject.Number_of_digital_assets_received_ = row.Field<string>("Number_of_digital_assets_received_");
            }
            if (columnNames.Contains("Date_digital_asset_received_"))
            {
                if (row["Date_digital_asset_received_"] == DBNull.Value)
                    dataObject.Date_digital_asset_received_ = null;
                else
                    dataObject.Date_digital_asset_received_ = row.Field<DateTime?>("Date_digital_asset_received_");
            }
            if (columnNames.Contains("Account_number_"))
            {
                if (row["Account_number_"] == DBNull.Value)
                    dataObject.Account_number_ = null;
                else
                    dataObject.Account_number_ = row.Field<string>("Account_number_");
            }
            if (columnNames.Contains("CORRECTED_"))
            {
                if (row["CORRECTED_"] == DBNull.Value)
                    dataObject.CORRECTED_ = null;
                else
                    dataObject.CORRECTED_ = row.Field<bool?>("CORRECTED_");
            }
        }

        delegate void SetSqlParameters(SqlParameterCollection parameters, I_1099_S data);
        DatabaseOperationResult ExecuteSql(List<I_1099_S> dataItems, string sql, SqlConnection connection, SqlTransaction transaction)
        {
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }
            using (var command = new SqlCommand())
            {
                // Uses the same pending-transaction rule as in ExecuteData.
                if (transaction != null)
                    command.Transaction = transaction;

                command.Connection = connection;
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                DataTable rowTable = GetDataIntoTableValue(dataItems);
                SqlParameter parameter = new SqlParameter("@rows", SqlDbType.Structured);
                parameter.Value = rowTable;
                parameter.TypeName = "Forms2026.1099-S_tbl";
                command.Parameters.Add(parameter);

                try
                {
                    // The affected-row count is discarded, so an update or delete that matches no
                    // rows still reports success.
                    command.ExecuteNonQuery();
                    return new DatabaseOperationResult(true, null, "");
                }
                catch (Exception ex)
                {
                    return new DatabaseOperationResult(false, ex, sql);
                }
            }
        }

        DataTable GetDataIntoTableValue(List<I_1099_S> dataItems)
        {
            DataTable table = new DataTable();
            List<string> nameList = GetTableParameterColumnNames("Forms2026", "1099-S_tbl");
            HashSet<string> columnNames = new HashSet<string>();

            foreach (string name in nameList)
            {
                table.Columns.Add(name);
                columnNames.Add(name);
            }

            foreach (I_1099_S data in dataItems)
            {
                DataRow row = table.NewRow();
                // Id is written without checking the column list, so the table type must have an
                // Id column; the DataRow indexer throws ArgumentException for a column the table
                // lacks.
                row["Id"] = data.Id;

                if (columnNames.Contains("Date_closing_"))
                {
                    row["Date_closing_"] = data.Date_closing_;
                }
                if (columnNames.Contains("Gross_proceeds_"))
                {
                    row["Gross_proceeds_"] = data.Gross_proceeds_;
                }
                if (columnNames.Contains("FILERS_federal_ID_no_"))
                {
                    // With an encrypt delegate, the plain column is blanked and the ciphertext
                    // goes into FILERS_federal_ID_no__enc. Without one, the plain value goes out
                    // and _enc is blanked. Either way the _enc column is written, so the table
                    // type must declare it beside the plain column. The read path relies on the
                    // blank plain column to know it must decrypt.
                    if (_encrypt != null)
                    {
                        row["FILERS_federal_ID_no_"] = string.Empty;
                        row["FILERS_federal_ID_no__enc"] = _encrypt(data.FILERS_federal_ID_no_);
                    }
                    else
                    {
                        row["FILERS_federal_ID_no_"] = data.FILERS_federal_ID_no_;
                        row["FILERS_federal_ID_no__enc"] = string.Empty;
                    }
                }
                // TRANSFERORS_TIN_ is split into plain and _enc columns in the same way, with the
                // same requirement that the table type declare both.
                if (columnNames.Contains("TRANSFERORS_TIN_"))
                {
                    if (_encrypt != null)
                    {
                        row["TRANSFERORS_TIN_"] = string.Empty;
                        row["TRANSFERORS_TIN__enc"] = _encrypt(data.TRANSFERORS_TIN_);
                    }
                    else
                    {
                        row["TRANSFERORS_TIN_"] = data.TRANSFERORS_TIN_;
                        row["TRANSFERORS_TIN__enc"] = string.Empty;
                    }
                }
                if (columnNames.Contains("TRANSFERORS_Name1_"))
                {
                    row["TRANSFERORS_Name1_"] = data.TRANSFERORS_Name1_;
                }
                if (columnNames.Contains("TRANSFERORS_Name2_"))
                {
                    row["TRANSFERORS_Name2_"] = data.TRANSFERORS_Name2_;
                }
                // The nullable flags, the digital and cash amounts, and the digital-asset date go
                // through an explicit HasValue check that writes DBNull.Value. The other fields
                // assign the property directly.
                if (columnNames.Contains("transferor_received_property_"))
                {
                    if (data.transferor_received_property_.HasValue)
                        row["transferor_received_property_"] = data.transferor_received_property_;
                    else
                        row["transferor_received_property_"] = DBNull.Value;
                }
                if (columnNames.Contains("transferor_foreign_person_"))
                {
                    if (data.transferor_foreign_person_.HasValue)
                        row["transferor_foreign_person_"] = data.transferor_foreign_person_;
                    else
                        row["transferor_foreign_person_"] = DBNull.Value;
                }
                if (columnNames.Contains("Account_number_"))
                {
                    row["Account_number_"] = data.Account_number_;
                }
                if (columnNames.Contains("Buyers_realestate_tax_"))
                {
                    row["Buyers_realestate_tax_"] = data.Buyers_realestate_tax_;
                }
                if (columnNames.Contains("Address_legal_description_"))
                {
                    row["Address_legal_description_"] = data.Address_legal_description_;
                }
                if (columnNames.Contains("FILERS_Name1_"))
                {
                    row["FILERS_Name1_"] = data.FILERS_Name1_;
                }
                if (columnNames.Contains("FILERS_address1_"))
                {
                    row["FILERS_address1_"] = data.FILERS_address1_;
                }
                if (columnNames.Contains("FILERS_address2_"))
                {
                    row["FILERS_address2_"] = data.FILERS_address2_;
                }
                if (columnNames.Contains("FILERS_telephone_number_"))
                {
                    row["FILERS_telephone_number_"] = data.FILERS_telephone_number_;
                }
                if (columnNames.Contains("TRANSFERORS_Address1_"))
                {
                    row["TRANSFERORS_Address1_"] = data.TRANSFERORS_Address1_;
                }
                if (columnNames.Contains("TRANSFERORS_Address2_"))
                {
                    row["TRANSFERORS_Address2_"] = data.TRANSFERORS_Address2_;
                }
                if (columnNames.Contains("FILERS_city_"))
                {
                    row["FILERS_city_"] = data.FILERS_city_;
                }
                if (columnNames.Contains("FILERS_state_"))
                {
                    row["FILERS_state_"] = data.FILERS_state_;
                }
                if (columnNames.Contains("FILERS_country_code_"))
                {
                    row["FILERS_country_code_"] = data.FILERS_country_code_;
                }
                if (columnNames.Contains("FILERS_ZIP_code_"))
                {
                    row["FILERS_ZIP_code_"] = data.FILERS_ZIP_code_;
                }
                if (columnNames.Contains("TRANSFERORS_state_"))
                {
                    row["TRANSFERORS_state_"] = data.TRANSFERORS_state_;
                }
                if (columnNames.Contains("TRANSFERORS_city_"))
                {
                    row["TRANSFERORS_city_"] = data.TRANSFERORS_city_;
                }
                if (columnNames.Contains("TRANSFERORS_country_"))
                {
                    row["TRANSFERORS_country_"] = data.TRANSFERORS_country_;
                }
                if (columnNames.Contains("TRANSFERORS_ZIP_"))
                {
                    row["TRANSFERORS_ZIP_"] = data.TRANSFERORS_ZIP_;
                }
                if (columnNames.Contains("TRANSFERORS_phone_"))
                {
                    row["TRANSFERORS_phone_"] = data.TRANSFERORS_phone_;
                }
                if (columnNames.Contains("TRANSFERORS_email_"))
                {
                    row["TRANSFERORS_email_"] = data.TRANSFERORS_email_;
                }
                if (columnNames.Contains("FILERS_email_"))
                {
                    row["FILERS_email_"] = data.FILERS_email_;
                }
                if (columnNames.Contains("Digital_gross_proceeds_"))
                {
                    if (data.Digital_gross_proceeds_.HasValue)
                        row["Digital_gross_proceeds_"] = data.Digital_gross_proceeds_;
                    else
                        row["Digital_gross_proceeds_"] = DBNull.Value;
                }
                if (columnNames.Contains("Cash_gross_proceeds_"))
                {
                    if (data.Cash_gross_proceeds_.HasValue)
                        row["Cash_gross_proceeds_"] = data.Cash_gross_proceeds_;
                    else
                        row["Cash_gross_proceeds_"] = DBNull.Value;
                }
                if (columnNames.Contains("FILERS_contact_name_"))
                {
                    row["FILERS_contact_name_"] = data.FILERS_contact_name_;
                }
                if (columnNames.Contains("FILERS_lastname_"))
                {
                    row["FILERS_lastname_"] = data.FILERS_lastname_;
                }
                if (columnNames.Contains("FILERS_firstname_"))
                {
                    row["FILERS_firstname_"] = data.FILERS_firstname_;
                }
                if (columnNames.Contains("TRANSFERORS_businessname_"))
                {
                    row["TRANSFERORS_businessname_"] = data.TRANSFERORS_businessname_;
                }
                if (columnNames.Contains("TRANSFERORS_suffix_"))
                {
                    row["TRANSFERORS_suffix_"] = data.TRANSFERORS_suffix_;
                }
                if (columnNames.Contains("TRANSFERORS_middle_"))
                {
                    row["TRANSFERORS_middle_"] = data.TRANSFERORS_middle_;
                }
                if (columnNames.Contains("Code_for_digital_asset_received_"))
                {
                    row["Code_for_digital_asset_received_"] = data.Code_for_digital_asset_received_;
                }
                if (columnNames.Contains("Name_of_digital_asset_received_"))
                {
                    row["Name_of_digital_asset_received_"] = data.Name_of_digital_asset_received_;
                }
                if (columnNames.Contains("Number_of_digital_assets_received_"))
                {
                    row["Number_of_digital_assets_received_"] = data.Number_of_digital_assets_received_;
                }
                if (columnNames.Contains("Date_digital_asset_received_"))
                {
                    if (data.Date_digital_asset_received_.HasValue)
                        row["Date_digital_asset_received_"] = data.Date_digital_asset_received_;
                    else
                        row["Date_digital_asset_received_"] = DBNull.Value;
                }
                if (columnNames.Contains("CORRECTED_"))
                {
                    if (data.CORRECTED_.HasValue)
                        row["CORRECTED_"] = data.CORRECTED_;
                    else
                        row["CORRECTED_"] = DBNull.Value;
                }
                if (columnNames.Contains("VOID_"))
                {
                    if (data.VOID_.HasValue)
                        row["VOID_"] = data.VOID_;
                    else
                        row["VOID_"] = DBNull.Value;
                }
                // NewRow only creates a row shaped like the table; the row joins the table and the
                // parameter only once it is added here, after every field is set.
                table.Rows.Add(row);
            }
            return table;
        }

        string GetInsertSql()
        {
            List<string> columns = GetTableParameterColumnNames("Forms2026", "1099-S_tbl");
            HashSet<string> columnNames = new HashSet<string>();
            foreach (string s in columns)
            {
                columnNames.Add(s);
            }

            string sql = "INSERT INTO [Forms2026].[1099-S] (";
            string sqlPart2 = ") SELECT ";

            sql += "[Id], ";
            sqlPart2 += "[Id], ";
            if (columnNames.Contains("Date_closing_"))
            {
                sql += "[Date_closing_], ";
                sqlPart2 += "[Date_closing_], ";
            }
            if (columnNames.Contains("Gross_proceeds_"))
            {
                sql += "[Gross_proceeds_], ";
                sqlPart2 += "[Gross_proceeds_], ";
            }
            // A plain tax-ID column always brings its _enc partner into both lists, matching the
            // pair GetDataIntoTableValue fills.
            if (columnNames.Contains("FILERS_federal_ID_no_"))
            {
                sql += "[FILERS_federal_ID_no_], ";
                sqlPart2 += "[FILERS_federal_ID_no_], ";
                sql += "[FILERS_federal_ID_no__enc], ";
                sqlPart2 += "[FILERS_federal_ID_no__enc], ";
            }
            if (columnNames.Contains("TRANSFERORS_TIN_"))
            {
                sql += "[TRANSFERORS_TIN_], ";
                sqlPart2 += "[TRANSFERORS_TIN_], ";
                sql += "[TRANSFERORS_TIN__enc], ";
                sqlPart2 += "[TRANSFERORS_TIN__enc], ";
            }
            if (columnNames.Contains("TRANSFERORS_Name1_"))
            {
                sql += "[TRANSFERORS_Name1_], ";
                sqlPart2 += "[TRANSFERORS_Name1_], ";
            }
            if (columnNames.Contains("TRANSFERORS_Name2_"))
            {
                sql += "[TRANSFERORS_Name2_], ";
                sqlPart2 += "[TRANSFERORS_Name2_], ";
            }
            if (columnNames.Contains("transferor_received_property_"))
            {
                sql += "[transferor_received_property_], ";
                sqlPart2 += "[transferor_received_property_], ";
            }
            if (columnNames.Contains("transferor_foreign_person_"))
            {
                sql += "[transferor_foreign_person_], ";
                sqlPart2 += "[transferor_foreign_person_], ";
            }
            if (columnNames.Contains("Account_number_"))
            {
                sql += "[Account_number_], ";
                sqlPart2 += "[Account_number_], ";
            }
            if (columnNames.Contains("Buyers_realestate_tax_"))
            {
                sql += "[Buyers_realestate_tax_], ";
                sqlPart2 += "[Buyers_realestate_tax_], ";
            }
            if (columnNames.Contains("Address_legal_description_"))
            {
                sql += "[Address_legal_description_], ";
                sqlPart2 += "[Address_legal_description_], ";
            }
            if (columnNames.Contains("FILERS_Name1_"))
            {
                sql += "[FILERS_Name1_], ";
                sqlPart2 += "[FILERS_Name1_], ";
            }
            if (columnNames.Contains("FILERS_address1_"))
            {
                sql += "[FILERS_address1_], ";
                sqlPart2 += "[FILERS_address1_], ";
            }
            if (columnNames.Contains("FILERS_address2_"))
            {
                sql += "[FILERS_address2_], ";
                sqlPart2 += "[FILERS_address2_], ";
            }
            if (columnNames.Contains("FILERS_telephone_number_"))
            {
                sql += "[FILERS_telephone_number_], ";
                sqlPart2 += "[FILERS_telephone_number_], ";
            }
            if (columnNames.Contains("TRANSFERORS_Address1_"))
            {
                sql += "[TRANSFERORS_Address1_], ";
                sqlPart2 += "[TRANSFERORS_Address1_], ";
            }
            if (columnNames.Contains("TRANSFERORS_Address2_"))
            {
                sql += "[TRANSFERORS_Address2_], ";
                sqlPart2 += "[TRANSFERORS_Address2_], ";
            }
            if (columnNames.Contains("FILERS_city_"))
            {
                sql += "[FILERS_city_], ";
                sqlPart2 += "[FILERS_city_], ";
            }
            if (columnNames.Contains("FILERS_state_"))
            {
                sql += "[FILERS_state_], ";
                sqlPart2 += "[FILERS_state_], ";
            }
            if (columnNames.Contains("FILERS_country_code_"))
            {
                sql += "[FILERS_country_code_], ";
                sqlPart2 += "[FILERS_country_code_], ";
            }
            if (columnNames.Contains("FILERS_ZIP_code_"))
            {
                sql += "[FILERS_ZIP_code_], ";
                sqlPart2 += "[FILERS_ZIP_code_], ";
            }
            if (columnNames.Contains("TRANSFERORS_state_"))
            {
                sql += "[TRANSFERORS_state_], ";
                sqlPart2 += "[TRANSFERORS_state_], ";
            }
            if (columnNames.Contains("TRANSFERORS_city_"))
            {
                sql += "[TRANSFERORS_city_], ";
                sqlPart2 += "[TRANSFERORS_city_], ";
            }
            if (columnNames.Contains("TRANSFERORS_country_"))
            {
                sql += "[TRANSFERORS_country_], ";
                sqlPart2 += "[TRANSFERORS_country_], ";
            }
            if (columnNames.Contains("TRANSFERORS_ZIP_"))
            {
                sql += "[TRANSFERORS_ZIP_], ";
                sqlPart2 += "[TRANSFERORS_ZIP_], ";
            }
            if (columnNames.Contains("TRANSFERORS_phone_"))
            {
                sql += "[TRANSFERORS_phone_], ";
                sqlPart2 += "[TRANSFERORS_phone_], ";
            }
            if (columnNames.Contains("TRANSFERORS_email_"))
            {
                sql += "[TRANSFERORS_email_], ";
                sqlPart2 += "[TRANSFERORS_email_], ";
            }
            if (columnNames.Contains("FILERS_email_"))
            {
                sql += "[FILERS_email_], ";
                sqlPart2 += "[FILERS_email_], ";
            }
            if (columnNames.Contains("Digital_gross_proceeds_"))
            {
                sql += "[Digital_gross_proceeds_], ";
                sqlPart2 += "[Digital_gross_proceeds_], ";
            }
            if (columnNames.Contains("Cash_gross_proceeds_"))
            {
                sql += "[Cash_gross_proceeds_], ";
                sqlPart2 += "[Cash_gross_proceeds_], ";
            }
            if (columnNames.Contains("FILERS_contact_name_"))
            {
                sql += "[FILERS_contact_name_], ";
                sqlPart2 += "[FILERS_contact_name_], ";
            }
            if (columnNames.Contains("FILERS_lastname_"))
            {
                sql += "[FILERS_lastname_], ";
                sqlPart2 += "[FILERS_lastname_], ";
            }
            if (columnNames.Contains("FILERS_firstname_"))
            {
                sql += "[FILERS_firstname_], ";
                sqlPart2 += "[FILERS_firstname_], ";
            }
            if (columnNames.Contains("TRANSFERORS_businessname_"))
            {
                sql += "[TRANSFERORS_businessname_], ";
                sqlPart2 += "[TRANSFERORS_businessname_], ";
            }
            if (columnNames.Contains("TRANSFERORS_suffix_"))
            {
                sql += "[TRANSFERORS_suffix_], ";
                sqlPart2 += "[TRANSFERORS_suffix_], ";
            }
            if (columnNames.Contains("TRANSFERORS_middle_"))
            {
                sql += "[TRANSFERORS_middle_], ";
                sqlPart2 += "[TRANSFERORS_middle_], ";
            }
            if (columnNames.Contains("Code_for_digital_asset_received_"))
            {
                sql += "[Code_for_digital_asset_received_], ";
                sqlPart2 += "[Code_for_digital_asset_received_], ";
            }
            if (columnNames.Contains("Name_of_digital_asset_received_"))
            {
                sql += "[Name_of_digital_asset_received_], ";
                sqlPart2 += "[Name_of_digital_asset_received_], ";
            }
            if (columnNames.Contains("Number_of_digital_assets_received_"))
            {
                sql += "[Number_of_digital_assets_received_], ";
                sqlPart2 += "[Number_of_digital_assets_received_], ";
            }
            if (columnNames.Contains("Date_digital_asset_received_"))
            {
                sql += "[Date_digital_asset_received_], ";
                sqlPart2 += "[Date_digital_asset_received_], ";
            }
            if (columnNames.Contains("CORRECTED_"))
            {
                sql += "[CORRECTED_], ";
                sqlPart2 += "[CORRECTED_], ";
            }
            if (columnNames.Contains("VOID_"))
            {
                sql += "[VOID_], ";
                sqlPart2 += "[VOID_], ";
            }
            // Every fragment ends in ', ' and [Id] is always present, so cutting two characters
            // removes exactly the last separator from each half.
            sql = sql.Substring(0, sql.Length - 2);
            sqlPart2 = sqlPart2.Substring(0, sqlPart2.Length - 2);
            string sqlCombined = sql + sqlPart2 + " FROM @rows";
            return sqlCombined;
        }

        string GetUpdateSql()
        {
            List<string> columns = GetTableParameterColumnNames("Forms2026", "1099-S_tbl");
            HashSet<string> columnNames = new HashSet<string>();
            foreach (string s in columns)
            {
                columnNames.Add(s);
            }

            string sql = "UPDATE a SET ";
            string sqlPart2 = " FROM [Forms2026].[1099-S] a INNER JOIN @rows b ";
            string sqlPart3 = "ON a.[Id] = b.Id";
            if (columnNames.Contains("Date_closing_"))
            {
                sql += "a.[Date_closing_] = b.[Date_closing_], ";
            }
            if (columnNames.Contains("Gross_proceeds_"))
            {
                sql += "a.[Gross_proceeds_] = b.[Gross_proceeds_], ";
            }
            // Both halves of a tax-ID pair are copied, so a row switches between plain and
            // encrypted storage according to how this batch was written.
            if (columnNames.Contains("FILERS_federal_ID_no_"))
            {
                sql += "a.[FILERS_federal_ID_no_] = b.[FILERS_federal_ID_no_], ";
                sql += "a.[FILERS_federal_ID_no__enc] = b.[FILERS_federal_ID_no__enc], ";
            }
            if (columnNames.Contains("TRANSFERORS_TIN_"))
            {
                sql += "a.[TRANSFERORS_TIN_] = b.[TRANSFERORS_TIN_], ";
                sql += "a.[TRANSFERORS_TIN__enc] = b.[TRANSFERORS_TIN__enc], ";
            }
            if (columnNames.Contains("TRANSFERORS_Name1_"))
            {
                sql += "a.[TRANSFERORS_Name1_] = b.[TRANSFERORS_Name1_], ";
            }
            if (columnNames.Contains("TRANSFERORS_Name2_"))
            {
                sql += "a.[TRANSFERORS_Name2_] = b.[TRANSFERORS_Name2_], ";
            }
            if (columnNames.Contains("transferor_received_property_"))
            {
                sql += "a.[transferor_received_property_] = b.[transferor_received_property_], ";
            }
            if (columnNames.Contains("transferor_foreign_person_"))
            {
                sql += "a.[transferor_foreign_person_] = b.[transferor_foreign_person_], ";
            }
            if (columnNames.Contains("Account_number_"))
            {
                sql += "a.[Account_number_] = b.[Account_number_], ";
            }
            if (columnNames.Contains("Buyers_realestate_tax_"))
            {
                sql += "a.[Buyers_realestate_tax_] = b.[Buyers_realestate_tax_], ";
            }
            if (columnNames.Contains("Address_legal_description_"))
            {
                sql += "a.[Address_legal_description_] = b.[Address_legal_description_], ";
            }
            if (columnNames.Contains("FILERS_Name1_"))
            {
                sql += "a.[FILERS_Name1_] = b.[FILERS_Name1_], ";
            }
            if (columnNames.Contains("FILERS_address1_"))
            {
                sql += "a.[FILERS_address1_] = b.[FILERS_address1_], ";
            }
            if (columnNames.Contains("FILERS_address2_"))
            {
                sql += "a.[FILERS_address2_] = b.[FILERS_address2_], ";
            }
            if (columnNames.Contains("FILERS_telephone_number_"))
            {
                sql += "a.[FILERS_telephone_number_] = b.[FILERS_telephone_number_], ";
            }
            if (columnNames.Contains("TRANSFERORS_Address1_"))
            {
                sql += "a.[TRANSFERORS_Address1_] = b.[TRANSFERORS_Address1_], ";
            }
            if (columnNames.Contains("TRANSFERORS_Address2_"))
            {
                sql += "a.[TRANSFERORS_Address2_] = b.[TRANSFERORS_Address2_], ";
            }
            if (columnNames.Contains("FILERS_city_"))
            {
                sql += "a.[FILERS_city_] = b.[FILERS_city_], ";
            }
            if (columnNames.Contains("FILERS_state_"))
            {
                sql += "a.[FILERS_state_] = b.[FILERS_state_], ";
            }
            if (columnNames.Contains("FILERS_country_code_"))
            {
                sql += "a.[FILERS_country_code_] = b.[FILERS_country_code_], ";
            }
            if (columnNames.Contains("FILERS_ZIP_code_"))
            {
                sql += "a.[FILERS_ZIP_code_] = b.[FILERS_ZIP_code_], ";
            }
            if (columnNames.Contains("TRANSFERORS_state_"))
            {
                sql += "a.[TRANSFERORS_state_] = b.[TRANSFERORS_state_], ";
            }
            if (columnNames.Contains("TRANSFERORS_city_"))
            {
                sql += "a.[TRANSFERORS_city_] = b.[TRANSFERORS_city_], ";
            }
            if (columnNames.Contains("TRANSFERORS_country_"))
            {
                sql += "a.[TRANSFERORS_country_] = b.[TRANSFERORS_country_], ";
            }
            if (columnNames.Contains("TRANSFERORS_ZIP_"))
            {
                sql += "a.[TRANSFERORS_ZIP_] = b.[TRANSFERORS_ZIP_], ";
            }
            if (columnNames.Contains("TRANSFERORS_phone_"))
            {
                sql += "a.[TRANSFERORS_phone_] = b.[TRANSFERORS_phone_], ";
            }
            if (columnNames.Contains("TRANSFERORS_email_"))
            {
                sql += "a.[TRANSFERORS_email_] = b.[TRANSFERORS_email_], ";
            }
            if (columnNames.Contains("FILERS_email_"))
            {
                sql += "a.[FILERS_email_] = b.[FILERS_email_], ";
            }
            if (columnNames.Contains("Digital_gross_proceeds_"))
            {
                sql += "a.[Digital_gross_proceeds_] = b.[Digital_gross_proceeds_], ";
            }
            if (columnNames.Contains("Cash_gross_proceeds_"))
            {
                sql += "a.[Cash_gross_proceeds_] = b.[Cash_gross_proceeds_], ";
            }
            if (columnNames.Contains("FILERS_contact_name_"))
            {
                sql += "a.[FILERS_contact_name_] = b.[FILERS_contact_name_], ";
            }
            if (columnNames.Contains("FILERS_lastname_"))
            {
                sql += "a.[FILERS_lastname_] = b.[FILERS_lastname_], ";
            }
            if (columnNames.Contains("FILERS_firstname_"))
            {
                sql += "a.[FILERS_firstname_] = b.[FILERS_firstname_], ";
            }
            if (columnNames.Contains("TRANSFERORS_businessname_"))
            {
                sql += "a.[TRANSFERORS_businessname_] = b.[TRANSFERORS_businessname_], ";
            }
            if (columnNames.Contains("TRANSFERORS_suffix_"))
            {
                sql += "a.[TRANSFERORS_suffix_] = b.[TRANSFERORS_suffix_], ";
            }
            if (columnNames.Contains("TRANSFERORS_middle_"))
            {
                sql += "a.[TRANSFERORS_middle_] = b.[TRANSFERORS_middle_], ";
            }
            if (columnNames.Contains("Code_for_digital_asset_received_"))
            {
                sql += "a.[Code_for_digital_asset_received_] = b.[Code_for_digital_asset_received_], ";
            }
            if (columnNames.Contains("Name_of_digital_asset_received_"))
            {
                sql += "a.[Name_of_digital_asset_received_] = b.[Name_of_digital_asset_received_], ";
            }
            if (columnNames.Contains("Number_of_digital_assets_received_"))
            {
                sql += "a.[Number_of_digital_assets_received_] = b.[Number_of_digital_assets_received_], ";
            }
            if (columnNames.Contains("Date_digital_asset_received_"))
            {
                sql += "a.[Date_digital_asset_received_] = b.[Date_digital_asset_received_], ";
            }
            if (columnNames.Contains("CORRECTED_"))
            {
                sql += "a.[CORRECTED_] = b.[CORRECTED_], ";
            }
            if (columnNames.Contains("VOID_"))
            {
                sql += "a.[VOID_] = b.[VOID_], ";
            }
            // The trim assumes at least one SET clause was appended, which means the table type
            // has at least one listed column besides Id.
            sql = sql.Substring(0, sql.Length - 2);
            string sqlCombined = sql + sqlPart2 + sqlPart3;
            return sqlCombined;
        }

        string GetSelectSql()
        {
            List<string> columns = GetTableParameterColumnNames("Forms2026", "1099-S_tbl");
            HashSet<string> columnNames = new HashSet<string>();
            foreach (string s in columns)
            {
                columnNames.Add(s);
            }

            string sql = "SELECT a.[Id], ";
            string sqlPart2 = " FROM [Forms2026].[1099-S] a INNER JOIN @rows b ";
            string sqlPart3 = "ON a.[Id] = b.Id";

            if (columnNames.Contains("Date_closing_"))
            {
                sql += "a.[Date_closing_], ";
            }
            if (columnNames.Contains("Gross_proceeds_"))
            {
                sql += "a.[Gross_proceeds_], ";
            }
            if (columnNames.Contains("FILERS_federal_ID_no_"))
            {
                sql += "a.[FILERS_federal_ID_no_], ";
                sql += "a.[FILERS_federal_ID_no__enc], ";
            }
            if (columnNames.Contains("TRANSFERORS_TIN_"))
            {
                sql += "a.[TRANSFERORS_TIN_], ";
                sql += "a.[TRANSFERORS_TIN__enc], ";
            }
            if (columnNames.Contains("TRANSFERORS_Name1_"))
            {
                sql += "a.[TRANSFERORS_Name1_], ";
            }
            if (columnNames.Contains("TRANSFERORS_Name2_"))
            {
                sql += "a.[TRANSFERORS_Name2_], ";
            }
            if (columnNames.Contains("transferor_received_property_"))
            {
                sql += "a.[transferor_received_property_], ";
            }
            if (columnNames.Contains("transferor_foreign_person_"))
            {
                sql += "a.[transferor_foreign_person_], ";
            }
            if (columnNames.Contains("Account_number_"))
            {
                sql += "a.[Account_number_], ";
            }
            if (columnNames.Contains("Buyers_realestate_tax_"))
            {
                sql += "a.[Buyers_realestate_tax_], ";
            }
            if (columnNames.Contains("Address_legal_description_"))
            {
                sql += "a.[Address_legal_description_], ";
            }
            if (columnNames.Contains("FILERS_Name1_"))
            {
                sql += "a.[FILERS_Name1_], ";
            }
            if (columnNames.Contains("FILERS_address1_"))
            {
                sql += "a.[FILERS_address1_], ";
            }
            if (columnNames.Contains("FILERS_address2_"))
            {
                sql += "a.[FILERS_address2_], ";
            }
            if (columnNames.Contains("FILERS_telephone_number_"))
            {
                sql += "a.[FILERS_telephone_number_], ";
            }
            if (columnNames.Contains("TRANSFERORS_Address1_"))
            {
                sql += "a.[TRANSFERORS_Address1_], ";
            }
            if (columnNames.Contains("TRANSFERORS_Address2_"))
            {
                sql += "a.[TRANSFERORS_Address2_], ";
            }
            if (columnNames.Contains("FILERS_city_"))
            {
                sql += "a.[FILERS_city_], ";
            }
            if (columnNames.Contains("FILERS_state_"))
            {
                sql += "a.[FILERS_state_], ";
            }
            if (columnNames.Contains("FILERS_country_code_"))
            {
                sql += "a.[FILERS_country_code_], ";
            }
            if (columnNames.Contains("FILERS_ZIP_code_"))
            {
                sql += "a.[FILERS_ZIP_code_], ";
            }
            if (columnNames.Contains("TRANSFERORS_state_"))
            {
                sql += "a.[TRANSFERORS_state_], ";
            }
            if (columnNames.Contains("TRANSFERORS_city_"))
            {
                sql += "a.[TRANSFERORS_city_], ";
            }
            if (columnNames.Contains("TRANSFERORS_country_"))
            {
                sql += "a.[TRANSFERORS_country_], ";
            }
            if (columnNames.Contains("TRANSFERORS_ZIP_"))
            {
                sql += "a.[TRANSFERORS_ZIP_], ";
            }
            if (columnNames.Contains("TRANSFERORS_phone_"))
            {
                sql += "a.[TRANSFERORS_phone_], ";
            }
            if (columnNames.Contains("TRANSFERORS_email_"))
            {
                sql += "a.[TRANSFERORS_email_], ";
            }
            if (columnNames.Contains("FILERS_email_"))
            {
                sql += "a.[FILERS_email_], ";
            }
            if (columnNames.Contains("Digital_gross_proceeds_"))
            {
                sql += "a.[Digital_gross_proceeds_], ";
            }
            if (columnNames.Contains("Cash_gross_proceeds_"))
            {
                sql += "a.[Cash_gross_proceeds_], ";
            }
            if (columnNames.Contains("FILERS_contact_name_"))
            {
                sql += "a.[FILERS_contact_name_], ";
            }
            if (columnNames.Contains("FILERS_lastname_"))
            {
                sql += "a.[FILERS_lastname_], ";
            }
            if (columnNames.Contains("FILERS_firstname_"))
            {
                sql += "a.[FILERS_firstname_], ";
            }
            if (columnNames.Contains("TRANSFERORS_businessname_"))
            {
                sql += "a.[TRANSFERORS_businessname_], ";
            }
            if (columnNames.Contains("TRANSFERORS_suffix_"))
            {
                sql += "a.[TRANSFERORS_suffix_], ";
            }
            if (columnNames.Contains("TRANSFERORS_middle_"))
            {
                sql += "a.[TRANSFERORS_middle_], ";
            }
            if (columnNames.Contains("Code_for_digital_asset_received_"))
            {
                sql += "a.[Code_for_digital_asset_received_], ";
            }
            if (columnNames.Contains("Name_of_digital_asset_received_"))
            {
                sql += "a.[Name_of_digital_asset_received_], ";
            }
            if (columnNames.Contains("Number_of_digital_assets_received_"))
            {
                sql += "a.[Number_of_digital_assets_received_], ";
            }
            if (columnNames.Contains("Date_digital_asset_received_"))
            {
                sql += "a.[Date_digital_asset_received_], ";
            }
            if (columnNames.Contains("CORRECTED_"))
            {
                sql += "a.[CORRECTED_], ";
            }
            if (columnNames.Contains("VOID_"))
            {
                sql += "a.[VOID_], ";
            }
            // The seed text a.[Id], already ends in ', ', so even with no other column listed the
            // trim yields SELECT a.[Id].
            sql = sql.Substring(0, sql.Length - 2);
            string sqlCombined = sql + sqlPart2 + sqlPart3;
            return sqlCombined;
        }

        string GetDeleteSql()
        {
            string sql = "DELETE a ";
            string sqlPart2 = "FROM [Forms2026].[1099-S] a INNER JOIN @rows b ";
            string sqlPart3 = "ON a.[Id] = b.Id";
            string sqlCombined = sql + sqlPart2 + sqlPart3;
            return sqlCombined;
        }

        /// <summary>
        /// Returns the column names of a user-defined table type in declaration order (column_id),
        /// which is the order GetDataIntoTableValue lays out the parameter table in. The first
        /// non-empty result is cached in the static list and returned by later calls whatever
        /// schema and type name they pass. An empty result is not cached, so the next call queries
        /// again. It opens the connection if closed and does not check _connection for null.
        /// </summary>
        public List<string> GetTableParameterColumnNames(string schemaName, string tableTypeName)
        {
            if (_tableColumnNames.Count > 0)
                return _tableColumnNames;

            if (_connection.State == ConnectionState.Closed)
            {
                _connection.Open();
            }

            List<string> names = new List<string>();
            // sys.table_types links to its columns through type_table_object_id. The schema join
            // keeps a type of the same name in another schema out of the result.
            string strQuery = @"SELECT c.name AS ColumnName
                FROM sys.table_types tt
                	INNER JOIN sys.columns c ON c.object_id = tt.type_table_object_id
                	INNER JOIN sys.schemas s ON tt.schema_id=s.schema_id
                WHERE tt.name=@tableTypeName
                	AND s.name=@schemaName
                	ORDER BY tt.name, c.column_id";
            using (var cmd = new SqlCommand())
            {
                // The lookup runs inside the caller's transaction when one is set, for the same
                // SqlClient rule as the data commands.
                if (_transaction != null)
                    cmd.Transaction = _transaction;

                cmd.Connection = _connection;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = strQuery;

                cmd.Parameters.AddWithValue("tableTypeName", tableTypeName);
                cmd.Parameters.AddWithValue("schemaName", schemaName);

                using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                {
                    DataSet set = new DataSet();
                    adapter.Fill(set);
                    DataTable table = set.Tables[0];
                    foreach (DataRow row in table.Rows)
                    {
                        names.Add(row["ColumnName"].ToString());
                    }
                }
            }
            // The returned reference is the cached list itself, so a caller that modifies it
            // changes what every later call and every instance sees.
            _tableColumnNames = names;
            return names;
        }
    }
}
