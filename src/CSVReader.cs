/*
 * Loads a CSV text asset from Resources into a jagged array of cells, with row 0 used as the
 * header of column names. Lines are split on carriage returns. A line containing double quotes is
 * split only at commas outside quote pairs, and other lines are split at every comma. The getters
 * find a column by header name, strip quotes and turn literal \n sequences into newlines before
 * returning or parsing the cell.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CSVReader 
{
    public string[][] DataArray;
    private int DataBeginRow;

    public CSVReader(string path, int dataBeginRow = 2)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(path);

        // Splitting on '\r' alone leaves the '\n' of each CRLF at the start of the next line,
        // which is why each row's first cell has newlines removed below.
        string[] totalDatas = textAsset.text.Split(new char[] { '\r' });
        DataArray = new string[totalDatas.Length][];
        for (int i = 0; i < totalDatas.Length; i++)
        {
            string line = totalDatas[i];
            if (line.Contains("\""))
            {
                int lastFindIndex = 0;
	            HashSet<Vector2Int> quotationPairs = new HashSet<Vector2Int>();
	            // The first pass records index ranges between successive quote characters, pairing
	            // them in order of appearance.
	            while(line.IndexOf("\"", lastFindIndex) > 0)
	            {
	            	int index1 = line.IndexOf("\"", lastFindIndex);
	            	// An unmatched final quote yields index2 of -1 and ends the pairing.
	            	int index2 = line.IndexOf("\"", index1 + 1);
	            	if (index2 < 0)
	            	{
	            		break;
	            	}
	            	quotationPairs.Add(new Vector2Int(index1, index2));
	            	lastFindIndex = index2 + 1;
	            }

	            List<string> lineElements = new List<string>();
	            lastFindIndex = 0;
	            int lastSeparateIndex = 0;
	            // The second pass cuts at each comma not strictly inside a recorded pair. For
	            // example, a,"b,c",d has a pair at 2..6, so the comma at 4 is skipped and the
	            // cells are a, "b,c" and d.
	            while (line.IndexOf(",", lastFindIndex) > 0)
	            {
	            	int separateIndex = line.IndexOf(",", lastFindIndex);
                    bool canSeparate = true;

                    foreach (var quotationPair in quotationPairs)
                    {
                    	if (separateIndex > quotationPair.x && separateIndex < quotationPair.y)
                    	{
                    		canSeparate = false;
                    		break;
                    	}
                    }

                    if (canSeparate)
                    {
                    	lineElements.Add(line.Substring(lastSeparateIndex, separateIndex - lastSeparateIndex));
                        lastSeparateIndex = separateIndex + 1;
                    }
	            	
	            	lastFindIndex = separateIndex + 1;
	            }

	            // Text after the last accepted comma becomes the final cell. In this quoted-line
	            // path a trailing comma adds no empty cell.
	            int lineEndIndex = line.Length - 1;
	            if (lastSeparateIndex <= lineEndIndex)
	            {
	            	lineElements.Add(line.Substring(lastSeparateIndex, lineEndIndex - lastSeparateIndex + 1));
	            }

                DataArray[i] = lineElements.ToArray();

                // Quoted cells keep their quote characters here; GetStringElementByAttribute
                // removes them when read.
                DataArray[i][0] = DataArray[i][0].Replace("\n", string.Empty);
            }
            else
            {
            	DataArray[i] = totalDatas[i].Split(new char[] { ",".ToCharArray()[0] });
            	DataArray[i][0] = DataArray[i][0].Replace("\n", string.Empty);
            }
        }
    }

    public int RowCount
    {
        get
        {
            // Each text line becomes one row, header included.
            return this.DataArray == null ? 0 : this.DataArray.Length;
        }
    }

    public int ColumnCount
    {
        get{
            // The column count comes from the header row.
            return this.DataArray == null ? 0 : this.DataArray[0].Length;
        }
    }

    public string GetStringElementByAttribute(int index, string attributeName)
    {
        if(index >= RowCount)
        {
            Debug.LogWarning("Valid Index!");
            return string.Empty;
        }
        // Scans the header row for the name. If the name is absent, the loop returns null when it
        // reaches the last column.
        int columnIndex = 0;
        for (; columnIndex < ColumnCount; columnIndex++)
        {
            if (DataArray[0][columnIndex].Equals(attributeName))
            {
                break;
            }
            else if (columnIndex == ColumnCount - 1)
            {
                Debug.LogWarning("Valid Attribute Name!");
                return null;
            } 
        }
        string content = this.DataArray[index][columnIndex];
        if (content.Contains("\""))
        {
            content = content.Replace("\"", string.Empty);
        }
        // Turns the two-character sequence backslash-n written in the file into a real newline.
        if (content.Contains("\\n"))
        {
            content = content.Replace("\\n", "\n");
        }
        return content;
    }

    public int GetIntElementByAttribute(int index, string attributeName)
    {
        // int.Parse and float.Parse throw on empty or non-numeric cells; floats are read with
        // '.' as the decimal point whatever the device's culture.
        return int.Parse(GetStringElementByAttribute(index, attributeName));
    }

    public float GetFloatElementByAttribute(int index, string attributeName)
    {
        return float.Parse(GetStringElementByAttribute(index, attributeName), CultureInfo.InvariantCulture);
    }
}
