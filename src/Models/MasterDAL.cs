/*
 * Keeps one DataSet in a public static field shared by all instances. GetDataSource creates it on
 * first use, and InitializeDataSource relies on that having happened.
 */
namespace TournamentMaker.Models
{
    using System.Data;

    internal class MasterDAL
    {
        public static DataSet _Datasource;

        #region Public Methods

        public DataSet GetDataSource()
        {
            if (_Datasource != null)
            {
                return _Datasource;
            }
            else
            {
                _Datasource = new DataSet();
                return _Datasource;
            }
        }

        public static void InitializeDataSource()
        {
            // Loads the schema from a file named DataBaseSchema, relative to the current
            // directory.
            _Datasource.ReadXmlSchema("DataBaseSchema");
        }
        #endregion
    }
}
