/*
 * Reads one value by id from the CoreData config table, where values are stored as text, and
 * converts it to the requested type T. Only String, uint, int, float and bool are handled.
 */
using Mono.Data.Sqlite;
using System;
using System.Globalization;

public class ConfigStore
{
    public static T retrieveConfig<T>(String id)
    {
        SqliteConnection connection = SqliteUtils.instance.getConnection("CoreData");
        SqliteCommand command = connection.CreateCommand();
        
        command.CommandText = "SELECT value FROM config WHERE id=?";
        command.Parameters.Add(SqliteUtils.newSqlParameter(id));
        
        SqliteDataReader reader = command.ExecuteReader();

        object result = null;

        if (reader.Read())
        {
            String strValue = reader.GetString(0);
            if (typeof(T) == typeof(String))
            {
                result = strValue;
            }
            else if (typeof(T) == typeof(UInt32))
            {
                // int and uint parse with the current culture and throw on text that is not a
                // whole number in range.
                result = UInt32.Parse(strValue);
            }
            else if (typeof(T) == typeof(int))
            {
                result = int.Parse(strValue);
            }
            else if (typeof(T) == typeof(float))
            {
                // Invariant culture makes "0.5" parse the same way on devices whose locale uses a
                // comma as the decimal mark.
                result = float.Parse(strValue, CultureInfo.InvariantCulture);
            }
            else if (typeof(T) == typeof(Boolean))
            {
                // Only the exact text "1" counts as true, so "true" or "0" give false.
                result = (strValue == "1");
            }
        }
        else
        {
            // A missing row yields zero or false for the numeric and bool types. For String, or
            // any type not listed, result stays null.
            if (typeof(T) == typeof(UInt32))
            {
                result = (UInt32)0;
            }
            else if (typeof(T) == typeof(int))
            {
                result = 0;
            }
            else if (typeof(T) == typeof(float))
            {
                result = (float)0;
            }
            else if (typeof(T) == typeof(Boolean))
            {
                result = false;
            }
        }
        reader.Close();

        command.Dispose();

        // Casting null to T gives null for String but throws for value types outside the handled
        // list, such as double.
        return (T)result;
    }
}
