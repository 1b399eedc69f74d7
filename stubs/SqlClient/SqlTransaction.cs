// Stand-in for SqlClient's SqlTransaction: the library only hands the caller's transaction on to
// its commands. The stand-in's connections run every command on its own, so none is made here.
namespace System.Data.SqlClient
{
    public class SqlTransaction
    {
        internal SqlTransaction()
        {
        }
    }
}
