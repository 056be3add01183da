/*
 * Tests CheckValidationTM by building the parameters dictionary the way a save would, then
 * checking whether a "response" entry was added. The fixture marks empmd2001 as app_cat TM on
 * landscape DEV and stores one existing E001 record from 20261005 to 20261007. Each case varies
 * the md type, mode, force flag and dates against that record.
 */
using System;
using System.Collections.Generic;
using DORRILIN.ZentaRa.Extended.HR.TM;
using SolreraIS.ZentaRa.Product.Core.BusinessComponent;
using SolreraIS.ZentaRa.Product.Core.DataComponent;
using SolreraIS.ZentaRa.Product.Core.DataContract;
using Xunit;

public class HR_TM_DORRILIN_Temp_Tests : IDisposable
{
    /// <summary>
    /// The tables are process-wide statics, so everything added in the constructor must be cleared
    /// in Dispose, or it would leak into other test classes.
    /// </summary>
    private ZentaRaEntities ent = new ZentaRaEntities();

    public HR_TM_DORRILIN_Temp_Tests()
    {
        hr_cust_md_conf conf = new hr_cust_md_conf();
        conf.landscape = "DEV";
        conf.md_type = "empmd2001";
        conf.app_cat = "TM";
        ent.hr_cust_md_conf.Add(conf);
        Dictionary<string, object> row = new Dictionary<string, object>();
        row["emp_id"] = "E001";
        row["start_date"] = "20261005";
        row["end_date"] = "20261007";
        ent.MasterData("empmd2001").Add(row);
    }

    public void Dispose()
    {
        ent.hr_cust_md_conf.Clear();
        ent.MasterData("empmd2001").Clear();
    }

    // the product's save: the response put into parameters, or null where the save goes on
    private MinovaResult Save(string mdType, InfotypeMode itypeMode, bool forceAction, string start_date, string end_date)
    {
        Dictionary<string, object> dataEntity = new Dictionary<string, object>();
        dataEntity["emp_id"] = "E001";
        dataEntity["start_date"] = start_date;
        dataEntity["end_date"] = end_date;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["mdType"] = mdType;
        parameters["landscape"] = "DEV";
        parameters["ent"] = ent;
        parameters["itypeMode"] = itypeMode;
        parameters["integrate"] = false;
        parameters["forceAction"] = forceAction;
        parameters["keyEntity"] = new Dictionary<string, object>();
        parameters["dataEntity"] = dataEntity;
        new HR_TM_DORRILIN_Temp().CheckValidationTM(ref parameters);
        return parameters.ContainsKey("response") ? (MinovaResult)parameters["response"] : null;
    }

    [Fact]
    public void CheckValidationTM_lets_good_TM_input_be_saved()
    {
        // 20261008 to 20261009 starts after the existing record ends on 20261007, so nothing
        // overlaps.
        Assert.Null(Save("empmd2001", InfotypeMode.Insert, false, "20261008", "20261009"));
    }

    [Fact]
    public void An_md_type_not_marked_TM_is_not_validated()
    {
        // The dates are reversed, but empmd0005 has no TM conf row, so no check is expected to
        // run.
        Assert.Null(Save("empmd0005", InfotypeMode.Insert, false, "20261009", "20261008"));
    }

    [Fact]
    public void A_start_date_after_the_end_date_stops_the_save()
    {
        // forceAction is true here, yet an error of type "E" is still expected, so forcing does
        // not bypass the date-order check.
        MinovaResult response = Save("empmd2001", InfotypeMode.Insert, true, "20261009", "20261008");

        Assert.False(response.success);
        Assert.Equal("E", response.message.type);
    }

    [Fact]
    public void An_overlapping_insert_asks_for_confirmation_unless_forced()
    {
        // The range shares only 20261007 with the existing record, and that is already expected to
        // count as an overlap, so the day at each end is counted. Forcing the insert or running an
        // Update is expected to pass.
        MinovaResult response = Save("empmd2001", InfotypeMode.Insert, false, "20261007", "20261009");

        Assert.False(response.success);
        Assert.Equal("W", response.message.type);
        Assert.Equal("1", response.message.action);
        Assert.Null(Save("empmd2001", InfotypeMode.Insert, true, "20261007", "20261009"));
        Assert.Null(Save("empmd2001", InfotypeMode.Update, false, "20261007", "20261009"));
    }
}
