/*
 * Moves time-management results into payroll as dated wage rows. TM_to_Payroll gets filtered
 * result rows from Get_Data_TM_to_Payroll and looks up five wage type codes in
 * base_cust_parameter. For each employee row it then inserts up to five records into master data
 * set "empmd0005" through HR_Core.InsertMasterData. All of this runs between
 * SolreraBeginTransaction and a single commit. GetList runs the same query and returns the rows in
 * an ArrayList without writing anything. The landscape and user id given to the constructor go
 * into every HR_Core instance and into the landscape field of every inserted row.
 */
using SolreraIS.ZentaRa.Product.Core.BusinessComponent;
using SolreraIS.ZentaRa.Product.Core.DataComponent;
using SolreraIS.ZentaRa.Product.HR.BusinessComponent;
using SolreraIS.Core.Utility.Implementations;
using SolreraIS.Core.Utility.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SolreraIS.ZentaRa.Product.Core.DataContract;

namespace DORRILIN.ZentaRa.Extended.HR.TM
{
    public partial class HR_TM : Base
    {
        /// <summary>
        /// Set to a new SecurityImplementation in the constructor; the methods here do not read it.
        /// </summary>
        public ISecurity security;

        #region internal class

        /// <summary>
        /// Row shape read through Db.Set, one row per employee and period. TM_to_Payroll and
        /// GetList both consume it.
        /// </summary>
        public class V_TimeManagement_Result
        {
            public string emp_id { get; set; }
            public string full_name { get; set; }
            public string class_ { get; set; }
            public string grade { get; set; }
            public string pay_group { get; set; }
            public string area { get; set; }
            public string office { get; set; }
            public string cost_c { get; set; }
            public string w_sch { get; set; }
            /// <summary>
            /// Filtered against _st_dt and _en_dt by string comparison, so the bounds must be
            /// written in the same textual form as this column for the range to match in date
            /// order.
            /// </summary>
            public string periode { get; set; }
            public decimal w_days { get; set; }
            public decimal nx_ded { get; set; }
            public decimal proposional { get; set; }
            public decimal _p { get; set; }
            public decimal _p1 { get; set; }
            public decimal _p2 { get; set; }
            public decimal _bt { get; set; }
            public decimal _s { get; set; }
            public decimal _al { get; set; }
            public decimal _pl { get; set; }
            public decimal _cl { get; set; }
            public decimal _sl { get; set; }
            public decimal _a { get; set; }
            public decimal _pt { get; set; }
            /// <summary>
            /// This amount and _ml_ded, _tr_ded, _potovertime and _uangsisacuti are the only
            /// columns TM_to_Payroll posts. Each nonzero one becomes one wage row.
            /// </summary>
            public decimal _bs_ded { get; set; }
            public decimal _ml_ded { get; set; }
            public decimal _tr_ded { get; set; }
            public decimal _akm_ktl { get; set; }
            public decimal _uangsisacuti { get; set; }
            public decimal _potovertime { get; set; }
        }

        public class V_TM_Test
        {
            public string emp_id { get; set; }
            public decimal tm { get; set; }
        }
        #endregion

        #region Internal Var

        /// <summary>
        /// Written into the landscape field of every inserted wage row and passed to each HR_Core.
        /// </summary>
        private string landscape;
        /// <summary>
        /// Only used to construct HR_Core in TM_to_Payroll.
        /// </summary>
        private string userId;


        private string _landscape
        {
            get { return landscape; }
            set { landscape = value; }
        }
        private string _userId
        {
            get { return userId; }
            set { userId = value; }
        }

        #endregion
        /// <summary>
        /// Both values must be set here, because TM_to_Payroll reads them for every insert and
        /// there is no other setter.
        /// </summary>
        public HR_TM(string landscape, string userId)
        {
            this._landscape = landscape;
            this._userId = userId;
            security = new SecurityImplementation();
        }

       
        /// <summary>
        /// Posts the period's TM amounts as wage rows dated _dt_py, for the employees from
        /// emp_id_st to emp_id_en and the given office, area and pay group. Returns "" on success,
        /// or the exception message after a rollback, so callers must check for a non-empty string.
        /// </summary>
        public string TM_to_Payroll(string _dt_py, string _st_dt, string _en_dt, string emp_id_st, string emp_id_en, string office, string area, string paygroup)
        {
            string _err = "";
            SolreraResult result = new SolreraResult();

            // An empty upper bound turns the range into a single employee. Get_Data_TM_to_Payroll
            // applies the same default.
            if (emp_id_en == "")
            {
                emp_id_en = emp_id_st;
            }
            // The rows are read before the transaction begins, so the query is not part of the
            // rollback.
            List<V_TimeManagement_Result> _att_data = Get_Data_TM_to_Payroll(_st_dt, _en_dt, emp_id_st, emp_id_en, office, area, paygroup);

            // Each code is the val1 of the first base_cust_parameter row with the matching param,
            // or null if that row is missing. A null meal, transport, overtime or leave-balance
            // code makes its rows be skipped silently.
            string _wage_type_BS_TM_to_PY, _wage_type_MEAL_TM_to_PY, _wage_type_TRANS_TM_to_PY, _wage_type_POTOVT_TM_to_PY, _wage_type_BS_CUTI_TM_to_PY;

            _wage_type_BS_TM_to_PY = Db.base_cust_parameter.Where(a => a.param == "DORRILIN_WAGE_TYPE_BS_TM_to_PY").Select(a => a.val1).FirstOrDefault();
            _wage_type_MEAL_TM_to_PY = Db.base_cust_parameter.Where(a => a.param == "DORRILIN_WAGE_TYPE_MEAL_TM_to_PY").Select(a => a.val1).FirstOrDefault();
            _wage_type_TRANS_TM_to_PY = Db.base_cust_parameter.Where(a => a.param == "DORRILIN_WT_TRANS_TM_TO_PY").Select(a => a.val1).FirstOrDefault();
            _wage_type_POTOVT_TM_to_PY = Db.base_cust_parameter.Where(a => a.param == "DORRILIN_WAGE_TYPE_POTOVT_TM_to_PY").Select(a => a.val1).FirstOrDefault();
            _wage_type_BS_CUTI_TM_to_PY = Db.base_cust_parameter.Where(a => a.param == "DORRILIN_WT_SISACUTI_TM_to_PY").Select(a => a.val1).FirstOrDefault();


            // Everything from the begin to the commit forms one unit. An exception from any
            // employee's insert skips the commit, so the rows already inserted in this run are
            // rolled back along with the rest.
            try
            {
                this.SolreraBeginTransaction();

                foreach (var item in _att_data)
                {
                    // Rows whose five posted amounts are all zero get nothing, not even an HR_Core
                    // instance. Example: _bs_ded 0, _ml_ded 25000, _tr_ded 0, _potovertime 10000,
                    // _uangsisacuti 0, with all codes configured, passes here and yields two
                    // inserts, meal and overtime.
                    if (item._bs_ded != decimal.Zero || item._ml_ded != decimal.Zero || item._tr_ded != decimal.Zero || item._potovertime != decimal.Zero || item._uangsisacuti != decimal.Zero)
                    {
                        // All five blocks target "empmd0005" with the same two flags and an
                        // identical key dictionary of empty values. Only wage_type and amount
                        // differ between them.
                        string keys_st = "empmd0005";
                        bool is_key_st = true;
                        bool is_key_in = false;

                        // The key dictionary holds names only, with empty values. The record data
                        // travels in the fields dictionary.
                        Dictionary<string, object> keys_stmd = new Dictionary<string, object>();
                        Dictionary<string, object> fields_stmd_wage = new Dictionary<string, object>();

                        keys_stmd.Add("key_landscape", "");
                        keys_stmd.Add("key_emp_id", "");
                        keys_stmd.Add("key_start_date", "");
                        keys_stmd.Add("key_end_date", "");
                        keys_stmd.Add("key_wage_type", "");
                        keys_stmd.Add("key_seq", "");

                        fields_stmd_wage.Add("landscape", _landscape);
                        fields_stmd_wage.Add("emp_id", item.emp_id);
                        // start_date and end_date are both the payroll date, so each wage row
                        // covers that single day.
                        fields_stmd_wage.Add("start_date", _dt_py);
                        fields_stmd_wage.Add("end_date", _dt_py);
                        fields_stmd_wage.Add("wage_type", _wage_type_BS_TM_to_PY);
                        fields_stmd_wage.Add("seq", "");
                        fields_stmd_wage.Add("number", 1);
                        // Passed as text via decimal.ToString(), which formats with the current
                        // culture, so the decimal separator depends on the thread culture.
                        fields_stmd_wage.Add("amount", item._bs_ded.ToString());
                        fields_stmd_wage.Add("currency", "IDR");
                        // Every posted row carries "IDR", flag "D", number 1 and an empty seq and
                        // remark. Only wage_type and amount come from the data.
                        fields_stmd_wage.Add("flag", "D");
                        fields_stmd_wage.Add("remark", "");


                        // One HR_Core per qualifying employee, reused for all of that employee's
                        // wage rows. The shared result is passed by ref to every insert.
                        HR_Core hr = new HR_Core(_landscape, _userId);
                        // The basic-deduction dictionary is built for every qualifying row but
                        // only sent when its own amount is nonzero.
                        if (item._bs_ded != decimal.Zero)
                        {
                            hr.InsertMasterData(keys_st, keys_stmd, fields_stmd_wage, is_key_st, is_key_in, ref result);
                        }


                        // Needs both a nonzero amount and a configured code. The other optional
                        // blocks follow the same pattern with their own amount and code.
                        if (item._ml_ded != decimal.Zero && _wage_type_MEAL_TM_to_PY != null)
                        {
                            string keys_st3 = "empmd0005";
                            bool is_key_st3 = true;
                            bool is_key_in3 = false;

                            Dictionary<string, object> keys_stmd3 = new Dictionary<string, object>();
                            Dictionary<string, object> fields_stmd_wage3 = new Dictionary<string, object>();

                            keys_stmd3.Add("key_landscape", "");
                            keys_stmd3.Add("key_emp_id", "");
                            keys_stmd3.Add("key_start_date", "");
                            keys_stmd3.Add("key_end_date", "");
                            keys_stmd3.Add("key_wage_type", "");
                            keys_stmd3.Add("key_seq", "");

                            fields_stmd_wage3.Add("landscape", _landscape);
                            fields_stmd_wage3.Add("emp_id", item.emp_id);
                            fields_stmd_wage3.Add("start_date", _dt_py);
                            fields_stmd_wage3.Add("end_date", _dt_py);
                            fields_stmd_wage3.Add("wage_type", _wage_type_MEAL_TM_to_PY);
                            fields_stmd_wage3.Add("seq", "");
                            fields_stmd_wage3.Add("number", 1);
                            fields_stmd_wage3.Add("amount", item._ml_ded.ToString());
                            fields_stmd_wage3.Add("currency", "IDR");
                            fields_stmd_wage3.Add("flag", "D");
                            fields_stmd_wage3.Add("remark", "");


                            hr.InsertMasterData(keys_st3, keys_stmd3, fields_stmd_wage3, is_key_st3, is_key_in3, ref result);
                        }



                        if (item._tr_ded != decimal.Zero && _wage_type_TRANS_TM_to_PY != null)
                        {
                            string keys_st2 = "empmd0005";
                            bool is_key_st2 = true;
                            bool is_key_in2 = false;

                            Dictionary<string, object> keys_stmd2 = new Dictionary<string, object>();
                            Dictionary<string, object> fields_stmd_wage2 = new Dictionary<string, object>();

                            keys_stmd2.Add("key_landscape", "");
                            keys_stmd2.Add("key_emp_id", "");
                            keys_stmd2.Add("key_start_date", "");
                            keys_stmd2.Add("key_end_date", "");
                            keys_stmd2.Add("key_wage_type", "");
                            keys_stmd2.Add("key_seq", "");

                            fields_stmd_wage2.Add("landscape", _landscape);
                            fields_stmd_wage2.Add("emp_id", item.emp_id);
                            fields_stmd_wage2.Add("start_date", _dt_py);
                            fields_stmd_wage2.Add("end_date", _dt_py);
                            fields_stmd_wage2.Add("wage_type", _wage_type_TRANS_TM_to_PY);
                            fields_stmd_wage2.Add("seq", "");
                            fields_stmd_wage2.Add("number", 1);
                            fields_stmd_wage2.Add("amount", item._tr_ded.ToString());
                            fields_stmd_wage2.Add("currency", "IDR");
                            fields_stmd_wage2.Add("flag", "D");
                            fields_stmd_wage2.Add("remark", "");


                            hr.InsertMasterData(keys_st2, keys_stmd2, fields_stmd_wage2, is_key_st2, is_key_in2, ref result);
                        }


                        if (item._potovertime != decimal.Zero && _wage_type_POTOVT_TM_to_PY != null)
                        {
                            string keys_st_OT = "empmd0005";
                            bool is_key_st_OT = true;
                            bool is_key_in_OT = false;

                            Dictionary<string, object> keys_stmd_OT = new Dictionary<string, object>();
                            Dictionary<string, object> fields_stmd_wage_OT = new Dictionary<string, object>();

                            keys_stmd_OT.Add("key_landscape", "");
                            keys_stmd_OT.Add("key_emp_id", "");
                            keys_stmd_OT.Add("key_start_date", "");
                            keys_stmd_OT.Add("key_end_date", "");
                            keys_stmd_OT.Add("key_wage_type", "");
                            keys_stmd_OT.Add("key_seq", "");

                            fields_stmd_wage_OT.Add("landscape", _landscape);
                            fields_stmd_wage_OT.Add("emp_id", item.emp_id);
                            fields_stmd_wage_OT.Add("start_date", _dt_py);
                            fields_stmd_wage_OT.Add("end_date", _dt_py);
                            fields_stmd_wage_OT.Add("wage_type", _wage_type_POTOVT_TM_to_PY);
                            fields_stmd_wage_OT.Add("seq", "");
                            fields_stmd_wage_OT.Add("number", 1);
                            fields_stmd_wage_OT.Add("amount", item._potovertime.ToString());
                            fields_stmd_wage_OT.Add("currency", "IDR");
                            fields_stmd_wage_OT.Add("flag", "D");
                            fields_stmd_wage_OT.Add("remark", "");


                            hr.InsertMasterData(keys_st_OT, keys_stmd_OT, fields_stmd_wage_OT, is_key_st_OT, is_key_in_OT, ref result);
                        }


                        if (item._uangsisacuti != decimal.Zero && _wage_type_BS_CUTI_TM_to_PY != null)
                        {
                            string keys_st2 = "empmd0005";
                            bool is_key_st2 = true;
                            bool is_key_in2 = false;

                            Dictionary<string, object> keys_stmd2 = new Dictionary<string, object>();
                            Dictionary<string, object> fields_stmd_wage2 = new Dictionary<string, object>();

                            keys_stmd2.Add("key_landscape", "");
                            keys_stmd2.Add("key_emp_id", "");
                            keys_stmd2.Add("key_start_date", "");
                            keys_stmd2.Add("key_end_date", "");
                            keys_stmd2.Add("key_wage_type", "");
                            keys_stmd2.Add("key_seq", "");

                            fields_stmd_wage2.Add("landscape", _landscape);
                            fields_stmd_wage2.Add("emp_id", item.emp_id);
                            fields_stmd_wage2.Add("start_date", _dt_py);
                            fields_stmd_wage2.Add("end_date", _dt_py);
                            fields_stmd_wage2.Add("wage_type", _wage_type_BS_CUTI_TM_to_PY);
                            fields_stmd_wage2.Add("seq", "");
                            fields_stmd_wage2.Add("number", 1);
                            fields_stmd_wage2.Add("amount", item._uangsisacuti.ToString());
                            fields_stmd_wage2.Add("currency", "IDR");
                            fields_stmd_wage2.Add("flag", "D");
                            fields_stmd_wage2.Add("remark", "");


                            hr.InsertMasterData(keys_st2, keys_stmd2, fields_stmd_wage2, is_key_st2, is_key_in2, ref result);
                        }



                    }
                }


                // Reached only if every insert returned without throwing.
                SolreraTransaction.Commit();
            }
            catch (Exception ex)
            {
                SolreraTransaction.Rollback();
                // Only the message is kept. The exception type and stack are not passed on to the
                // caller.
                _err = ex.Message;
            }
            finally
            {
                // Runs on both the commit and the rollback path, so the transaction is closed even
                // when the rollback itself is reached by an error.
                this.SolreraCloseTransaction();
            }
            return _err;
        }


        // TM results of the period for the employees, office, area and pay group given; an empty one means any
        public List<V_TimeManagement_Result> Get_Data_TM_to_Payroll(string _st_dt, string _en_dt, string emp_id_st, string emp_id_en, string office, string area, string paygroup)
        {
            // Both bounds empty leave a range from "" to "", which matches only rows whose emp_id
            // is the empty string.
            if (emp_id_en == "")
            {
                emp_id_en = emp_id_st;
            }
            // All bounds are inclusive and compared as strings, not numbers. For example, "E10"
            // sorts before "E9", so the range "E1" to "E9" includes "E10". A null or empty office,
            // area or paygroup drops that filter.
            return Db.Set<V_TimeManagement_Result>().Where(a => string.CompareOrdinal(a.periode, _st_dt) >= 0 && string.CompareOrdinal(a.periode, _en_dt) <= 0
                && string.CompareOrdinal(a.emp_id, emp_id_st) >= 0 && string.CompareOrdinal(a.emp_id, emp_id_en) <= 0
                && (string.IsNullOrEmpty(office) || a.office == office)
                && (string.IsNullOrEmpty(area) || a.area == area)
                && (string.IsNullOrEmpty(paygroup) || a.pay_group == paygroup)).ToList();
        }


        /// <summary>
        /// Reads the same rows TM_to_Payroll would post, with the same filters and employee-range
        /// default, and writes nothing.
        /// </summary>
        public ArrayList GetList(string _dt_py, string _st_dt, string _en_dt, string emp_id_st, string emp_id_en, string office, string area, string paygroup)
        {

            ArrayList arrData = new ArrayList();

            List<V_TimeManagement_Result> readData = Get_Data_TM_to_Payroll(_st_dt, _en_dt, emp_id_st, emp_id_en, office, area, paygroup);
            if (readData != null)
            {
                foreach (var item in readData)
                {

                    // Each row object is added as is, so the ArrayList holds the same
                    // V_TimeManagement_Result instances returned by the query, in query order.
                    arrData.Add(item);
                }
            }

            return arrData;
        }
    }
}
