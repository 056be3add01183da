/*
 * Loads an in-memory database from a JSON file and runs one HR job from the command line, printing
 * its output as JSON. Each top-level property of the file is a table. Three table names go to
 * typed sets, and every other name becomes a master-data table of field dictionaries. After
 * loading, args[2] picks a preview list, a payroll transfer followed by a dump of empmd0005, or a
 * single validation call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using DORRILIN.ZentaRa.Extended.HR.TM;
using SolreraIS.ZentaRa.Product.Core.BusinessComponent;
using SolreraIS.ZentaRa.Product.Core.DataComponent;

// Does the host's part: loads the stand-in database from a JSON file and calls one job.
// usage: <db.json> <landscape> list|transfer <_dt_py> <_st_dt> <_en_dt> <emp_id_st> <emp_id_en> <office> <area> <paygroup>
//    or: <db.json> <landscape> validate <mdType> <itypeMode> <forceAction> [<field>=<value>...]
public class Program
{
    public static void Main(string[] args)
    {
        // ZentaRaEntities keeps its tables in static fields, so rows added through db are seen by
        // every other instance in the process.
        ZentaRaEntities db = new ZentaRaEntities();
        // The root must be a JSON object whose property values are arrays; any other shape throws
        // while enumerating.
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(args[0])))
        {
            foreach (JsonProperty table in doc.RootElement.EnumerateObject())
            {
                if (table.Name == "base_cust_parameter")
                {
                    // Deserialize matches property names case-sensitively by default, so JSON
                    // fields must be spelled exactly as the class properties, e.g. "val1".
                    db.base_cust_parameter.AddRange(table.Value.Deserialize<List<base_cust_parameter>>());
                }
                else if (table.Name == "hr_cust_md_conf")
                {
                    db.hr_cust_md_conf.AddRange(table.Value.Deserialize<List<hr_cust_md_conf>>());
                }
                else if (table.Name == "V_TimeManagement")
                {
                    db.Set<HR_TM.V_TimeManagement_Result>().AddRange(table.Value.Deserialize<List<HR_TM.V_TimeManagement_Result>>());
                }
                else
                {
                    foreach (JsonElement row in table.Value.EnumerateArray())
                    {
                        // A row with the same field name twice makes ToDictionary throw
                        // ArgumentException.
                        db.MasterData(table.Name).Add(row.EnumerateObject().ToDictionary(f => f.Name, f => Value(f.Value)));
                    }
                }
            }
        }

        string landscape = args[1];
        HR_TM hr_tm = new HR_TM(landscape, "example");
        // list and transfer read args[3] to args[10], so they need all eleven arguments. Any
        // command other than the three shown does nothing.
        if (args[2] == "list")
        {
            foreach (object item in hr_tm.GetList(args[3], args[4], args[5], args[6], args[7], args[8], args[9], args[10]))
            {
                Console.WriteLine(JsonSerializer.Serialize(item));
            }
        }
        else if (args[2] == "transfer")
        {
            string _err = hr_tm.TM_to_Payroll(args[3], args[4], args[5], args[6], args[7], args[8], args[9], args[10]);
            if (_err != "")
            {
                Console.Error.WriteLine("transfer failed, nothing written: " + _err);
            }
            // Prints every empmd0005 row, including any loaded from the JSON file before the
            // transfer ran.
            foreach (Dictionary<string, object> row in db.MasterData("empmd0005"))
            {
                Console.WriteLine(JsonSerializer.Serialize(row));
            }
        }
        else if (args[2] == "validate")
        {
            // the product's save: keyEntity empty, dataEntity from the pairs
            Dictionary<string, object> dataEntity = new Dictionary<string, object>();
            // Field pairs start after the three validate arguments. A later pair with the same
            // name overwrites an earlier one.
            for (int i = 6; i < args.Length; i++)
            {
                // Limiting the split to 2 keeps any further '=' in the value, so "note=a=b" gives
                // "a=b". An argument with no '=' makes pair[1] throw IndexOutOfRangeException.
                string[] pair = args[i].Split(new char[] { '=' }, 2);
                // Values stay strings here, e.g. start_date=20261009 gives "20261009", unlike JSON
                // master data, where numbers become decimals.
                dataEntity[pair[0]] = pair[1];
            }
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["mdType"] = args[3];
            parameters["landscape"] = landscape;
            parameters["ent"] = db;
            // Parsing ignores case, so "insert" gives Insert, and a numeric string such as "1"
            // gives Update. An unknown name throws ArgumentException.
            parameters["itypeMode"] = (InfotypeMode)Enum.Parse(typeof(InfotypeMode), args[4], true);
            parameters["integrate"] = false;
            // bool.Parse accepts "true" or "false" in any case and throws FormatException for
            // anything else.
            parameters["forceAction"] = bool.Parse(args[5]);
            parameters["keyEntity"] = new Dictionary<string, object>();
            parameters["dataEntity"] = dataEntity;
            new HR_TM_DORRILIN_Temp().CheckValidationTM(ref parameters);
            Console.WriteLine(parameters.ContainsKey("response") ? JsonSerializer.Serialize(parameters["response"]) : "no response: the save goes on");
        }
    }

    // a master-data field as the host holds it: a number, a string or null
    private static object Value(JsonElement value)
    {
        // GetDecimal throws FormatException for a number that does not fit a decimal, such as
        // 1e400.
        if (value.ValueKind == JsonValueKind.Number)
        {
            return value.GetDecimal();
        }
        if (value.ValueKind == JsonValueKind.Null)
        {
            return null;
        }
        // A string gives its unescaped value. Any other kind, such as true or an array, gives the
        // text from JsonElement.ToString.
        return value.ToString();
    }
}
