using System;

namespace Utils 
{
	public static class BBCodeBuilder
	{
		public static string AddTitle(string text, int fontSize = 24)
		{
			return $"[center][font_size={fontSize}][b]{EscapeBBCode(text)}[/b][/font_size][/center]\n";
		}
		public static string AddLine(string text, int fontSize)
		{ return $"[font_size={fontSize}]{EscapeBBCode(text)}[/font_size]"; }
		public static string AddParagraph(string text, int? size = null, bool startWithNewLine = true, bool representation = true, bool italics = false)
		{
			string startString = startWithNewLine ? "\n" : "";
			// Escaping runs before the font tags are added, so only the caller's text is escaped
			// and the wrapper stays live markup.
			// representation: the text is shown as written, its brackets escaped.
			if (representation) text = EscapeBBCode(text);
			if (italics) text = $"[i]{text}[/i]";
			if (size != null) text = $"[font_size={size}]{text}[/font_size]";
			return startString + text;
		}
		public static string NewLine()
		{ return "\n"; }
		public static string AddImage(string texturePath, int width = 32)
		{ return $"[img={width}]{texturePath}[/img]"; }
		public static string CreateCustom(string bbCode)
		{ return bbCode; }



		private static string EscapeBBCode(string text) 
		{
			// Null or empty text is returned unchanged.
			if (string.IsNullOrEmpty(text)) return text;
			return System.Text.RegularExpressions.Regex.Replace(text, @"[\[\]]", m => m.Value == "[" ? "[lb]" : "[rb]");
		}
	}
}
