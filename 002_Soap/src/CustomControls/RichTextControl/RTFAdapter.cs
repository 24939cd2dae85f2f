namespace Soap.CustomControls.RichTextControl
{
    using System.Windows.Documents;

    /// <summary>
    /// Extenstion and adapter class for <see cref="RichTextBox"/> class.
    /// </summary>
    public static class RTFAdapter
    {
        /// <summary>
        /// Allows to manage content of rich text with word boundaries.
        /// </summary>
        /// <param name="position">Text location from which to start.</param>
        /// <returns>TextRange which shows the word where the current text pointer is located.</returns>
        public static TextRange GetWordRange(TextPointer position)
        {
            TextRange wordRange = null;
            TextPointer start = null;
            TextPointer end = null;

            end = GetPositionAtWordBoundary(position, LogicalDirection.Forward);
            if (end != null)
            {
                start = GetPositionAtWordBoundary(end, LogicalDirection.Backward);
            }
            if (start != null)
            {
                wordRange = new TextRange(start, end);
            }

            return wordRange;
        }

        /// <summary>
        /// Gets the position at the word boundary from the specified text pointer.
        /// </summary>
        /// <param name="position">Pointer to locate where to set insertion pointer at word boundary.</param>
        /// <param name="wordBreakDirection">Direction to look for words from the specified text pointer.</param>
        /// <returns>Pointer to text location by word.</returns>
        private static TextPointer GetPositionAtWordBoundary(TextPointer position, LogicalDirection wordBreakDirection)
        {
            // Element edges such as paragraph tags are not insertion positions, so the pointer is
            // first moved to the nearest one in the search direction.
            if (position.IsAtInsertionPosition == false)
            {
                position = position.GetInsertionPosition(wordBreakDirection);
            }

            TextPointer wordBreakPosition = position;

            while (wordBreakPosition != null)
            {
                if (IsPositionNextToWordBreak(wordBreakPosition, wordBreakDirection))
                {
                    break;
                }
    
                wordBreakPosition = wordBreakPosition.GetNextInsertionPosition(wordBreakDirection);
            }

            return wordBreakPosition;
        }

        /// <summary>
        /// Gets a value indicating whether the text pointer is at the given break by word.
        /// </summary>
        /// <param name="position">Pointer to a text location.</param>
        /// <param name="wordBreakDirection">Direction to look for words from the specified text pointer.</param>
        /// <returns>Returns true if the text pointer is at word break.</returns>
        private static bool IsPositionNextToWordBreak(TextPointer position, LogicalDirection wordBreakDirection)
        {
            bool isAtWordBreak = false;

            if (position.GetPointerContext(wordBreakDirection) != TextPointerContext.Text)
            {
                position = position.GetInsertionPosition(wordBreakDirection);
            }

            if (position.GetPointerContext(wordBreakDirection) == TextPointerContext.Text)
            {
                LogicalDirection opposite = wordBreakDirection == LogicalDirection.Backward ? LogicalDirection.Forward : LogicalDirection.Backward;
                // Single-character buffers; GetTextInRun copies at most one char, so this compares
                // only the adjacent characters.
                char[] first = new char[1];
                char[] second = new char[1];
                position.GetTextInRun(wordBreakDirection, first, 0, 1);
                position.GetTextInRun(opposite, second, 0, 1);

                if (first[0] == ' ' && second[0] != ' ')
                {
                    isAtWordBreak = true;
                }
            }
            else
            {
                isAtWordBreak = true;
            }

            return isAtWordBreak;
        }
    }
}
