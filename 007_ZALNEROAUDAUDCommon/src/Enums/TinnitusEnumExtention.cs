/*
 * Holds static coordinate tables and extension methods that translate between answer cells and the
 * rectangles outlining them, in both directions, plus per-language text lookups for the
 * TinnitusHandicapInventory enums. The THI side keeps one list of 75 rectangles, laid out as 25
 * rows of three cells, and reaches it by index arithmetic. The TFI side keeps three lists, for
 * Page1, Page2 and All, of 11-cell rows, and reaches them through nested switches on paragraph,
 * line and position. Reverse lookups take a rectangle and find its slot with List.IndexOf, which
 * matches by value because Rectangle is a struct compared on X, Y, Width and Height. Hit tests
 * scan a list for the first rectangle containing a point; they and the TFI forward lookup return
 * Rectangle(0, 0, 0, 0) when nothing matches, which IsNull recognises. All tables are static
 * fields filled once by their initialisers and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZALNERO.AUD.AUDCommon.Enums {
    /// <summary>
    /// Static class, so every public member is an extension method called on an enum value, a
    /// Rectangle or a List&lt;Rectangle&gt;. There is no instance state, only the static tables,
    /// which are built no later than the first use of the class and then shared for the rest of the
    /// run.
    /// </summary>
    public static class TinnitusEnumExtention {

        #region THI

        /// <summary>
        /// Seventy-five cells in row-major order: index = row * 3 + column. Column X is 559 (width
        /// 50), 612 (width 100) or 715 (width 50), and row Y starts at 48 and rises by 39 per row
        /// up to 984. Each cell is 34 high, so adjacent rows leave a 5-unit vertical gap and
        /// adjacent columns a 3-unit horizontal gap (559 + 50 = 609 before 612, and 612 + 100 = 712
        /// before 715), where no cell contains a point. GetRectangle, THIGetLine and GetSelection
        /// all rely on this exact order of three cells per row.
        /// </summary>
        private static List<Rectangle> listTHI_Line_Selection = new List<Rectangle>() {
            new Rectangle(559, 48, 50, 34),
            new Rectangle(612, 48, 100, 34),
            new Rectangle(715, 48, 50, 34),
            new Rectangle(559, 87, 50, 34),
            new Rectangle(612, 87, 100, 34),
            new Rectangle(715, 87, 50, 34),
            new Rectangle(559, 126, 50, 34),
            new Rectangle(612, 126, 100, 34),
            new Rectangle(715, 126, 50, 34),
            new Rectangle(559, 165, 50, 34),
            new Rectangle(612, 165, 100, 34),
            new Rectangle(715, 165, 50, 34),
            new Rectangle(559, 204, 50, 34),
            new Rectangle(612, 204, 100, 34),
            new Rectangle(715, 204, 50, 34),
            new Rectangle(559, 243, 50, 34),
            new Rectangle(612, 243, 100, 34),
            new Rectangle(715, 243, 50, 34),
            new Rectangle(559, 282, 50, 34),
            new Rectangle(612, 282, 100, 34),
            new Rectangle(715, 282, 50, 34),
            new Rectangle(559, 321, 50, 34),
            new Rectangle(612, 321, 100, 34),
            new Rectangle(715, 321, 50, 34),
            new Rectangle(559, 360, 50, 34),
            new Rectangle(612, 360, 100, 34),
            new Rectangle(715, 360, 50, 34),
            new Rectangle(559, 399, 50, 34),
            new Rectangle(612, 399, 100, 34),
            new Rectangle(715, 399, 50, 34),
            new Rectangle(559, 438, 50, 34),
            new Rectangle(612, 438, 100, 34),
            new Rectangle(715, 438, 50, 34),
            new Rectangle(559, 477, 50, 34),
            new Rectangle(612, 477, 100, 34),
            new Rectangle(715, 477, 50, 34),
            new Rectangle(559, 516, 50, 34),
            new Rectangle(612, 516, 100, 34),
            new Rectangle(715, 516, 50, 34),
            new Rectangle(559, 555, 50, 34),
            new Rectangle(612, 555, 100, 34),
            new Rectangle(715, 555, 50, 34),
            new Rectangle(559, 594, 50, 34),
            new Rectangle(612, 594, 100, 34),
            new Rectangle(715, 594, 50, 34),
            new Rectangle(559, 633, 50, 34),
            new Rectangle(612, 633, 100, 34),
            new Rectangle(715, 633, 50, 34),
            new Rectangle(559, 672, 50, 34),
            new Rectangle(612, 672, 100, 34),
            new Rectangle(715, 672, 50, 34),
            new Rectangle(559, 711, 50, 34),
            new Rectangle(612, 711, 100, 34),
            new Rectangle(715, 711, 50, 34),
            new Rectangle(559, 750, 50, 34),
            new Rectangle(612, 750, 100, 34),
            new Rectangle(715, 750, 50, 34),
            new Rectangle(559, 789, 50, 34),
            new Rectangle(612, 789, 100, 34),
            new Rectangle(715, 789, 50, 34),
            new Rectangle(559, 828, 50, 34),
            new Rectangle(612, 828, 100, 34),
            new Rectangle(715, 828, 50, 34),
            new Rectangle(559, 867, 50, 34),
            new Rectangle(612, 867, 100, 34),
            new Rectangle(715, 867, 50, 34),
            new Rectangle(559, 906, 50, 34),
            new Rectangle(612, 906, 100, 34),
            new Rectangle(715, 906, 50, 34),
            new Rectangle(559, 945, 50, 34),
            new Rectangle(612, 945, 100, 34),
            new Rectangle(715, 945, 50, 34),
            new Rectangle(559, 984, 50, 34),
            new Rectangle(612, 984, 100, 34),
            new Rectangle(715, 984, 50, 34),
        };

        //-- 25 texts per language --
        private static List<string> L_L_language = new List<string>() {
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",

            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",

            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",

            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",

            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",

            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",

            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
        };

        //-- 3 selections per language --
        private static List<string> L_S_language = new List<string>() {
            "", "", "",
            "", "", "",
            "", "", "",
            "", "", "",
            "", "", "",
            "", "", "",
            "", "", "",
        };

        /// <summary>
        /// One entry per language, read by GetCopyrightText at position (int)L. The four text lists
        /// are kept in step: L_L_language holds 7 × 25 = 175 entries, L_S_language 7 × 3 = 21, and
        /// this list and L_I_language seven each, so every list covers language ordinals 0 to 6. A
        /// larger ordinal throws ArgumentOutOfRangeException from whichever list is read.
        /// </summary>
        private static List<string> L_C_language = new List<string>() {
            "", "", "", "", "", "", "",
        };

        /// <summary>
        /// Read by GetInstructions with the language ordinal as a direct index, the same way
        /// L_C_language is read; its seven entries cover ordinals 0 through 6.
        /// </summary>
        private static List<string> L_I_language = new List<string>() {
            "", "", "", "", "", "", "",
        };

        #endregion

        /// <summary>
        /// Forward THI lookup from a line enum and a selection enum to the rectangle outlining that
        /// answer cell. NoInlining, which appears on every method of this class, keeps the JIT from
        /// folding the body into callers, so each lookup runs as a call of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rectangle GetRectangle(this TinnitusHandicapInventoryLine line, TinnitusHandicapInventorySelection selection) {
            return listTHI_Line_Selection[(int)line * 3 + (int)selection];
        }

        /// <summary>
        /// Reverse lookup of the row: given a rectangle, recovers the line it belongs to. Only
        /// rectangles whose four values equal an entry of listTHI_Line_Selection are recognised;
        /// results of GetRectangle and of the THI hit test qualify.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TinnitusHandicapInventoryLine THIGetLine(this Rectangle rect) {
            return (TinnitusHandicapInventoryLine)(listTHI_Line_Selection.ToList().IndexOf(rect) / 3);
        }

        /// <summary>
        /// Reverse lookup of the column: tells which of the three cells of its row a rectangle is,
        /// using the same position in listTHI_Line_Selection as THIGetLine.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TinnitusHandicapInventorySelection GetSelection(this Rectangle rect) {
            // Index modulo 3 gives the column: index 4 gives 1 and index 14 gives 2. For a
            // rectangle not in the table, IndexOf returns -1, and -1 % 3 is -1 in C#, so the cast
            // produces a selection with value -1; an enum cast performs no range check.
            return (TinnitusHandicapInventorySelection)(listTHI_Line_Selection.ToList().IndexOf(rect) % 3);
        }

        /// <summary>
        /// Returns the label of one of the three choices in a given language from L_S_language,
        /// which stores three labels per language back to back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSelectionText(this TinnitusHandicapInventoryLanguage L, TinnitusHandicapInventorySelection S) {
            // Index = language * 3 + selection, so language 2 with selection 1 reads entry 7. With
            // 21 entries, the valid range is languages 0..6 and selections 0..2. A selection of 3
            // or more reads into the next language's block instead of throwing, until the total
            // passes 20.
            return L_S_language[(int)L * 3 + (int)S];
        }

        /// <summary>
        /// Returns one numbered text of a language from L_L_language, whose blocks of 25 entries
        /// follow one another language by language.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetText(this TinnitusHandicapInventoryLanguage L, Int32 index) {
            // Index = language * 25 + index; for example, language 3 with index 10 reads entry 85.
            // The list has 175 entries, so index is expected in 0..24. A larger value reads into
            // the next language's block and a negative one into the previous block; only a total
            // outside 0..174 throws ArgumentOutOfRangeException.
            return L_L_language[(int)L * 25 + index];
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCopyrightText(this TinnitusHandicapInventoryLanguage L) {
            // Direct index by the enum's underlying value; ordinal 7 or above, or a negative one,
            // throws because L_C_language has seven entries.
            return L_C_language[(int)L];
        }


        /// <summary>
        /// Returns the instruction text for one language, indexed exactly like GetCopyrightText.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetInstructions(this TinnitusHandicapInventoryLanguage L) {
            // Ordinals 0 to 6 are valid; anything else throws from the List indexer.
            return L_I_language[(int)L];
        }

        /// <summary>
        /// Returns every THI cell on the same row as target, found by comparing Y only. All three
        /// cells of a row share their Y, so a target taken from the table yields exactly three
        /// rectangles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Rectangle> GetRectangleWithSameY(this TinnitusHandicapInventoryLanguage p, Rectangle target) {
            // The language argument does not enter the filter; only target.Y matters. Y 126 gives
            // indices 6, 7 and 8, while a Y that matches no row, such as 50, gives an empty list.
            // Where() followed by ToList() builds a new list on each call, so the caller may
            // change it freely.
            return listTHI_Line_Selection.Where(Q => Q.Y == target.Y).ToList();
        }

        /// <summary>
        /// Exposes the THI cell table; whatever language is passed, the same table comes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Rectangle> GetListFromPage(this TinnitusHandicapInventoryLanguage p) {
            // Returns the static list itself, not a copy. Anything a caller adds, removes or
            // replaces in it changes what GetRectangle, THIGetLine, GetSelection and the THI hit
            // test see for the rest of the run.
            return listTHI_Line_Selection;
        }

        /// <summary>
        /// Finds the THI cell that contains a point by handing the THI table to the
        /// List&lt;Rectangle&gt; overload further down.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rectangle GetRectangleThatContainsPoint(this TinnitusHandicapInventoryLanguage p, Point target) {
            // Point (620, 90) falls in Rectangle(612, 87, 100, 34) because 612 <= 620 < 712 and 87
            // <= 90 < 121; Rectangle.Contains treats the right and bottom edges as outside. A
            // point in a gap, such as (620, 123) between the rows at Y 87 and Y 126, matches
            // nothing and yields Rectangle(0, 0, 0, 0).
            return GetRectangleThatContainsPoint(listTHI_Line_Selection, target);
        }

        #region TFI

        /// <summary>
        /// Serves as the Height (25) of every TFI rectangle. These three ints must stay above the
        /// lists that read them: static field initialisers run in textual order, so a list placed
        /// before them would read 0 and build zero-sized cells.
        /// </summary>
        private static int heightOfRectanglesTFI_PAGE1 = 25;
        /// <summary>
        /// Serves as the Width (22) of the narrow 11-cell rows, whose cells start at X 250 and step
        /// by 25. That leaves a 3-unit gap between neighbours (250 + 22 = 272 before 275), and the
        /// last cell, at X 500, ends at 522.
        /// </summary>
        private static int heightOfRectanglesTFI_PAGE3 = 22;
        /// <summary>
        /// Serves as the Width (31) of the middle cells of the wide rows in paragraph I, which
        /// start at X 230 and step by 34. Those rows also use 31 - 5 = 26 for the first cell at X
        /// 199 and 31 + 3 = 34 for the last cell at X 536, so a wide row spans X 199 to 570.
        /// </summary>
        private static int heightOfRectanglesTFI_PAGE2 = 31;

        /// <summary>
        /// Cells for I, SC, C and SL in the order GetRectangle indexes them: paragraph, then line,
        /// then position, 11 cells per line, 132 in all. Within a paragraph the lines sit 56 apart
        /// in Y, and each paragraph starts 80 after the previous line (212 to 292). In I, lines one
        /// and three use the wide layout and line two the narrow one. The first 132 entries of
        /// listTFI_Line_Selection_PAGE3 hold the same values, so rectangles from this list are also
        /// found by GetParagraf, TFIGetLine and GetPosition.
        /// </summary>
        private static List<Rectangle> listTFI_Line_Selection_PAGE1 = new List<Rectangle>() {
            //-- Paragraf: I                                                                                                                                                                                            
            new Rectangle(199, 100, heightOfRectanglesTFI_PAGE2 - 5, heightOfRectanglesTFI_PAGE1),
            new Rectangle(230, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(264, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(298, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(332, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(366, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(434, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(468, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(502, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(536, 100, heightOfRectanglesTFI_PAGE2 + 3, heightOfRectanglesTFI_PAGE1),
            
            new Rectangle(250, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(199, 212, heightOfRectanglesTFI_PAGE2 - 5, heightOfRectanglesTFI_PAGE1),
            new Rectangle(230, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(264, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(298, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(332, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(366, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(434, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(468, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(502, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(536, 212, heightOfRectanglesTFI_PAGE2 + 3, heightOfRectanglesTFI_PAGE1),
 
            //-- Paragraf: SC                                                                                                                                                                                           
            new Rectangle(250, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            
            new Rectangle(250, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            //-- Paragraf: C                                                                                                                                                                                            
            new Rectangle(250, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            //-- Paragraf: SL                                                                                                                                                                                           
            new Rectangle(250, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
        };


        //-- PAGE 2: --                                                                                                    
        private static List<Rectangle> listTFI_Line_Selection_PAGE2 = new List<Rectangle>() {
            //-- Paragraf: A                                                                                                                                                                                             
            new Rectangle(250, 55, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 55, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 55, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 55, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 55, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 55, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 55, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 55, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 55, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 55, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 55, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 111, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 111, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 111, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 111, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 111, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 111, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 111, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 111, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 111, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 111, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 111, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 167, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 167, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 167, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 167, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 167, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 167, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 167, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 167, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 167, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 167, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 167, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

  
            //-- Paragraf: R                                                                                                                                                                                           

            new Rectangle(250, 247, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 247, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 247, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 247, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 247, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 247, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 247, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 247, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 247, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 247, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 247, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 303, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 303, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 303, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 303, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 303, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 303, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 303, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 303, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 303, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 303, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 303, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 359, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 359, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 359, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 359, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 359, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 359, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 359, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 359, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 359, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 359, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 359, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            
            //-- Paragraf: Q                                                                                                                                                                                            
            new Rectangle(250, 439, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 439, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 439, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 439, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 439, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 439, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 439, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 439, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 439, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 439, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 439, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 495, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 495, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 495, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 495, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 495, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 495, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 495, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 495, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 495, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 495, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 495, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 551, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 551, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 551, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 551, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 551, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 551, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 551, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 551, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 551, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 551, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 551, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
           
            new Rectangle(250, 625, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 625, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 625, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 625, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 625, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 625, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 625, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 625, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 625, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 625, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 625, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            
            //-- Paragraf: E                                                                                                                                                                                             
            new Rectangle(250, 705, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 705, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 705, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 705, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 705, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 705, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 705, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 705, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 705, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 705, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 705, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 761, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 761, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 761, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 761, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 761, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 761, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 761, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 761, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 761, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 761, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 761, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 817, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 817, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 817, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 817, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 817, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 817, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 817, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 817, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 817, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 817, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 817, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
        };


        //-- ALL PAGES: --                                                                                                    
        static List<Rectangle> listTFI_Line_Selection_PAGE3 = new List<Rectangle>() {
            //-- Paragraf: I                                                                                                                                                                                            
            new Rectangle(199, 100, heightOfRectanglesTFI_PAGE2 - 5, heightOfRectanglesTFI_PAGE1),
            new Rectangle(230, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(264, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(298, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(332, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(366, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(434, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(468, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(502, 100, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(536, 100, heightOfRectanglesTFI_PAGE2 + 3, heightOfRectanglesTFI_PAGE1),
            
            new Rectangle(250, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 156, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(199, 212, heightOfRectanglesTFI_PAGE2 - 5, heightOfRectanglesTFI_PAGE1),
            new Rectangle(230, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(264, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(298, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(332, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(366, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(434, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(468, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(502, 212, heightOfRectanglesTFI_PAGE2, heightOfRectanglesTFI_PAGE1),
            new Rectangle(536, 212, heightOfRectanglesTFI_PAGE2 + 3, heightOfRectanglesTFI_PAGE1),
 
            //-- Paragraf: SC                                                                                                                                                                                           
            new Rectangle(250, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 292, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 348, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            
            new Rectangle(250, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 404, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            //-- Paragraf: C                                                                                                                                                                                            
            new Rectangle(250, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 484, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 540, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 596, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            //-- Paragraf: SL                                                                                                                                                                                           
            new Rectangle(250, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 676, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 732, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 788, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            //-- Paragraf: A                                                                                                                                                                                             
            new Rectangle(250, 868, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 868, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 868, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 868, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 868, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 868, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 868, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 868, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 868, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 868, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 868, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            
            new Rectangle(250, 924, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 924, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 924, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 924, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 924, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 924, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 924, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 924, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 924, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 924, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 924, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 980, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 980, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 980, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 980, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 980, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 980, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 980, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 980, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 980, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 980, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 980, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            //-- Paragraf: R                                                                                                                                                                                             
            new Rectangle(250, 1060, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 1060, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 1060, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 1060, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 1060, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 1060, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 1060, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 1060, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 1060, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 1060, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 1060, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 1116, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 1116, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 1116, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 1116, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 1116, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 1116, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 1116, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 1116, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 1116, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 1116, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 1116, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 1172, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 1172, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 1172, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 1172, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 1172, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 1172, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 1172, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 1172, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 1172, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 1172, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 1172, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            //-- Paragraf: Q                                                                                                                                                                                            
            new Rectangle(250, 1252, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 1252, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 1252, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 1252, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 1252, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 1252, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 1252, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 1252, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 1252, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 1252, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 1252, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 1308, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 1308, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 1308, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 1308, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 1308, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 1308, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 1308, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 1308, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 1308, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 1308, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 1308, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 1364, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 1364, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 1364, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 1364, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 1364, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 1364, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 1364, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 1364, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 1364, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 1364, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 1364, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 1438, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 1438, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 1438, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 1438, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 1438, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 1438, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 1438, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 1438, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 1438, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 1438, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 1438, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            //-- Paragraf: E                                                                                                                                                                                             
            new Rectangle(250, 1518, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 1518, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 1518, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 1518, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 1518, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 1518, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 1518, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 1518, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 1518, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 1518, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 1518, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            
            new Rectangle(250, 1574, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 1574, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 1574, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 1574, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 1574, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 1574, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 1574, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 1574, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 1574, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 1574, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 1574, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),

            new Rectangle(250, 1630, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(275, 1630, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(300, 1630, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(325, 1630, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(350, 1630, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(375, 1630, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(400, 1630, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(425, 1630, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(450, 1630, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(475, 1630, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
            new Rectangle(500, 1630, heightOfRectanglesTFI_PAGE3, heightOfRectanglesTFI_PAGE1),
        };

        /// <summary>
        /// Forward TFI lookup from page, paragraph, line and position to the cell rectangle. With
        /// page All it reads listTFI_Line_Selection_PAGE3. With any other page value it reads
        /// listTFI_Line_Selection_PAGE1 for I, SC, C and SL and listTFI_Line_Selection_PAGE2 for A,
        /// R, Q and E, so the paragraph, not the page value, picks between those two lists. Any
        /// combination without a case falls through to Rectangle(0, 0, 0, 0): an L4 outside Q, an
        /// unlisted paragraph, or a position outside P0..P10.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rectangle GetRectangle(this TinnitusFunctionIndexPage page, TinnitusFunctionIndexParagraf Paragraf, TinnitusFunctionIndexLine Line, TinnitusFunctionIndexPosition Pos) {
            // All selects the combined 275-cell list. There, the A to E rows of
            // listTFI_Line_Selection_PAGE2 follow the 132 cells shared with
            // listTFI_Line_Selection_PAGE1, each with its Y raised by 813 (55 becomes 868, and 817
            // becomes 1630).
            if (page == TinnitusFunctionIndexPage.All) {

                // Each nested case spells out the index paragraphStart + lineOffset * 11 +
                // position. Paragraphs hold 33 cells except Q, which has four lines and 44 cells,
                // so the starts are 0, 33, 66, 99, 132, 165, 198 and then 242 for E rather than
                // 231.
                switch(Paragraf)
                {
                    case TinnitusFunctionIndexParagraf.I: switch(Line)
                        {
                            // Indices 0 to 10 at Y 100, in the wide layout with cells spaced 34
                            // apart from X 230.
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    // Index 0 is Rectangle(199, 100, 26, 25). The first cell of a
                                    // wide row is 5 narrower and leaves a 5-unit gap before the
                                    // next cell at X 230 (199 + 26 = 225).
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[0];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[1];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[2];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[3];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[4];
                                    // Index 5 is Rectangle(366, 100, 31, 25): X = 230 + 34 * 4,
                                    // since the 34-step starts at P1.
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[5];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[6];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[7];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[8];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[9];
                                    // Index 10 is Rectangle(536, 100, 34, 25). The last wide cell
                                    // is 3 wider than the middle ones and ends at X 570.
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[10];
                                }
                                // Reached only when Pos matched no case. This break leaves the
                                // line switch, the paragraph's own break follows, and control ends
                                // at the zero-rectangle return after the paragraph switch.
                                break;
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    // Index 11 = 0 + 1 * 11 + 0, Rectangle(250, 156, 22, 25),
                                    // which starts 51 to the right of line one's first cell at X
                                    // 199.
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[11];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[12];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[13];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[14];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[15];
                                    // Index 16 is Rectangle(375, 156, 22, 25): X = 250 + 25 * 5.
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[16];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[17];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[18];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[19];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[20];
                                    // Index 21 is Rectangle(500, 156, 22, 25), which ends at X
                                    // 522, well short of the wide rows' 570.
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[21];
                                }
                                break;
                            // Indices 22 to 32 at Y 212, back to the wide layout of line one.
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    // Index 22 is Rectangle(199, 212, 26, 25), 112 below line
                                    // one's first cell (two steps of 56).
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[22];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[23];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[24];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[25];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[26];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[27];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[28];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[29];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[30];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[31];
                                    // Index 32 is Rectangle(536, 212, 34, 25), the last cell of
                                    // paragraph I.
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[32];
                                }
                                break;
                        }
                        // A Line without a case under I, such as L4, leaves the paragraph switch
                        // here and ends at the zero rectangle.
                        break;
                    // SC covers indices 33 to 65, three narrow-layout lines at Y 292, 348 and 404.
                    case TinnitusFunctionIndexParagraf.SC: switch (Line)
                        {
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    // Index 33 = 33 + 0 * 11 + 0: Rectangle(250, 292, 22, 25).
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[33];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[34];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[35];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[36];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[37];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[38];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[39];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[40];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[41];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[42];
                                    // Index 43 is Rectangle(500, 292, 22, 25), the rightmost cell
                                    // of SC's first line.
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[43];
                                }
                                break;
                            // Indices 44 to 54 at Y 348.
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    // Index 44 = 33 + 1 * 11 + 0: Rectangle(250, 348, 22, 25).
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[44];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[45];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[46];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[47];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[48];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[49];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[50];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[51];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[52];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[53];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[54];
                                }
                                break;
                            // Indices 55 to 65 at Y 404, the last SC line.
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    // Index 55 = 33 + 2 * 11 + 0: Rectangle(250, 404, 22, 25).
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[55];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[56];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[57];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[58];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[59];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[60];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[61];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[62];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[63];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[64];
                                    // Index 65 is Rectangle(500, 404, 22, 25), which closes SC.
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[65];
                                }
                                break;
                        }
                        break;
                    // C covers indices 66 to 98, three lines at Y 484, 540 and 596.
                    case TinnitusFunctionIndexParagraf.C: switch (Line)
                        {
                            // Indices 66 to 76 at Y 484, which is 80 below SC's last line at 404.
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    // Index 66 is Rectangle(250, 484, 22, 25).
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[66];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[67];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[68];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[69];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[70];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[71];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[72];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[73];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[74];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[75];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[76];
                                }
                                break;
                            // Indices 77 to 87 at Y 540.
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    // Index 77 = 66 + 11: Rectangle(250, 540, 22, 25).
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[77];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[78];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[79];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[80];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[81];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[82];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[83];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[84];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[85];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[86];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[87];
                                }
                                break;
                            // Indices 88 to 98 at Y 596.
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[88];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[89];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[90];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[91];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[92];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[93];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[94];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[95];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[96];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[97];
                                    // Index 98 is Rectangle(500, 596, 22, 25), the last cell of C.
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[98];
                                }
                                break;
                        }
                        break;
                    // SL covers indices 99 to 131 at Y 676, 732 and 788. It is the last paragraph
                    // whose values are also present in listTFI_Line_Selection_PAGE1.
                    case TinnitusFunctionIndexParagraf.SL:
                        // From here on the break follows the closing brace of each position switch
                        // directly; the control flow is the same as in the paragraphs above.
                        switch(Line)
                        {
                            // Indices 99 to 109 at Y 676, which is 80 below C's last line at 596.
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    // Index 99 is Rectangle(250, 676, 22, 25).
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[99];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[100];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[101];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[102];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[103];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[104];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[105];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[106];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[107];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[108];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[109];
                                }break;
                            // Indices 110 to 120 at Y 732.
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[110];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[111];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[112];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[113];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[114];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[115];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[116];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[117];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[118];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[119];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[120];
                                }break;
                            // Indices 121 to 131 at Y 788.
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[121];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[122];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[123];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[124];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[125];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[126];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[127];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[128];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[129];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[130];
                                    // Index 131 is Rectangle(500, 788, 22, 25), the last value
                                    // shared with listTFI_Line_Selection_PAGE1, where it is also
                                    // the final entry.
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[131];
                                }break;
                        }
                        // Ends SL; an unmatched line here, L4 included, ends at the zero
                        // rectangle.
                        break;
                    // A starts the part of the combined list that has no counterpart in
                    // listTFI_Line_Selection_PAGE1: indices 132 to 164 at Y 868, 924 and 980.
                    case TinnitusFunctionIndexParagraf.A:
                        switch(Line)
                        {
                            // Indices 132 to 142 at Y 868, which is 80 below SL's last line at
                            // 788.
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    // Index 132 is Rectangle(250, 868, 22, 25);
                                    // listTFI_Line_Selection_PAGE2[0] is Rectangle(250, 55, 22,
                                    // 25), and 55 + 813 = 868.
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[132];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[133];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[134];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[135];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[136];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[137];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[138];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[139];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[140];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[141];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[142];
                                }break;
                            // Indices 143 to 153 at Y 924.
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[143];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[144];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[145];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[146];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[147];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[148];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[149];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[150];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[151];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[152];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[153];
                                }break;
                            // Indices 154 to 164 at Y 980.
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[154];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[155];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[156];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[157];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[158];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[159];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[160];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[161];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[162];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[163];
                                    // Index 164 is Rectangle(500, 980, 22, 25), the last cell of
                                    // A.
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[164];
                                }break;
                        }
                        break;
                    // R covers indices 165 to 197 at Y 1060, 1116 and 1172.
                    case TinnitusFunctionIndexParagraf.R:
                        switch(Line)
                        {
                            // Indices 165 to 175 at Y 1060, 80 below A's last line.
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    // Index 165 is Rectangle(250, 1060, 22, 25), the counterpart
                                    // of listTFI_Line_Selection_PAGE2[33] at Y 247.
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[165];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[166];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[167];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[168];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[169];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[170];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[171];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[172];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[173];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[174];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[175];
                                }break;
                            // Indices 176 to 186 at Y 1116.
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[176];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[177];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[178];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[179];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[180];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[181];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[182];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[183];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[184];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[185];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[186];
                                }break;
                            // Indices 187 to 197 at Y 1172.
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[187];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[188];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[189];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[190];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[191];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[192];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[193];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[194];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[195];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[196];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[197];
                                }break;
                        }
                        break;
                    // Q covers indices 198 to 241 in four lines at Y 1252, 1308, 1364 and 1438,
                    // and is the only paragraph with an L4 case.
                    case TinnitusFunctionIndexParagraf.Q:
                        switch(Line)
                        {
                            // Indices 198 to 208 at Y 1252.
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[198];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[199];
                                    // Index 200 is Rectangle(300, 1252, 22, 25). Fed back through
                                    // GetParagraf, TFIGetLine and GetPosition it gives row 200 /
                                    // 11 = 18 (Q, L1) and column 200 % 11 = 2 (P2), so those three
                                    // methods invert this lookup.
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[200];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[201];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[202];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[203];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[204];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[205];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[206];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[207];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[208];
                                }break;
                            // Indices 209 to 219 at Y 1308.
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[209];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[210];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[211];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[212];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[213];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[214];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[215];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[216];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[217];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[218];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[219];
                                }break;
                            // Indices 220 to 230 at Y 1364.
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[220];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[221];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[222];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[223];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[224];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[225];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[226];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[227];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[228];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[229];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[230];
                                }break;
                            // Indices 231 to 241 at Y 1438, only 74 after line three rather than
                            // the usual 56. Every other paragraph lacks an L4 case and returns the
                            // zero rectangle for it.
                            case TinnitusFunctionIndexLine.L4: switch(Pos)
                                {
                                    // Index 231 = 198 + 3 * 11 + 0: Rectangle(250, 1438, 22, 25).
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[231];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[232];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[233];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[234];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[235];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[236];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[237];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[238];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[239];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[240];
                                    // Index 241 is Rectangle(500, 1438, 22, 25), the end of Q.
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[241];
                                }break;
                        }
                        break;
                    // E covers indices 242 to 274 at Y 1518, 1574 and 1630, shifted by Q's extra
                    // line.
                    case TinnitusFunctionIndexParagraf.E:
                        switch(Line)
                        {
                            // Indices 242 to 252 at Y 1518, 80 below Q's fourth line.
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[242];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[243];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[244];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[245];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[246];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[247];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[248];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[249];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[250];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[251];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[252];
                                }break;
                            // Indices 253 to 263 at Y 1574.
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[253];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[254];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[255];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[256];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[257];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[258];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[259];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[260];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[261];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[262];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[263];
                                }break;
                            // Indices 264 to 274 at Y 1630.
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE3[264];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE3[265];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE3[266];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE3[267];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE3[268];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE3[269];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE3[270];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE3[271];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE3[272];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE3[273];
                                    // Index 274 is Rectangle(500, 1630, 22, 25), the last of the
                                    // 275 cells.
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE3[274];
                                }break;
                        }
                        // Ends E; this is the last paragraph case of the All branch.
                        break;
                }

                // Reached in the All branch whenever no case returned. Rectangle(0, 0, 0, 0) is
                // the miss marker IsNull tests for, and returning here keeps control out of the
                // per-page switch below.
                return new Rectangle(0, 0, 0, 0);
            }

            switch (Paragraf) {
                    // Indices 0 to 32 of listTFI_Line_Selection_PAGE1, at Y 100, 156 and 212.
                    case TinnitusFunctionIndexParagraf.I: switch(Line)
                        {
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    // Index 0 is Rectangle(199, 100, 26, 25), equal to the All
                                    // branch's result for the same arguments.
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE1[0];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE1[1];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE1[2];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE1[3];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE1[4];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE1[5];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE1[6];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE1[7];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE1[8];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE1[9];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE1[10];
                                }
                                break;
                            // Indices 11 to 21 at Y 156, the narrow-layout middle line of I.
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE1[11];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE1[12];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE1[13];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE1[14];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE1[15];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE1[16];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE1[17];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE1[18];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE1[19];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE1[20];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE1[21];
                                }
                                break;
                            // Indices 22 to 32 at Y 212, wide layout again.
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE1[22];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE1[23];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE1[24];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE1[25];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE1[26];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE1[27];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE1[28];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE1[29];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE1[30];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE1[31];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE1[32];
                                }
                                break;
                        }
                        break;
                    // Indices 33 to 65 at Y 292, 348 and 404, the same numbers as in the All
                    // branch.
                    case TinnitusFunctionIndexParagraf.SC: switch (Line)
                        {
                            // Index 33 gives Rectangle(250, 292, 22, 25).
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE1[33];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE1[34];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE1[35];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE1[36];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE1[37];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE1[38];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE1[39];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE1[40];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE1[41];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE1[42];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE1[43];
                                }
                                break;
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE1[44];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE1[45];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE1[46];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE1[47];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE1[48];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE1[49];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE1[50];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE1[51];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE1[52];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE1[53];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE1[54];
                                }
                                break;
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE1[55];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE1[56];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE1[57];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE1[58];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE1[59];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE1[60];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE1[61];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE1[62];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE1[63];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE1[64];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE1[65];
                                }
                                break;
                        }
                        break;
                    // Indices 66 to 98 at Y 484, 540 and 596.
                    case TinnitusFunctionIndexParagraf.C: switch (Line)
                        {
                            // Index 66 gives Rectangle(250, 484, 22, 25).
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE1[66];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE1[67];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE1[68];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE1[69];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE1[70];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE1[71];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE1[72];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE1[73];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE1[74];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE1[75];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE1[76];
                                }
                                break;
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE1[77];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE1[78];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE1[79];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE1[80];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE1[81];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE1[82];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE1[83];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE1[84];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE1[85];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE1[86];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE1[87];
                                }
                                break;
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE1[88];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE1[89];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE1[90];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE1[91];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE1[92];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE1[93];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE1[94];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE1[95];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE1[96];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE1[97];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE1[98];
                                }
                                break;
                        }
                        break;
                    // Indices 99 to 131 at Y 676, 732 and 788, which close
                    // listTFI_Line_Selection_PAGE1; no later case reads that list.
                    case TinnitusFunctionIndexParagraf.SL:
                        switch(Line)
                        {
                            // Index 99 gives Rectangle(250, 676, 22, 25).
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE1[99];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE1[100];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE1[101];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE1[102];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE1[103];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE1[104];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE1[105];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE1[106];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE1[107];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE1[108];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE1[109];
                                }break;
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE1[110];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE1[111];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE1[112];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE1[113];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE1[114];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE1[115];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE1[116];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE1[117];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE1[118];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE1[119];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE1[120];
                                }break;
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE1[121];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE1[122];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE1[123];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE1[124];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE1[125];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE1[126];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE1[127];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE1[128];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE1[129];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE1[130];
                                    // Index 131 is the final entry of the 132-cell list.
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE1[131];
                                }break;
                        }
                        break;
                    // From A on, the cases read listTFI_Line_Selection_PAGE2 and indices restart
                    // at 0: A is 0 to 32 at Y 55, 111 and 167.
                    case TinnitusFunctionIndexParagraf.A:
                        switch(Line)
                        {
                            // Indices 0 to 10 at Y 55.
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    // Rectangle(250, 55, 22, 25); adding 813 to Y gives the All
                                    // branch's index 132 for the same arguments.
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE2[0];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE2[1];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE2[2];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE2[3];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE2[4];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE2[5];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE2[6];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE2[7];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE2[8];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE2[9];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE2[10];
                                }break;
                            // Indices 11 to 21 at Y 111.
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE2[11];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE2[12];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE2[13];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE2[14];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE2[15];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE2[16];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE2[17];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE2[18];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE2[19];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE2[20];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE2[21];
                                }break;
                            // Indices 22 to 32 at Y 167.
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE2[22];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE2[23];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE2[24];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE2[25];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE2[26];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE2[27];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE2[28];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE2[29];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE2[30];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE2[31];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE2[32];
                                }break;
                        }
                        break;
                    // R covers indices 33 to 65 at Y 247, 303 and 359, starting 80 after A's last
                    // line.
                    case TinnitusFunctionIndexParagraf.R:
                        switch(Line)
                        {
                            // Indices 33 to 43 at Y 247.
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    // Index 33 is Rectangle(250, 247, 22, 25); the All branch
                                    // gives index 165 at Y 1060 for the same arguments.
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE2[33];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE2[34];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE2[35];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE2[36];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE2[37];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE2[38];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE2[39];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE2[40];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE2[41];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE2[42];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE2[43];
                                }break;
                            // Indices 44 to 54 at Y 303.
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE2[44];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE2[45];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE2[46];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE2[47];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE2[48];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE2[49];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE2[50];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE2[51];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE2[52];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE2[53];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE2[54];
                                }break;
                            // Indices 55 to 65 at Y 359.
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE2[55];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE2[56];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE2[57];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE2[58];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE2[59];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE2[60];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE2[61];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE2[62];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE2[63];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE2[64];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE2[65];
                                }break;
                        }
                        break;
                    // Q covers indices 66 to 109 in four lines at Y 439, 495, 551 and 625.
                    case TinnitusFunctionIndexParagraf.Q:
                        switch(Line)
                        {
                            // Indices 66 to 76 at Y 439.
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    // Index 66 here is Rectangle(250, 439, 22, 25), while index 66
                                    // of listTFI_Line_Selection_PAGE1 is C's first cell at Y 484,
                                    // so an index alone does not identify a cell across lists.
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE2[66];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE2[67];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE2[68];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE2[69];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE2[70];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE2[71];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE2[72];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE2[73];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE2[74];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE2[75];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE2[76];
                                }break;
                            // Indices 77 to 87 at Y 495.
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE2[77];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE2[78];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE2[79];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE2[80];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE2[81];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE2[82];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE2[83];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE2[84];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE2[85];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE2[86];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE2[87];
                                }break;
                            // Indices 88 to 98 at Y 551.
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE2[88];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE2[89];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE2[90];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE2[91];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE2[92];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE2[93];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE2[94];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE2[95];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE2[96];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE2[97];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE2[98];
                                }break;
                            // Indices 99 to 109 at Y 625, 74 below line three, matching the same
                            // uneven step in the combined list (1364 to 1438).
                            case TinnitusFunctionIndexLine.L4: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE2[99];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE2[100];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE2[101];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE2[102];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE2[103];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE2[104];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE2[105];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE2[106];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE2[107];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE2[108];
                                    // Index 109 is Rectangle(500, 625, 22, 25).
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE2[109];
                                }break;
                        }
                        break;
                    // E covers indices 110 to 142 at Y 705, 761 and 817.
                    case TinnitusFunctionIndexParagraf.E:
                        switch(Line)
                        {
                            // Indices 110 to 120 at Y 705, 80 below Q's fourth line.
                            case TinnitusFunctionIndexLine.L1: switch(Pos)
                                {
                                    // Index 110 is Rectangle(250, 705, 22, 25), the counterpart of
                                    // the All branch's index 242 at Y 1518.
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE2[110];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE2[111];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE2[112];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE2[113];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE2[114];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE2[115];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE2[116];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE2[117];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE2[118];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE2[119];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE2[120];
                                }break;
                            // Indices 121 to 131 at Y 761.
                            case TinnitusFunctionIndexLine.L2: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE2[121];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE2[122];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE2[123];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE2[124];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE2[125];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE2[126];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE2[127];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE2[128];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE2[129];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE2[130];
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE2[131];
                                }break;
                            // Indices 132 to 142 at Y 817.
                            case TinnitusFunctionIndexLine.L3: switch(Pos)
                                {
                                    case TinnitusFunctionIndexPosition.P0: return listTFI_Line_Selection_PAGE2[132];
                                    case TinnitusFunctionIndexPosition.P1: return listTFI_Line_Selection_PAGE2[133];
                                    case TinnitusFunctionIndexPosition.P2: return listTFI_Line_Selection_PAGE2[134];
                                    case TinnitusFunctionIndexPosition.P3: return listTFI_Line_Selection_PAGE2[135];
                                    case TinnitusFunctionIndexPosition.P4: return listTFI_Line_Selection_PAGE2[136];
                                    case TinnitusFunctionIndexPosition.P5: return listTFI_Line_Selection_PAGE2[137];
                                    case TinnitusFunctionIndexPosition.P6: return listTFI_Line_Selection_PAGE2[138];
                                    case TinnitusFunctionIndexPosition.P7: return listTFI_Line_Selection_PAGE2[139];
                                    case TinnitusFunctionIndexPosition.P8: return listTFI_Line_Selection_PAGE2[140];
                                    case TinnitusFunctionIndexPosition.P9: return listTFI_Line_Selection_PAGE2[141];
                                    // Index 142 is the last entry of listTFI_Line_Selection_PAGE2,
                                    // which has 143 cells.
                                    case TinnitusFunctionIndexPosition.P10: return listTFI_Line_Selection_PAGE2[142];
                                }break;
                        }
                        // Ends E of the per-page branch.
                        break;
                } 
            // Per-page miss marker, the same Rectangle(0, 0, 0, 0) that the All branch returns and
            // IsNull detects.
            return new Rectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// Reverse TFI lookup of the paragraph. It always searches listTFI_Line_Selection_PAGE3,
        /// whatever list the rectangle came from; only values present there are found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TinnitusFunctionIndexParagraf GetParagraf(this System.Drawing.Rectangle r) {
            Int32 ind = listTFI_Line_Selection_PAGE3.ToList().IndexOf(r) / 11;
            if (ind == 0) return TinnitusFunctionIndexParagraf.I;
            if (ind == 1) return TinnitusFunctionIndexParagraf.I;
            if (ind == 2) return TinnitusFunctionIndexParagraf.I;
            // Rows 3 to 5, indices 33 to 65, are SC.
            if (ind == 3) return TinnitusFunctionIndexParagraf.SC;
            if (ind == 4) return TinnitusFunctionIndexParagraf.SC;
            if (ind == 5) return TinnitusFunctionIndexParagraf.SC;
            // Rows 6 to 8, indices 66 to 98, are C.
            if (ind == 6) return TinnitusFunctionIndexParagraf.C;
            if (ind == 7) return TinnitusFunctionIndexParagraf.C;
            if (ind == 8) return TinnitusFunctionIndexParagraf.C;
            // Rows 9 to 11, indices 99 to 131, are SL.
            if (ind == 9) return TinnitusFunctionIndexParagraf.SL;
            if (ind == 10) return TinnitusFunctionIndexParagraf.SL;
            if (ind == 11) return TinnitusFunctionIndexParagraf.SL;
            // Rows 12 to 14, indices 132 to 164, are A.
            if (ind == 12) return TinnitusFunctionIndexParagraf.A;
            if (ind == 13) return TinnitusFunctionIndexParagraf.A;
            if (ind == 14) return TinnitusFunctionIndexParagraf.A;
            // Rows 15 to 17, indices 165 to 197, are R.
            if (ind == 15) return TinnitusFunctionIndexParagraf.R;
            if (ind == 16) return TinnitusFunctionIndexParagraf.R;
            if (ind == 17) return TinnitusFunctionIndexParagraf.R;
            // Q spans four rows, 18 to 21 (indices 198 to 241), the only paragraph with more than
            // three.
            if (ind == 18) return TinnitusFunctionIndexParagraf.Q;
            if (ind == 19) return TinnitusFunctionIndexParagraf.Q;
            if (ind == 20) return TinnitusFunctionIndexParagraf.Q;
            if (ind == 21) return TinnitusFunctionIndexParagraf.Q;
            // Row 22, index 242 onward, begins E.
            if (ind == 22) return TinnitusFunctionIndexParagraf.E;
            // Catches rows 23 and 24 (indices 253 to 274), the last two rows of the 25-row list,
            // as E as well.
            return TinnitusFunctionIndexParagraf.E;
        }

        /// <summary>
        /// Reverse TFI lookup of the line within its paragraph, computed from the same
        /// combined-list row number as GetParagraf.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TinnitusFunctionIndexLine TFIGetLine(this System.Drawing.Rectangle r) {
            // Index 200 gives row 18, mapped to L1, and index 235 gives row 21, Q's L4. As in
            // GetParagraf, a missing rectangle yields row 0 and so L1.
            Int32 ind = listTFI_Line_Selection_PAGE3.ToList().IndexOf(r) / 11;
            // Rows cycle L1, L2, L3 inside each three-line paragraph, so rows 0, 3, 6, 9, 12 and
            // 15 all map to L1.
            if (ind == 0) return TinnitusFunctionIndexLine.L1;
            if (ind == 1) return TinnitusFunctionIndexLine.L2;
            if (ind == 2) return TinnitusFunctionIndexLine.L3;
            // Row 3 is SC's first line, so the cycle restarts at L1.
            if (ind == 3) return TinnitusFunctionIndexLine.L1;
            if (ind == 4) return TinnitusFunctionIndexLine.L2;
            if (ind == 5) return TinnitusFunctionIndexLine.L3;
            if (ind == 6) return TinnitusFunctionIndexLine.L1;
            if (ind == 7) return TinnitusFunctionIndexLine.L2;
            if (ind == 8) return TinnitusFunctionIndexLine.L3;
            if (ind == 9) return TinnitusFunctionIndexLine.L1;
            if (ind == 10) return TinnitusFunctionIndexLine.L2;
            if (ind == 11) return TinnitusFunctionIndexLine.L3;
            if (ind == 12) return TinnitusFunctionIndexLine.L1;
            if (ind == 13) return TinnitusFunctionIndexLine.L2;
            if (ind == 14) return TinnitusFunctionIndexLine.L3;
            if (ind == 15) return TinnitusFunctionIndexLine.L1;
            if (ind == 16) return TinnitusFunctionIndexLine.L2; 
            if (ind == 17) return TinnitusFunctionIndexLine.L3;
            // Q breaks the three-line cycle: rows 18 to 21 map to L1 through L4, which moves E's
            // lines to rows 22, 23 and 24.
            if (ind == 18) return TinnitusFunctionIndexLine.L1;
            if (ind == 19) return TinnitusFunctionIndexLine.L2;
            if (ind == 20) return TinnitusFunctionIndexLine.L3;
            // Row 21 is the only row mapped to L4, matching the Q L4 case of GetRectangle (indices
            // 231 to 241).
            if (ind == 21) return TinnitusFunctionIndexLine.L4;
            // Row 22 restarts the cycle with E's first line.
            if (ind == 22) return TinnitusFunctionIndexLine.L1;
            if (ind == 23) return TinnitusFunctionIndexLine.L2;

            // Falls back to L3, which covers row 24 (indices 264 to 274), the last row of the
            // list.
            return TinnitusFunctionIndexLine.L3;
        }

        /// <summary>
        /// Reverse TFI lookup of the column within a row; with GetParagraf and TFIGetLine it
        /// recovers all three arguments that GetRectangle takes for page All.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TinnitusFunctionIndexPosition GetPosition(this System.Drawing.Rectangle r) {
            // Index modulo 11 is the column 0..10: index 200 gives 2 and index 274 gives 10. A
            // missing rectangle gives -1 % 11 = -1.
            Int32 ind = listTFI_Line_Selection_PAGE3.ToList().IndexOf(r) % 11;
            // The cast takes the column as the enum's underlying value without any range check, so
            // -1 is returned as is. The result lines up with GetRectangle's P0..P10 cases when
            // those members carry the numbers 0 to 10.
            return (TinnitusFunctionIndexPosition)ind;
        }

        /// <summary>
        /// Returns the 11 cells of the row that shares target's Y, taken from the list
        /// GetListFromPage picks. Page2 with Y 625 yields Q's fourth line; a Y that no row of that
        /// list uses, or a page without a list, yields an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Rectangle> GetRectangleWithSameY(this TinnitusFunctionIndexPage p, Rectangle target) {
            // Only Y is compared, so target's X and size do not matter; Where() followed by
            // ToList() returns a new list each call.
            return p.GetListFromPage().Where(Q => Q.Y == target.Y).ToList();
        }

        /// <summary>
        /// Picks the cell list for a page, used by the TFI row filter and the TFI hit test.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Rectangle> GetListFromPage(this TinnitusFunctionIndexPage p)
        {
            // Page1 holds I, SC, C and SL (132 cells). Each branch hands back the static list
            // itself, so changes the caller makes alter every later lookup.
            if (p == TinnitusFunctionIndexPage.Page1) return listTFI_Line_Selection_PAGE1;
            // Page2 holds A, R, Q and E (143 cells), with Y values starting at 55.
            if (p == TinnitusFunctionIndexPage.Page2) return listTFI_Line_Selection_PAGE2;
            // All holds the 275-cell combined list that the reverse lookups also search.
            if (p == TinnitusFunctionIndexPage.All) return listTFI_Line_Selection_PAGE3;
            
            // Any other page value gets a fresh empty list, so hit tests on it find nothing and
            // return the zero rectangle, and adding to it changes no table.
            return new List<Rectangle>();
        }

        /// <summary>
        /// True when any rectangle in the list contains target; an empty list gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean ListContainsPoint(this List<Rectangle> list, Point target)
        {
            // Stops at the first match. Containment follows Rectangle.Contains, so a point on a
            // right or bottom edge is outside: X 272 is not in the cell at X 250 with width 22.
            foreach (var p in list) if (p.Contains(target)) return true;
            return false;
        }
        /// <summary>
        /// Hit test of a point against the cells of a TFI page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rectangle GetRectangleThatContainsPoint(this TinnitusFunctionIndexPage p, Point target) {
            // Passes the page's list to the list overload; for a page without a list that list is
            // empty, so the result is the zero rectangle.
            return GetRectangleThatContainsPoint(p.GetListFromPage(), target);
        }

        /// <summary>
        /// Shared hit test behind the THI and TFI overloads, also callable directly on any list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rectangle GetRectangleThatContainsPoint(this List<Rectangle> list, Point target) {
            // Returns the first containing cell in list order; no two cells of one table overlap,
            // so at most one can match. Point (260, 300) on Page1 lies in Rectangle(250, 292, 22,
            // 25) because 250 <= 260 < 272 and 292 <= 300 < 317.
            foreach (var p in list) if (p.Contains(target)) return p;
            // Miss marker, the same Rectangle(0, 0, 0, 0) that the TFI GetRectangle returns for an
            // unmatched combination.
            return new Rectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// Recognises the miss marker returned by the hit tests and by the TFI GetRectangle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean IsNull(this Rectangle r) {
            // All four fields must be zero, so only Rectangle(0, 0, 0, 0) counts. No table entry
            // has that value, so a real cell is never taken for a miss.
            if (r.X == 0 && r.Y == 0 && r.Width == 0 && r.Height == 0) return true;
            return false;
        }
        #endregion
    }
}
