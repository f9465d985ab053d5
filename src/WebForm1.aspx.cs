/*
 * Lists every row of Table_1 in dgv_show and inserts a row from the three text boxes, using
 * WebService1 as a plain in-process object rather than over SOAP.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace SampleWebService
{
    public partial class WebForm1 : System.Web.UI.Page
    {
        /// <summary>
        /// Runs on every request, postbacks included, and before btnSave_Click, so a save first
        /// rebinds the unchanged table and then rebinds again after inserting.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            WebService1 WBHR = new WebService1();
            DataSet ds = new DataSet();
            ds = WBHR.GetSampleDataDT();
            dgv_show.DataSource = ds;
            dgv_show.DataBind();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            WebService1 WBHR = new WebService1();
            DataSet ds = new DataSet();
            int id, salary;
            // If either number fails to parse, such as "12a", nothing is inserted and the grid
            // keeps Page_Load's binding.
            if (!int.TryParse(txtId.Text.ToString(), out id) || !int.TryParse(txtSalary.Text.ToString(), out salary)) return;
            WBHR.WB_HR_InsertMethod(id, txtName.Text.ToString(), salary);
            ds = WBHR.GetSampleDataDT();
            dgv_show.DataSource = ds;
            dgv_show.DataBind();
        }
    }
}
