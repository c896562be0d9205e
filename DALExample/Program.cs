/*
 * Example: a program that calls DAL.dll. Start the SQL Server stand-in first (README), then
 * mono DALExample/bin/Debug/DALExample.exe <port of the stand-in>
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DAL;

namespace DALExample
{
    static class Program
    {
        static void Main(string[] args)
        {
            SQL.ConnStr = "Data Source=127.0.0.1," + args[0] + ";Initial Catalog=Demo;User ID=sa;Password=any";
            try
            {
                SQL.ExecuteNonQuery("CREATE TABLE notes (id INT, text TEXT)");
            }
            catch (Exception)
            {
                // A later run finds the table made by the first one.
            }
            int id = Convert.ToInt32(SQL.ExecuteScalar("SELECT count(*) FROM notes")) + 1;
            SQL.ExecuteNonQuery("INSERT INTO notes (id, text) VALUES (@id, @text)", false,
                new[] { new SqlParameter("@id", id), new SqlParameter("@text", "note " + id) });
            foreach (DataRow row in SQL.GetDataTable("SELECT id, text FROM notes ORDER BY id", false).Rows)
                Console.WriteLine(row["id"] + ": " + row["text"]);

            DAL.File.ListToFile(new List<string> { "0A 1B 2C" }, "example.txt");
            List<string> lines;
            DAL.File.FileToList(out lines, "example.txt");
            byte[] bytes = Function.HexToByte(lines[0]);
            Console.WriteLine(lines[0] + " -> " + bytes.Length + " bytes -> " + Function.ByteToHex(bytes, 0, 1));
        }
    }
}
