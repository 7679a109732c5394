using System;

namespace MileLio.Commons.Utils
{
    /// <summary>
    /// Each value is the n of the ESC/POS command ESC a n that selects it.
    /// </summary>
    public enum PrintAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    /// <summary>
    /// Each value is the n of the ESC/POS print mode command ESC ! n: 8 emphasised, and XLarge
    /// emphasised with double height (16) and double width (32).
    /// </summary>
    public enum FontWeigth
    {
        Normal = 0,
        Bold = 8,
        XLarge = 56
    }

    /// <summary>
    /// One line of a roll document: its text, alignment and weight, the paper fed after it in
    /// dots (ESC J n), and whether the paper is cut after it.
    /// </summary>
    public class RawPrintLine
    {
        public RawPrintLine(String text, PrintAlignment alignment, FontWeigth fontWeigth, int feed, bool cut = false)
        {
            Text = text;
            Alignment = alignment;
            FontWeigth = fontWeigth;
            Feed = feed;
            Cut = cut;
        }

        public String Text { get; }
        public PrintAlignment Alignment { get; }
        public FontWeigth FontWeigth { get; }
        public int Feed { get; }
        public bool Cut { get; }
    }
}
