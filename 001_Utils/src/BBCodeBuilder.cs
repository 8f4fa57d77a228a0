using System;

namespace Utils 
{
	public static class BBCodeBuilder
	{
		public static string AddTitle(string text, int fontSize)
		{
			return $"[center][font_size={fontSize}][b]{EscapeBBCode(text)}[/b][/font_size][/center]\n";
		}
		public static string AddLine(string text, int fontSize)
		{ return $"[font_size={fontSize}]{EscapeBBCode(text)}[/font_size]"; }
		public static string AddParagraph(string text, int? fontSize = null, bool startWithNewLine = true, bool escapeBBCode = true)
		{
			string startString = startWithNewLine ? "\n" : "";
			// Escaping runs before the font tags are added, so only the caller's text is escaped
			// and the wrapper stays live markup.
			if (escapeBBCode) text = EscapeBBCode(text);
			if (fontSize != null) text = $"[font_size={fontSize}]{text}[/font_size]";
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
			return text.Replace("[", "[lb]").Replace("]", "[rb]");
		}
	}
}
