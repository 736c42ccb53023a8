using System;

/// <summary>
/// Reads a text line by line without copying it into a stream; lines end at '\n', and a trailing
/// '\r' is dropped. ReadLine returns null at the end.
/// </summary>
public class FastStringReader : IDisposable
{
	string text;
	int position;

	public FastStringReader(string text)
	{
		this.text = text;
	}

	public string ReadLine()
	{
		if (text == null || position >= text.Length)
			return null;
		int end = text.IndexOf('\n', position);
		if (end < 0)
			end = text.Length;
		string line = text.Substring(position, end - position);
		position = end + 1;
		return line.EndsWith("\r") ? line.Substring(0, line.Length - 1) : line;
	}

	public void Dispose()
	{
		text = null;
	}
}
