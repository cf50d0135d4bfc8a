using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a CSV table from a Resources text asset. The first row is the header; each later row
/// becomes a dictionary keyed by header text, whose values are the cell texts ("" when blank).
/// </summary>
public class CSVReader : Immortal<CSVReader>
{
    /// <summary>
    /// Calls done exactly once: with the rows, or with null when the asset is missing.
    /// </summary>
    public void ReadNew(string path, Action<List<Dictionary<string, object>>> done)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            Debug.LogError("CSVReader: table not found - " + path);
            done(null);
            return;
        }

        done(Parse(asset.text));
    }

    static List<Dictionary<string, object>> Parse(string text)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        List<List<string>> rows = SplitRows(text.TrimStart('\uFEFF'));
        if (rows.Count == 0)
            return list;

        List<string> header = rows[0];
        for (int r = 1; r < rows.Count; r++)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            for (int c = 0; c < header.Count; c++)
                row[header[c]] = c < rows[r].Count ? rows[r][c] : "";
            list.Add(row);
        }
        return list;
    }

    /// <summary>
    /// Splits the text into rows of cells. Quoted cells may hold commas, line breaks and doubled
    /// quotes. Blank lines are skipped.
    /// </summary>
    static List<List<string>> SplitRows(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> cells = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        bool lineHasText = false;

        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            if (quoted)
            {
                if (ch == '"' && i + 1 < text.Length && text[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else if (ch == '"')
                    quoted = false;
                else
                    cell.Append(ch);
            }
            else if (ch == '"')
            {
                quoted = true;
                lineHasText = true;
            }
            else if (ch == ',')
            {
                cells.Add(cell.ToString());
                cell.Length = 0;
                lineHasText = true;
            }
            else if (ch == '\n' || ch == '\r')
            {
                if (lineHasText || cell.ToString().Trim().Length > 0)
                {
                    cells.Add(cell.ToString());
                    rows.Add(cells);
                    cells = new List<string>();
                }
                cell.Length = 0;
                lineHasText = false;
            }
            else
                cell.Append(ch);
        }

        if (lineHasText || cell.ToString().Trim().Length > 0)
        {
            cells.Add(cell.ToString());
            rows.Add(cells);
        }
        return rows;
    }
}
