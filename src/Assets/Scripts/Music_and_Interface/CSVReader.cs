// Splits the text of a localization CSV into a grid of cells, grid[column, row]; quoted cells may hold commas, doubled quotes and new lines.
using System.Collections.Generic;
using System.Text;

public static class CSVReader
{
    /// <summary>
    /// Reads the text in one pass with two quote flags: quoted means inside quotes now, and
    /// cellQuoted means the current cell began with a quote.
    /// </summary>
    public static string[,] SplitCsvGrid(string csvText)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        bool cellQuoted = false;

        // The extra step past the end feeds a '\n', so a last row without a line break is still
        // added.
        for (int i = 0; i <= csvText.Length; i++)
        {
            char c = i < csvText.Length ? csvText[i] : '\n';

            if (quoted && i < csvText.Length)
            {
                if (c == '"')
                {
                    // Inside quotes a doubled quote adds one quote character; a single quote
                    // closes the quoted part.
                    if (i + 1 < csvText.Length && csvText[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else
                {
                    cell.Append(c);
                }
            }
            else if (c == '"' && cell.Length == 0 && !cellQuoted)
            {
                // A quote opens quoting only at the start of an empty cell; elsewhere, as in a"b,
                // it is kept as text.
                quoted = true;
                cellQuoted = true;
            }
            else if (c == ',')
            {
                row.Add(cell.ToString());
                cell.Length = 0;
                cellQuoted = false;
            }
            else if (c == '\n' || c == '\r')
            {
                // A \r\n pair counts as one line break.
                if (c == '\r' && i + 1 < csvText.Length && csvText[i + 1] == '\n')
                {
                    i++;
                }
                // A blank line is no row.
                if (row.Count > 0 || cell.Length > 0 || cellQuoted)
                {
                    row.Add(cell.ToString());
                    rows.Add(row);
                }
                row = new List<string>();
                cell.Length = 0;
                cellQuoted = false;
            }
            else
            {
                cell.Append(c);
            }
        }

        // The grid is as wide as the longest row: rows with 3 and 1 cells give grid[3, 2], with
        // grid[1, 1] and grid[2, 1] set to empty strings.
        int width = 0;
        for (int y = 0; y < rows.Count; y++)
        {
            width = System.Math.Max(width, rows[y].Count);
        }

        string[,] grid = new string[width, rows.Count];
        for (int y = 0; y < rows.Count; y++)
        {
            for (int x = 0; x < width; x++)
            {
                grid[x, y] = x < rows[y].Count ? rows[y][x] : string.Empty;
            }
        }
        return grid;
    }
}
