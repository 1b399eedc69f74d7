// Runs the 1099-S library end to end on the stand-ins: stubs/SqlClient for SQL Server, and
// stubs/lp (first on PATH) for the printer. Usage: dotnet run --project examples/Example -- <folder>
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FireFormData.Forms2026;
using FireFormInterfaces;
using FireFormPDF;
using FireFormPDF.Forms2026;

// Exactly one argument, the output folder, is accepted; any other count prints the usage line and
// exits with code 1.
if (args.Length != 1)
{
    Console.Error.WriteLine("usage: dotnet run --project examples/Example -- <folder>");
    return 1;
}
// CreateDirectory also returns a folder that already exists, so an earlier run's folder is reused,
// and FullName makes every later path absolute.
string folder = Directory.CreateDirectory(args[0]).FullName;

// An empty database with the schema script applied, batch by batch as sqlcmd runs it.
using var connection = new SqlConnection("Server=localhost;Database=FireFormExample");
connection.Open();
// The schema script is read from the build output folder, under FireFormData/Forms2026, and not
// from the source tree.
string script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "FireFormData", "Forms2026", "_1099_S.sql"));
// With Multiline, ^ and $ anchor to each line, so the split happens at any line holding only an
// uppercase GO and optional trailing spaces. Pieces that are blank after trimming are dropped, so
// no empty command is run.
foreach (string batch in Regex.Split(script, @"^GO\s*$", RegexOptions.Multiline).Where(b => b.Trim().Length > 0))
{
    using var command = new SqlCommand { Connection = connection, CommandText = batch };
    command.ExecuteNonQuery();
}
var operations = new _1099_S_DatabaseOperations();
// Every later Select, Insert, Update and Delete call runs on this open connection, so it has to be
// set first.
operations.SetConnection(new ExampleConnection { Connection = connection });

var first = Record(1, "Acme Title LLC", "123-45-6789", "Ann", "Lee", 250000.50m);
var second = Record(2, "Lone Star Escrow", "987-65-4321", "Raj", "Patel", 180000m);
var incomplete = Record(3, "Hill Country Title", "555-12-3456", "Mia", "Chen", 95000m);
// Blanking the filer city makes record 3 fail validation. It is never passed to Insert, so only
// records 1 and 2 reach the database.
incomplete.FILERS_city_ = "";
foreach (var record in new[] { first, second, incomplete })
{
    var validation = record.Validate();
    Console.WriteLine($"Validate {validation.Id}: {(validation.IsValid ? "valid" : "invalid " + validation.Result)}");
}

// Both records go in one Insert call, and Success reports on that call as a whole.
Console.WriteLine($"Insert 1 and 2: {operations.Insert(new List<object> { first, second }).Success}");
ShowStored("Select");

// These changes exist only in memory until the Update call below writes them. ShowStored then
// reloads both Ids to show the result of the update and the delete.
first.Gross_proceeds_ = 262500m;
first.FILERS_Name1_ = "Acme Title Group LLC";
Console.WriteLine($"Update 1: {operations.Update(new List<object> { first }).Success}");
Console.WriteLine($"Delete 2: {operations.Delete(new List<object> { second }).Success}");
ShowStored("Select after the change");

string pdfFile = Path.Combine(folder, "1099-S-2026.pdf");
// The stream that PrintToPDF returns is disposed when this block ends, after its bytes are copied
// into the file.
using (Stream pdf = new Print_1099S_2026_FrVwng().PrintToPDF(new List<object> { first, second }, new PrintParameters()))
using (FileStream file = File.Create(pdfFile))
{
    pdf.CopyTo(file);
}
Console.WriteLine($"PDF of the front: {pdfFile}");

string spool = Path.Combine(folder, "spool");
// The variable is set in this process's environment, which a started lp process inherits. The loop
// below lists whatever files are in that folder afterwards.
Environment.SetEnvironmentVariable("LP_SPOOL_DIR", spool);
// Print returns nothing to check, so the spool folder listing is the only output shown for it.
new Print_5161_1099S_2026_OUTPUT().Print(new List<object> { first, second }, new PrintParameters());
foreach (string spooled in Directory.GetFiles(spool))
{
    Console.WriteLine($"Printed: {spooled}");
}
return 0;

// Reloads records 1 and 2 into new objects that hold only their Ids.
void ShowStored(string title)
{
    // The loop below reads these same objects after Select, so the results come back in place. A
    // filer name still null afterwards is printed as not stored.
    var records = new List<object> { new _1099_S { Id = 1 }, new _1099_S { Id = 2 } };
    Console.WriteLine($"{title}: {operations.Select(records).Success}");
    foreach (_1099_S record in records)
    {
        // F2 prints Box 2 with two decimals, and the date uses MM/dd/yyyy. Both follow the current
        // culture's separators here.
        Console.WriteLine(record.FILERS_Name1_ == null ? $"  {record.Id}: not stored"
            : $"  {record.Id}: {record.FILERS_Name1_}, {record.TRANSFERORS_combined_name_}, Box 2 {record.Gross_proceeds_:F2}, closed {record.Date_closing_:MM/dd/yyyy}");
    }
}

// Only Id, filer name, transferor TIN and names, and gross proceeds vary; every other field is the
// same on each record.
static _1099_S Record(long id, string filer, string tin, string first, string last, decimal grossProceeds)
{
    return new _1099_S
    {
        Id = id,
        FILERS_federal_ID_no_ = "12-3456789",
        FILERS_Name1_ = filer,
        FILERS_address1_ = "100 Congress Ave",
        FILERS_city_ = "Austin",
        FILERS_state_ = "TX",
        FILERS_ZIP_code_ = "78701",
        TRANSFERORS_TIN_ = tin,
        TRANSFERORS_Name1_ = first,
        TRANSFERORS_Name2_ = last,
        TRANSFERORS_Address1_ = "9 Elm St",
        TRANSFERORS_city_ = "Dallas",
        TRANSFERORS_state_ = "TX",
        TRANSFERORS_ZIP_ = "75201",
        Date_closing_ = new DateTime(2026, 3, 15),
        Gross_proceeds_ = grossProceeds,
        Address_legal_description_ = "9 Elm St, Dallas TX"
    };
}

// The caller's part: the open connection, with no transaction.
class ExampleConnection : IDatabaseConnection
{
    public SqlConnection Connection { get; init; }
    public SqlTransaction Transaction => null;
}
