// Stand-in for fgCSVReader: reads CSV text and hands each line's cells to a delegate.
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Cells are separated by commas; a cell in double quotes may hold commas and line breaks, and ""
/// inside it is one quote. '\r' outside quotes is ignored, empty lines are skipped and the last
/// line needs no line break.
/// </summary>
public class fgCSVReader
{
	public delegate void ReadLineDelegate(int line_index, List<string> line);

	public static void LoadFromString(string file_contents, ReadLineDelegate line_reader)
	{
		List<string> line = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false, empty = true;
		int index = 0;
		string text = file_contents ?? string.Empty;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') cell.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') { quoted = true; empty = false; }
			else if (c == ',') { line.Add(cell.ToString()); cell.Clear(); empty = false; }
			else if (c == '\n')
			{
				if (!empty) { line.Add(cell.ToString()); line_reader(index++, line); line = new List<string>(); }
				cell.Clear(); empty = true;
			}
			else if (c != '\r') { cell.Append(c); empty = false; }
		}
		if (!empty) { line.Add(cell.ToString()); line_reader(index, line); }
	}
}
