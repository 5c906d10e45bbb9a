/*
 * Holds a data table as raw bytes that are read through binary readers, or as rows parsed from the
 * first worksheet of an Excel workbook. ReadFromExcel fills the column count, the column names and
 * the data rows, and flattens each row into one string with its cells joined by '^'.
 */
using UnityEngine;
using System.IO;
using Excel;
using System.Data;

public class DBCFileObject : ScriptableObject
{
    public string Filename = null;
    public byte[] Content = null;

    /// <summary>
    /// Each get wraps Content in a new stream at position 0, so readers taken one after another do
    /// not share a read position.
    /// </summary>
    public System.IO.BinaryReader BinaryReader
    {
        get
        {
            return new System.IO.BinaryReader(new System.IO.MemoryStream(Content));
        }
    }

    public int cn;
    public int rn;
    public string[] Columns;
    public string[] Rows;

    public bool ReadFromExcel(string fileName)
    {
        FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        if (stream == null)
        {
            Debug.LogError("Read from excel failed file:" + fileName);
            return false; 
        }

        IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
        if (excelReader == null)
        {
            Debug.LogError("Excel reader is null file:" + fileName);
            return false;
        }

        DataSet result = excelReader.AsDataSet();
        if (result == null)
        {
            Debug.LogError("Excel reader as data set failed file:" + fileName);
            return false;
        }

        cn = result.Tables[0].Columns.Count;
        Columns = new string[cn];
        for (int i = 0; i < cn; i++)
        {
            // Column names come from the second sheet row (index 1), and row 0 is not read.
            string val = result.Tables[0].Rows[1][i].ToString();

            Columns[i] = val;
        }

        // rn counts the data rows only, the two header rows skipped.
        rn = result.Tables[0].Rows.Count - 2;
        Rows = new string[rn];

        for (int i = 2; i < rn + 2; i++)
        {
            string result_row = string.Empty;

            // For cells "7", "Sword" and "30" the row becomes "7^Sword^30", because every cell
            // except the last gets a trailing '^'.
            for (int j = 0; j < cn; j++)
            {
                string val = result.Tables[0].Rows[i][j].ToString();
                if ((j + 1) == cn)
                {
                    result_row += val;
                    continue;
                }
                result_row += val + "^";
            }
            Rows[i - 2] = result_row;
        }
        excelReader.Close();

        return true;
    }
}
