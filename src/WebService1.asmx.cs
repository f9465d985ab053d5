/*
 * Offers SOAP methods over one SQL Server table, Table_1, reached through the connection string
 * named CONN in web.config. Every method opens its own connection, runs one command and lets the
 * using block dispose the connection, so calls share no open state. Inserts go through
 * WB_HR_InsertMethod, and reads come back either as a DataSet (GetSampleDataDT) or as a list of
 * Table1 objects (GetSampleData). The only state on an instance is listM.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;

namespace SampleWebService
{
    /// <summary>
    /// Summary description for WebService1
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class WebService1 : System.Web.Services.WebService
    {
        [WebMethod]
        public string HelloWorld()
        {
            return "Hello World";
        }

        /// <summary>
        /// Binds all three values as parameters, so a name such as O'Brien is sent as data and
        /// never spliced into the SQL text.
        /// </summary>
        [WebMethod]
        public void WB_HR_InsertMethod(int id, string name, int salary)
        {
            string cnnStr = WebConfigurationManager.ConnectionStrings["CONN"].ConnectionString;
            using (SqlConnection cnn = new SqlConnection(cnnStr))
            {
                string qry = "";
                qry = "INSERT INTO [TESTDB].[dbo].[Table_1]([id],[name],[value1])" +
                      "VALUES(@id,@name,@value1)";
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cnn;
                cmd.CommandText = qry;
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@id", id);
                // A null name is stored as SQL NULL, because a null parameter value would not be
                // sent.
                cmd.Parameters.AddWithValue("@name", (object)name ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@value1", salary);
                cnn.Open();
                cmd.ExecuteNonQuery();
                cnn.Close();
                cmd = null;
            }
            return;
        }
        /// <summary>
        /// Lives as long as the service instance, so a second GetSampleData call on the same object
        /// appends every row again.
        /// </summary>
        List<Table1> listM = new List<Table1>();
        [WebMethod]
        public List<Table1> GetSampleData()
        {
            string cnnStr = WebConfigurationManager.ConnectionStrings["CONN"].ConnectionString;
            DataTable dt = new DataTable();
            SqlDataReader dr = null;
            using (SqlConnection cnn = new SqlConnection(cnnStr))
            {
                string qry = "";
                qry = string.Format("select id,name,value1 from Table_1");
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cnn;
                cmd.CommandText = qry;
                cmd.CommandType = CommandType.Text;
                cnn.Open();
                dr = cmd.ExecuteReader();
                // Load copies all rows into dt before the connection closes, so dt stays readable
                // once the connection is gone.
                dt.Load(dr);
                cnn.Close();
                cmd = null;
            }

            foreach (DataRow dr1 in dt.Rows)
            {
                Table1 t = new Table1();
                // Each value goes through ToString first, so a NULL id or value1 becomes "" and
                // Convert.ToInt32 throws FormatException, while a NULL name becomes an empty
                // string.
                t.id = Convert.ToInt32(dr1["id"].ToString());
                t.name = dr1["name"].ToString();
                // The value1 column is exposed under the name salary.
                t.salary = Convert.ToInt32(dr1["value1"].ToString());
                listM.Add(t);
            }
            return listM;
        }


        /// <summary>
        /// Wraps the table in a DataSet because the page binds dgv_show to a DataSet.
        /// </summary>
        [WebMethod]
        public DataSet GetSampleDataDT()
        {
            string cnnStr = WebConfigurationManager.ConnectionStrings["CONN"].ConnectionString;
            DataTable dt = new DataTable();
            SqlDataReader dr = null;
            using (SqlConnection cnn = new SqlConnection(cnnStr))
            {
                string qry = "";
                qry = string.Format("select id,name,value1 from Table_1");
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cnn;
                cmd.CommandText = qry;
                cmd.CommandType = CommandType.Text;
                cnn.Open();
                dr = cmd.ExecuteReader();
                dt.Load(dr);
                cnn.Close();
                cmd = null;
            }

            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;
        }
    }

    /// <summary>
    /// Carries one Table_1 row, with salary holding the value1 column.
    /// </summary>
    public class Table1
    {
        int _id;
        String _name;
        int _salary;

        public int id { get { return _id; } set { _id = value; } }
        public String name { get { return _name; } set { _name = value; } }
        public int salary { get { return _salary; } set { _salary = value; } }
    }


}
