using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Text.RegularExpressions;
using MySqlConnector;

/// <summary>
/// Runs the pages' SQL and stored procedures on the database named by the PdfToExcel connection string.
/// </summary>
public static class QueryExecuteObject
{
    private static string ConnectionString
    {
        get { return ConfigurationManager.ConnectionStrings["PdfToExcel"].ConnectionString; }
    }

    /// <summary>
    /// Returns the rows of the given SQL.
    /// </summary>
    public static DataTable dataTable(string sql)
    {
        // The SQL was written for SQL Server; MariaDB stands in for it and has no "SELECT TOP n",
        // so a leading TOP n becomes a trailing LIMIT n.
        Match top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s+(\d+)\s", RegexOptions.IgnoreCase);
        if (top.Success)
        {
            sql = "SELECT " + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
        }
        DataTable dt = new DataTable();
        using (MySqlDataAdapter adapter = new MySqlDataAdapter(sql, ConnectionString))
        {
            adapter.Fill(dt);
        }
        return dt;
    }

    /// <summary>
    /// Calls the stored procedure with the values as its parameters, in order, and returns the
    /// first column of the first row it selects. Every caller passes false for returnTable and
    /// reads that single value.
    /// </summary>
    public static object Procedures(string procedureName, List<object> values, bool returnTable)
    {
        List<string> names = new List<string>();
        using (MySqlConnection connection = new MySqlConnection(ConnectionString))
        using (MySqlCommand command = connection.CreateCommand())
        {
            for (int i = 0; i < values.Count; i++)
            {
                names.Add("@p" + i);
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            command.CommandText = "CALL " + procedureName + "(" + string.Join(", ", names) + ")";
            connection.Open();
            return command.ExecuteScalar();
        }
    }
}
