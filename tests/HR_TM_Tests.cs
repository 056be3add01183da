/*
 * Tests GetList and TM_to_Payroll against time-management view rows and wage-type parameters held
 * in the process-wide in-memory database. The constructor maps five deduction kinds to wage types
 * 4101 to 4105. It then adds three October rows for E001 to E003 and a November row for E001 that
 * the October cases must leave out. Rows are built so that each office gives its own area and pay
 * group, which the filter case relies on. Dispose empties the parameter, view and empmd0005
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRILIN.ZentaRa.Extended.HR.TM;
using SolreraIS.ZentaRa.Product.Core.DataComponent;
using Xunit;

// the stand-in's database is one per process, so the tests take turns
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HR_TM_Tests : IDisposable
{
    private ZentaRaEntities db = new ZentaRaEntities();
    private HR_TM hr_tm = new HR_TM("DEV", "tester");

    public HR_TM_Tests()
    {
        // From this mapping, the expected rows read bs_ded as 4101, ml_ded as 4102 and tr_ded as
        // 4103.
        Parameter("DORRILIN_WAGE_TYPE_BS_TM_to_PY", "4101");
        Parameter("DORRILIN_WAGE_TYPE_MEAL_TM_to_PY", "4102");
        Parameter("DORRILIN_WT_TRANS_TM_TO_PY", "4103");
        Parameter("DORRILIN_WAGE_TYPE_POTOVT_TM_to_PY", "4104");
        Parameter("DORRILIN_WT_SISACUTI_TM_to_PY", "4105");
        Row("E001", "20261001", "JKT", 250000, 30000, 20000);
        // E002's zero basic deduction is expected to produce no 4101 row.
        Row("E002", "20261001", "JKT", 0, 5000, 5000);
        HR_TM.V_TimeManagement_Result e003 = Row("E003", "20261001", "SBY", 120000, 0, 0);
        // These two amounts are expected as E003's 4104 and 4105 rows. E003's zero meal and
        // transport deductions produce no rows.
        e003._potovertime = 45000;
        e003._uangsisacuti = 300000;
        Row("E001", "20261101", "JKT", 100000, 0, 0);
    }

    public void Dispose()
    {
        db.base_cust_parameter.Clear();
        db.Set<HR_TM.V_TimeManagement_Result>().Clear();
        db.MasterData("empmd0005").Clear();
    }

    private void Parameter(string param, string val1)
    {
        base_cust_parameter parameter = new base_cust_parameter();
        parameter.param = param;
        parameter.val1 = val1;
        db.base_cust_parameter.Add(parameter);
    }

    /// <summary>
    /// Area and pay group come from the office, e.g. SBY gives A-SBY and PG-SBY, so the filters can
    /// each pick E003 alone.
    /// </summary>
    private HR_TM.V_TimeManagement_Result Row(string emp_id, string periode, string office, decimal bs_ded, decimal ml_ded, decimal tr_ded)
    {
        HR_TM.V_TimeManagement_Result row = new HR_TM.V_TimeManagement_Result();
        row.emp_id = emp_id;
        row.periode = periode;
        row.office = office;
        row.area = "A-" + office;
        row.pay_group = "PG-" + office;
        row._bs_ded = bs_ded;
        row._ml_ded = ml_ded;
        row._tr_ded = tr_ded;
        db.Set<HR_TM.V_TimeManagement_Result>().Add(row);
        return row;
    }

    private List<string> Preview(string _st_dt, string _en_dt, string emp_id_st, string emp_id_en, string office, string area, string paygroup)
    {
        // The payroll date is fixed at 20261031, and each row is reduced to "emp_id periode" for
        // comparison.
        return hr_tm.GetList("20261031", _st_dt, _en_dt, emp_id_st, emp_id_en, office, area, paygroup).Cast<HR_TM.V_TimeManagement_Result>().Select(r => r.emp_id + " " + r.periode).ToList();
    }

    private List<string> WageRows()
    {
        return db.MasterData("empmd0005").Select(r => r["emp_id"] + " " + r["wage_type"] + " " + r["amount"]).ToList();
    }

    [Fact]
    public void GetList_previews_the_period_for_the_employees()
    {
        Assert.Equal(new[] { "E001 20261001", "E002 20261001", "E003 20261001" }, Preview("20261001", "20261031", "E001", "E003", "", "", ""));
    }

    [Fact]
    public void TM_to_Payroll_writes_a_wage_row_for_each_deduction()
    {
        // An empty string is the success result.
        Assert.Equal("", hr_tm.TM_to_Payroll("20261031", "20261001", "20261031", "E001", "E003", "", "", ""));

        // The expected order is by employee, and within each employee by wage type 4101 to 4105.
        Assert.Equal(new[] { "E001 4101 250000", "E001 4102 30000", "E001 4103 20000", "E002 4102 5000", "E002 4103 5000", "E003 4101 120000", "E003 4104 45000", "E003 4105 300000" }, WageRows());
        Dictionary<string, object> first = db.MasterData("empmd0005")[0];
        Assert.Equal("DEV", first["landscape"]);
        // Both dates are expected to be the payroll date 20261031, not the period bounds 20261001
        // to 20261031.
        Assert.Equal("20261031", first["start_date"]);
        Assert.Equal("20261031", first["end_date"]);
        Assert.Equal("D", first["flag"]);
    }

    [Fact]
    public void A_missing_meal_or_transport_wage_type_writes_no_row_of_it()
    {
        // No error is asserted, so missing meal and transport wage types only drop those rows,
        // unlike the basic-salary case.
        db.base_cust_parameter.RemoveAll(p => p.param == "DORRILIN_WAGE_TYPE_MEAL_TM_to_PY" || p.param == "DORRILIN_WT_TRANS_TM_TO_PY");

        hr_tm.TM_to_Payroll("20261031", "20261001", "20261031", "E001", "E002", "", "", "");

        Assert.Equal(new[] { "E001 4101 250000" }, WageRows());
    }

    [Fact]
    public void The_filters_pick_the_period_employees_office_area_and_pay_group()
    {
        // A November period is expected to return only the November row.
        Assert.Equal(new[] { "E001 20261101" }, Preview("20261101", "20261130", "E001", "E003", "", "", ""));
        // With an empty end employee id, only the start employee E001 is expected.
        Assert.Equal(new[] { "E001 20261001" }, Preview("20261001", "20261031", "E001", "", "", "", ""));
        Assert.Equal(new[] { "E003 20261001" }, Preview("20261001", "20261031", "E001", "E003", "SBY", "", ""));
        Assert.Equal(new[] { "E003 20261001" }, Preview("20261001", "20261031", "E001", "E003", "", "A-SBY", ""));
        Assert.Equal(new[] { "E003 20261001" }, Preview("20261001", "20261031", "E001", "E003", "", "", "PG-SBY"));
    }

    [Fact]
    public void A_missing_basic_salary_wage_type_writes_nothing_and_says_why()
    {
        db.base_cust_parameter.RemoveAll(p => p.param == "DORRILIN_WAGE_TYPE_BS_TM_to_PY");

        // E002's meal and transport rows are written before E003's basic-salary row fails
        Assert.Contains("wage_type", hr_tm.TM_to_Payroll("20261031", "20261001", "20261031", "E002", "E003", "", "", ""));

        // Nothing is expected to remain, so the whole transfer is undone rather than only E003's
        // part.
        Assert.Empty(db.MasterData("empmd0005"));
    }
}
