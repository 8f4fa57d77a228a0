/*
 * Draws a date string in a font along a parabolic arc between two points. A hidden child label
 * only supplies the font, size, colours and shadow size, read once in _Ready before any drawing.
 * UpdateDate builds the text and queues a redraw. _Draw lays out each character along the
 * start–end line, pushes it sideways by an arc height that peaks mid-line, and paints a shadow
 * copy before the coloured glyph.
 */
using System;
using System.Collections.Generic;
using Godot;

namespace ImagoMundi;

public partial class ArcText : Node2D
{
    private string _text = "12   may   1492";

    /// <summary>
    /// Arc height at mid-line as a fraction of line length: with the default 300-unit line, 0.12
    /// gives a 36-unit peak offset.
    /// </summary>
    private float _arcFactor = 0.12f;
    private float ArcFactor
    {
        get => _arcFactor;
        // Redraws only on an actual change, so setting the same value costs no repaint.
        set
        {
            if (_arcFactor != value)
            {
                _arcFactor = value;
                QueueRedraw();
            }
        }
    }

    private Vector2 _startPosition = new Vector2(0, 0);
    private Vector2 _endPosition = new Vector2(300, 0);

    // refrences
    private Label _label0 = null!;
    private Font _font = null!;
    private int _fontSize;
    private Color _fontColor;
    private Color _fontColorShadow;
    private int _fontShadowOutlineSize;

    /// <summary>
    /// Each padded month name is ten characters, so the middle part of the date keeps the same
    /// character count whatever the month.
    /// </summary>
    private static readonly Dictionary<int, string> MonthPadding = new Dictionary<int, string>
    {
        {1, " january  "},
        {2, " february "},
        {3, "  march   "},
        {4, "  april   "},
        {5, "   may    "},
        {6, "   june   "},
        {7, "   july   "},
        {8, "  august  "},
        {9, "september "},
        {10, " october  "},
        {11, " november "},
        {12, " december "}
    };

    /// <summary>
    /// Must run before the first _Draw, since layout and drawing use the font and size read here.
    /// </summary>
    public override void _Ready()
    {
        _label0 = GetNode<Label>("label0");
        _label0.Hide();
        _font = _label0.GetThemeFont("font");
        _fontSize = _label0.GetThemeFontSize("font_size");
        _fontColor = _label0.GetThemeColor("font_color");
        _fontColorShadow = _label0.GetThemeColor("font_shadow_color");
        _fontShadowOutlineSize = _label0.GetThemeConstant("shadow_outline_size");
    }

    public void UpdateDate(DateTime date)
    {
        // DateTime months are always 1 to 12, so the lookup never misses a key.
        _text = date.Day.ToString() + " " + MonthPadding[date.Month] + " " + date.Year.ToString();
        QueueRedraw();
    }

    /// <summary>
    /// A parabola in k that is zero at k = 0 and k = 1 and peaks at k = 0.5 with ArcFactor *
    /// lineLength; e.g. k = 0.35 on a 300 line gives 36 * 4 * 0.35 * 0.65 ≈ 32.8. Values of k
    /// outside 0..1 give a negative height.
    /// </summary>
    private float CalculateArcY(float k, float lineLength)
    {
        return (ArcFactor * lineLength) * 4 * k * (1 - k);
    }

    private class CharacterPosition
    {
        public required string Character { get; set; }
        public Vector2 Position { get; set; }
    }

    private List<CharacterPosition> CalculateCharacterPositions()
    {
        var positions = new List<CharacterPosition>();
        string text = _text;
        float totalTextWidth = _font.GetStringSize(text, HorizontalAlignment.Left, -1, _fontSize).X;

        // Calculate line direction and perpendicular vectors
        Vector2 lineVector = _endPosition - _startPosition;
        float lineLength = lineVector.Length();

        // A near-zero line has no usable direction, so no characters are laid out and nothing is
        // drawn.
        if (lineLength < 0.001f) return positions;

        Vector2 lineDirection = lineVector.Normalized();
        // Left-hand normal of the line; for a horizontal line it is (0, 1), which in Godot's
        // y-down space pushes the arc downward.
        Vector2 perpendicular = new Vector2(-lineDirection.Y, lineDirection.X);
        // Start point chosen so the whole text width is centred on the line's midpoint.
        var startingCenter = (_startPosition + _endPosition) / 2 - lineDirection * (totalTextWidth / 2);
        float currentCharX = 0;

        for (int i = 0; i < text.Length; i++)
        {
            // Get chars
            string character = text[i].ToString();
            float charWidth = _font.GetStringSize(character, HorizontalAlignment.Left, -1, _fontSize).X;

            // Position on straight line
            Vector2 positionOnLine = startingCenter + lineDirection * currentCharX;
            float charCenter = currentCharX + charWidth / 2;

            // calculate height on line
            float k = (lineLength / 2 - totalTextWidth / 2 + charCenter) / lineLength;
            float arcY = CalculateArcY(k, lineLength);

            // Apply offset
            Vector2 finalPosition = positionOnLine + perpendicular * arcY;

            positions.Add(new CharacterPosition
            {
                Character = character,
                Position = finalPosition
            });

            // Advancing by each glyph's own width keeps characters packed as a plain string would
            // be, ignoring kerning between pairs.
            currentCharX += charWidth;
        }

        return positions;
    }

    private void DrawCharacters(List<CharacterPosition> positions)
    {
        foreach (var charPos in positions)
        {
            // The shadow goes first, offset right and down by the shadow outline size, so the
            // coloured glyph drawn next sits on top of it.
            DrawString(_font, charPos.Position + new Vector2(_fontShadowOutlineSize, _fontShadowOutlineSize), 
                charPos.Character, HorizontalAlignment.Left, -1, _fontSize, _fontColorShadow);
            DrawString(_font, charPos.Position, charPos.Character, HorizontalAlignment.Left, -1, _fontSize, _fontColor);
        }
    }

    private void DrawDebugGraphics()
    {
        DrawLine(_startPosition, _endPosition, Colors.Blue, 1);
        DrawCircle(_startPosition, 3, Colors.Green);
        DrawCircle(_endPosition, 3, Colors.Green);
        Vector2 centerPos = (_startPosition + _endPosition) / 2;
        DrawCircle(centerPos, 3, Colors.Yellow);
    }

    public override void _Draw()
    {
        var charPositions = CalculateCharacterPositions();
        DrawCharacters(charPositions);
    }
}
