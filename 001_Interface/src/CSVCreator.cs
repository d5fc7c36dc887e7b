/*
 * Writes a table of values to a CSV file, with one column per session and one row per parameter,
 * then can open the file with the system handler once it exists on disk. It is a coroutine, so
 * callers start it with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CSVCreator : MonoBehaviour
{
    public IEnumerator CreateCSV(string savingPath, string[] sessions, string[] parameters, float[,] values, bool autoOpen = true)
    {
        List<string[]> rowData = new List<string[]>();
        int columnCount = sessions.Length;
        int rowCount = parameters.Length;

        // Creating First Parameter Column
        string[] rowDataTemp = new string[columnCount + 1];
        // The header row leaves cell 0 null, which string.Join writes as empty, so the line starts
        // with the delimiter.
        for (int i = 0; i < columnCount; i++)
        {
            rowDataTemp[i + 1] = sessions[i];
        }
        rowData.Add(rowDataTemp);

        // Creating Except First Parameter Column
        for (int i = 0; i < rowCount; i++)
        {
            rowDataTemp = new string[columnCount + 1];
            rowDataTemp[0] = parameters[i];
            for (int j = 0; j < columnCount; j++)
            {
                // values is indexed [session, parameter]: with sessions S1,S2, parameter P,
                // values[0,0]=1.5 and values[1,0]=2, using ';' the lines are ';S1;S2' and
                // 'P;1.5;2'.
                rowDataTemp[j + 1] = values[j, i].ToString();
            }
            rowData.Add(rowDataTemp);
        }

        string[][] output = new string[rowData.Count][];
        for (int i = 0; i < output.Length; i++)
        {
            output[i] = rowData[i];
        }

        int length = output.GetLength(0);
        // Choice 0 of the ExportationManager dropdown selects ';' and any other choice selects
        // ','. An ExportationManager must exist in the scene.
        string delimiter = FindObjectOfType<ExportationManager>().CSVType.value == 0 ? ";" : ",";

        StringBuilder sb = new StringBuilder();
        for (int index = 0; index < length; index++)
            sb.AppendLine(string.Join(delimiter, output[index]));

        string filePath = savingPath;

        StreamWriter outStream = File.CreateText(filePath);
        outStream.WriteLine(sb);
        outStream.Close();

        if (autoOpen)
        {
            yield return new WaitUntil(() => File.Exists(savingPath));
            Application.OpenURL(savingPath);
        }

        yield return null;
    }
}
