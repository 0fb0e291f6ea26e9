using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Notes about the line being converted. Converters queue them with Add while they work on a line;
/// the pass then writes them as comment lines in front of that line, at its indentation. The texts
/// come from CResources_CPlusToPython, and a ToDo note starts with Options.Comments.TaskPrefix.
/// </summary>
internal static class Notes
{
	private const string NotePrefix = "NOTE: ";

	private const string FailureText = "The following line could not be converted";

	private static readonly List<ConversionNote> QueuedNotes = new List<ConversionNote>();

	private static Dictionary<ConversionNote, CResourceProperties> texts;

	/// <summary>
	/// Empties the queue at the start of a line.
	/// </summary>
	public static void BeginLine()
	{
		QueuedNotes.Clear();
	}

	/// <summary>
	/// Queues a note for the current line; a note already queued is not queued twice.
	/// </summary>
	public static void Add(ConversionNote note)
	{
		if (!QueuedNotes.Contains(note))
		{
			QueuedNotes.Add(note);
		}
	}

	/// <summary>
	/// Writes the queued notes to the main-pass output as "//" comment lines, which the final pass
	/// turns into Python comments, and empties the queue.
	/// </summary>
	public static void Write(StringBuilder output)
	{
		WriteQueued(output, Comments.Marker);
	}

	/// <summary>
	/// Write for a line that gets extraIndent in front of its own indentation, as the lines of the
	/// global-code buffer do.
	/// </summary>
	public static void Write(StringBuilder output, string extraIndent)
	{
		WriteQueued(output, Comments.Marker, extraIndent);
	}

	/// <summary>
	/// Writes the queued notes to the final output as "#" comment lines and empties the queue.
	/// </summary>
	public static void WriteFinal(StringBuilder output)
	{
		WriteQueued(output, "#");
	}

	/// <summary>
	/// Adds the queued notes to lines (such as the pending lines written before a directive) as
	/// "//" comment lines and empties the queue.
	/// </summary>
	public static void WriteTo(List<string> lines)
	{
		string indent = LineTools.GetIndent(App.CurrentLine ?? "");
		foreach (ConversionNote note in QueuedNotes)
		{
			string noteLine = indent + NoteLine(note, Comments.Marker);
			if (!(PropertiesOf(note).OnlyFirstOccurrence && lines.Contains(noteLine)))
			{
				lines.Add(noteLine);
			}
		}
		QueuedNotes.Clear();
	}

	/// <summary>
	/// Appends the comment line of a note to text, on a new line if text is not empty.
	/// </summary>
	public static void AppendNote(ref string text, ConversionNote note)
	{
		text = text + (text.Length > 0 ? "\r\n" : "") + NoteLine(note, Comments.Marker);
	}

	/// <summary>
	/// Reports a line whose conversion threw. In a full pass the queued notes, a note with the
	/// error and the source line commented out are written in place of the line. A fragment is part
	/// of an enclosing line, so its text is kept unconverted and the enclosing line gets the note.
	/// </summary>
	public static void ReportException(StringBuilder output, bool isFragment, Exception exception)
	{
		if (isFragment)
		{
			Add(ConversionNote.StatementNotRecognized);
			output.Append((output.Length > 0 ? "\r\n" : "") + (App.CurrentLine ?? "").Trim());
			return;
		}
		Write(output);
		string line = App.CurrentSourceLine ?? "";
		string indent = LineTools.GetIndent(line);
		string reason = exception.Message.Replace("\r", " ").Replace("\n", " ");
		AppendLine(output, indent + Comments.Marker + " " + Options.Comments.TaskPrefix + FailureText + " (" + reason + "):");
		if (line.Trim().Length > 0)
		{
			AppendLine(output, Comments.CommentOut(line));
		}
	}

	/// <summary>
	/// Reports a line whose final-pass conversion threw: the queued notes, a note and the line
	/// commented out, in Python form.
	/// </summary>
	public static void ReportFailure(StringBuilder output)
	{
		WriteFinal(output);
		string line = App.CurrentLine ?? "";
		string indent = LineTools.GetIndent(line);
		AppendLine(output, indent + "# " + Options.Comments.TaskPrefix + FailureText + ":");
		if (line.Trim().Length > 0)
		{
			AppendLine(output, indent + "#" + line.TrimStart());
		}
	}

	private static void WriteQueued(StringBuilder output, string marker, string extraIndent = "")
	{
		if (QueuedNotes.Count == 0)
		{
			return;
		}
		string indent = extraIndent + LineTools.GetIndent(App.CurrentLine ?? "");
		foreach (ConversionNote note in QueuedNotes)
		{
			string noteLine = NoteLine(note, marker);
			if (PropertiesOf(note).OnlyFirstOccurrence && output.ToString().Contains(noteLine))
			{
				continue;
			}
			AppendLine(output, indent + noteLine);
		}
		QueuedNotes.Clear();
	}

	private static void AppendLine(StringBuilder output, string line)
	{
		output.Append((output.Length > 0 ? "\r\n" : "") + line);
	}

	private static string NoteLine(ConversionNote note, string marker)
	{
		CResourceProperties properties = PropertiesOf(note);
		string prefix = properties.Kind == CConversionNote.ToDo ? Options.Comments.TaskPrefix : NotePrefix;
		return marker + " " + prefix + properties.Text;
	}

	private static CResourceProperties PropertiesOf(ConversionNote note)
	{
		if (texts == null)
		{
			texts = BuildTexts();
		}
		CResourceProperties properties;
		if (!texts.TryGetValue(note, out properties))
		{
			properties = new CResourceProperties(note.ToString() + ":", CConversionNote.ToDo, false);
		}
		return properties;
	}

	/// <summary>
	/// Matches each ConversionNote to the message key of the same name, which carries a suffix
	/// for the languages it concerns (for example UnionsNotSupported_CPlusSource).
	/// </summary>
	private static Dictionary<ConversionNote, CResourceProperties> BuildTexts()
	{
		Dictionary<CStringKey, CResourceProperties> resources = new Dictionary<CStringKey, CResourceProperties>();
		CPlusToPythonConverter.CResources_CPlusToPython.AddResources(resources);
		Dictionary<ConversionNote, CResourceProperties> result = new Dictionary<ConversionNote, CResourceProperties>();
		foreach (ConversionNote note in Enum.GetValues(typeof(ConversionNote)))
		{
			string name = note == ConversionNote.AttributesNotConverted ? "Attributes" : note.ToString();
			foreach (string suffix in new string[] { "", "_CPlusToPython", "_CPlusSource", "_PythonTarget" })
			{
				CStringKey key;
				if (Enum.TryParse(name + suffix, out key) && resources.ContainsKey(key))
				{
					result[note] = resources[key];
					break;
				}
			}
		}
		return result;
	}
}
