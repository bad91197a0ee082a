/*
 * Checks library classes the component does not reach, such as rounding, free-number allocation,
 * integer rectangles, a font table reader, design groups, zoom settings, operator ordering and
 * StreamIO serialisation. Each test builds its inputs in memory or as temp path names and calls
 * the class directly, so no test depends on another or on a layout file. The binary StreamIO test
 * uses OtherAssemblyBinder to write type names under another assembly name and then reads them
 * back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using KeyBoLib.FontInfo;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Sort.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Functions;
using Xunit;

namespace TELRIVIA.MLWebComponent.Tests
{
    /// <summary>
    /// J17: the library classes that the component does not reach.
    /// </summary>
    public class LibraryTests
    {
        /// <summary>
        /// The second argument picks the digit: 0 for units, 2 for hundredths, -1 for tens, -2 for
        /// hundreds. Any remainder moves the value away from zero, so 1.231 at 2 gives 1.24 and
        /// -1,201 at -2 gives -1300. With 1 as the third argument, 1.2 at 2 gives 1.20. A
        /// non-number, a non-integer offset or a third argument of 2 makes Run fail.
        /// </summary>
        [Theory]
        [InlineData("1.2", "0", null, "2")]
        [InlineData("-1.2", "0", null, "-2")]
        [InlineData("1.231", "2", null, "1.24")]
        [InlineData("-1.231", "2", "1", "-1.24")]
        [InlineData("1.2", "2", "1", "1.20")]
        [InlineData("123", "-1", null, "130")]
        [InlineData("-1,201", "-2", "0", "-1300")]
        [InlineData("abc", "0", null, null)]
        [InlineData("1", "x", null, null)]
        [InlineData("1", "0", "2", null)]
        public void RoundUp_RoundsAwayFromZeroAtTheDigit_AndRefusesBadArguments(string sValue, string sOffset, string sFormat, string sExpected)
        {
            var oArguments = new List<string> { sValue, sOffset };
            if (sFormat != null) oArguments.Add(sFormat);
            string sOut;
            // Run returns true only for the accepted cases, and the output is empty whenever it
            // returns false.
            Assert.Equal(sExpected != null, new RoundUp().Run(oArguments, out sOut));
            Assert.Equal(sExpected ?? "", sOut);
        }

        [Fact]
        public void LibNumber_GetNewNumber_TakesTheFirstFreeNumber_OrWrapsAfterTheLastOne()
        {
            int nNumber;
            // The 3 in the last array keeps 3 from being chosen, so with 1, 2 and 4 taken, the
            // first number in 1 to 10 is 5. With 1 and 2 taken in the range 1 to 2, nothing is
            // free and the call returns false.
            Assert.True(LibNumber<int>.GetNewNumber(new List<int> { 1, 2, 4 }, out nNumber, 1, 10, new[] { 3 }));
            Assert.Equal(5, nNumber);
            Assert.False(LibNumber<int>.GetNewNumber(new List<int> { 1, 2 }, out nNumber, 1, 2));
            // In this overload, with 3 as the fourth argument, the search starts after 3 and wraps
            // at 4. With 2 and 3 taken it gives 4; with 2, 3 and 4 taken it wraps round to 1.
            Assert.True(LibNumber<int>.GetNewNumber(new List<int> { 2, 3 }, 1, 4, 3, null, out nNumber));
            Assert.Equal(4, nNumber);
            Assert.True(LibNumber<int>.GetNewNumber(new List<int> { 2, 3, 4 }, 1, 4, 3, null, out nNumber));
            Assert.Equal(1, nNumber);
            // MakeInt32 with LoWord first and HiWord second rebuilds the original value.
            Assert.Equal(0x12345678, LibNumber<int>.MakeInt32(LibNumber<int>.LoWord(0x12345678), LibNumber<int>.HiWord(0x12345678)));
        }

        /// <summary>
        /// Rectangles are x, y, width, height, and ToString prints them in that order. Rectangles
        /// that only touch at an edge give a zero-width result, while a gap gives an empty
        /// rectangle.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 10, 10, 5, 5, 10, 10, "5,5,5,5")]
        [InlineData(0, 0, 10, 10, 10, 0, 5, 5, "10,0,0,5")]
        [InlineData(0, 0, 10, 10, 11, 0, 5, 5, null)]
        public void IntRect_Intersect_GivesTheCommonArea_OrAnEmptyRect(int x1, int y1, int w1, int h1, int x2, int y2, int w2, int h2, string sExpected)
        {
            IntRect oRect = IntRect.Intersect(new IntRect(x1, y1, w1, h1), new IntRect(x2, y2, w2, h2));
            Assert.Equal(sExpected == null, oRect.IsEmpty);
            if (sExpected != null) Assert.Equal(sExpected, oRect.ToString());
        }

        [Fact]
        public void IntRect_CornersVectorsUnionAndRounding()
        {
            // From two corners in either order, the rectangle starts at the smaller coordinates:
            // (5,8) and (2,3) give 2,3,3,5. A negative vector X moves the start left, so (10,10)
            // plus (-4,6) gives 6,10,4,6.
            Assert.Equal("2,3,3,5", new IntRect(new IntPoint(5, 8), new IntPoint(2, 3)).ToString());
            Assert.Equal("6,10,4,6", new IntRect(new IntPoint(10, 10), new IntVector { X = -4, Y = 6 }).ToString());
            var oRect = new IntRect(0, 0, 10, 10);
            // Contains counts the far corner (10,10) as inside, but a rectangle reaching x 11 is
            // not contained.
            Assert.True(oRect.Contains(new IntPoint(10, 10)));
            Assert.False(oRect.Contains(new IntRect(5, 5, 6, 1)));
            Assert.Equal(new IntPoint(5, 5).X, oRect.Center.X);
            // Union grows the rectangle to cover both: x from -5 to 10 and y from 0 to 22 give
            // -5,0,15,22.
            oRect.Union(new IntRect(-5, 2, 3, 20));
            Assert.Equal("-5,0,15,22", oRect.ToString());
            IntRect oEmpty = IntRect.Empty;
            // Union of an empty rectangle with a point gives a zero-size rectangle at that point.
            oEmpty.Union(new IntPoint(3, 4));
            Assert.Equal("3,4,0,0", oEmpty.ToString());
            Assert.True(IntRect.Intersect(IntRect.Empty, oRect).IsEmpty);
            // The two unit squares do not meet, so their intersection is empty and the union
            // leaves the rectangle unchanged.
            oRect.Union(IntRect.Intersect(new IntRect(0, 0, 1, 1), new IntRect(3, 3, 1, 1)));
            Assert.Equal("-5,0,15,22", oRect.ToString());
            // The flag picks outward or inward rounding of the double bounds: 0.5 to 1.5 grows to
            // 0 to 2 with true and shrinks to 1 to 1 with false.
            Assert.Equal("0,0,2,2", new IntRect(0.5, 0.5, 1.0, 1.0, true).ToString());
            Assert.Equal("1,1,0,0", new IntRect(0.5, 0.5, 1.0, 1.0, false).ToString());
        }

        /// <summary>
        /// A GSUB single substitution subtable at offset 4 of the data, its coverage table after it.
        /// </summary>
        [Theory]
        [InlineData(new ushort[] { 1, 6, 2 }, new ushort[] { 1, 2, 10, 65535 }, "10=12,65535=1")]
        [InlineData(new ushort[] { 2, 12, 3, 20, 21, 22 }, new ushort[] { 2, 1, 5, 7, 0 }, "5=20,6=21,7=22")]
        [InlineData(new ushort[] { 2, 10, 2, 20, 21 }, new ushort[] { 1, 3, 8, 9, 12 }, "8=20,9=21")]
        [InlineData(new ushort[] { 3, 4 }, new ushort[] { 1, 1, 8 }, "")]
        public void SingleSubstitutionSubtable_ReadsBothFormatsWithEitherCoverageFormat(ushort[] anSubtable, ushort[] anCoverage, string sExpected)
        {
            // Two 0xFFFF words fill the first four bytes so the subtable starts at offset 4, and
            // each value is written high byte first, as OpenType data is stored.
            var oData = new MemoryStream();
            foreach (ushort n in new ushort[] { 0xFFFF, 0xFFFF }.Concat(anSubtable).Concat(anCoverage))
            {
                oData.WriteByte((byte)(n >> 8));
                oData.WriteByte((byte)n);
            }
            var oSubtable = new SingleSubstitutionSubtable();
            // The 99=99 entry is added before reading, so the expected strings show that Read
            // drops earlier entries. Format 3 yields none. In the third case the coverage lists
            // three glyphs but only two substitutes, so glyph 12 gets none.
            oSubtable.Substitutions[99] = 99;
            oSubtable.Read(new FontDataReader(oData), 4);
            // Format 1 adds the delta to each covered glyph, wrapping at 65536, so 65535 + 2 gives
            // 1. Format 2 pairs the covered glyphs, here the range 5 to 7, with the substitutes in
            // order.
            Assert.Equal(sExpected, string.Join(",", oSubtable.Substitutions.OrderBy(o => o.Key).Select(o => o.Key + "=" + o.Value)));
        }

        [Fact]
        public void ArrayOfDesignGroup_NestsGroupsAndCopiesThemUnderNewIDs()
        {
            var oGroups = new ArrayOfDesignGroup();
            // Groups are numbered from 1. The second call shares b with the first group and makes
            // group 2 hold group 1 as a child.
            int nFirst = oGroups.CreateGroup(new ArrayOfDesignItem { "a", "b" });
            int nSecond = oGroups.CreateGroup(new ArrayOfDesignItem { "b", "c", "c" });
            Assert.Equal(new[] { 1, 2 }, new[] { nFirst, nSecond });
            Assert.Equal(new[] { 1 }, oGroups.Single(o => o.GroupID == 2).Groups);
            // GetRootGroupId walks up to the outermost group, and GetGroupAllIDs lists from that
            // root down, so group 1 gives 2 then 1. GetGroupAllItems gives the root's c before the
            // child's a and b, each item once.
            Assert.Equal(2, oGroups.GetRootGroupId(1));
            Assert.Equal(new[] { 2, 1 }, oGroups.GetGroupAllIDs(1));
            Assert.Equal(new[] { "c", "a", "b" }, oGroups.GetGroupAllItems(1));

            // Copy gives the copies the next free IDs, 3 and 4, keeps the nesting between them,
            // and leaves the source groups unchanged.
            ArrayOfDesignGroup oCopy = oGroups.Copy(oGroups);
            Assert.Equal(new[] { 3, 4 }, oCopy.Select(o => o.GroupID));
            Assert.Equal(new[] { 3 }, oCopy.Single(o => o.GroupID == 4).Groups);
            Assert.Equal(new[] { 1 }, oGroups.Single(o => o.GroupID == 2).Groups);

            int nEvents = 0;
            // Adding the copied collection with true raises CollectionChanged once for both
            // groups.
            oGroups.CollectionChanged += (s, e) => nEvents++;
            oGroups.Add(oCopy, true);
            Assert.Equal(1, nEvents);
            // The added copies keep their nesting, so group 3 reaches the same items as group 1.
            Assert.Equal(new[] { "c", "a", "b" }, oGroups.GetGroupAllItems(3));
        }

        /// <summary>
        /// An AI's variable whose number is unchanged and that copies no other variable keeps its
        /// child number; the AI's own variable, at child 0, gets the first free one.
        /// </summary>
        [Fact]
        public void ArrayOfEditAIItem_SetVariableNumber_KeepsTheChildNumbersAndGivesFreeOnes()
        {
            var oItem = new EditAIItem
            {
                ValueType = TELRIVIA.MLV5.Common.Variable.EnumAIValueType.Variable,
                AISetting = new VariableItem { Number = new VariableNumber { Number = 2 } },
                Variable = new VariableItem { Number = new VariableNumber { Number = 2, Child = 1 } },
                OrgDataVariable = new VariableItem { Number = new VariableNumber { Number = 2, Child = 1 } },
            };
            // Child 1 is held by the variable, so the AI setting's child 0 becomes 2. Both take
            // number 7, the call returns true, and OriginalVariableNumber is cleared.
            Assert.True(new ArrayOfEditAIItem { oItem }.SetVariableNumber(new VariableNumber { Number = 7 }));
            Assert.Equal(new[] { 7, 2, 7, 1 }, new[] { oItem.AISetting.Number.Number, oItem.AISetting.Number.Child, oItem.Variable.Number.Number, oItem.Variable.Number.Child });
            Assert.Null(oItem.Variable.OriginalVariableNumber);
        }

        [Theory]
        [InlineData(100, 3, 0, 130)]
        [InlineData(495, 1, 0, 500)]
        [InlineData(500, 1, 0, 500)]
        [InlineData(55, 0, 2, 50)]
        [InlineData(50, 0, 1, 50)]
        public void DisplaySettings_ZoomsInStepsOfTenWithinFiftyToFiveHundred(int nStart, int nUps, int nDowns, int nExpected)
        {
            var oSettings = new DisplaySettings();
            // SetZoomRatio with false turns AdjustScreen on. A step that changes the ratio turns
            // it off, while a step that is stopped at a limit leaves it on. Steps are 10 and the
            // ratio stays within 50 to 500, so 495 up gives 500 and 55 down twice ends at 50.
            oSettings.SetZoomRatio(nStart, false);
            Assert.True(oSettings.AdjustScreen);
            for (int i = 0; i < nUps; i++) oSettings.ZoomUp();
            for (int i = 0; i < nDowns; i++) oSettings.ZoomDown();
            Assert.Equal(nExpected, oSettings.ZoomRatio);
            Assert.Equal(nUps + nDowns > 0 && nStart != nExpected, !oSettings.AdjustScreen);
        }

        [Fact]
        public void DisplaySettings_ClampsTheRatioAndTurnsTheSheetAngle()
        {
            // A ZoomRatio above 500 is stored as 500, so CanZoomUp is false; a Rotation90 sheet
            // gives a SheetAngle of 270.
            var oSettings = new DisplaySettings { ZoomRatio = 900, SheetRotation = TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation90 };
            Assert.Equal(500, oSettings.ZoomRatio);
            Assert.False(oSettings.CanZoomUp);
            Assert.Equal(270, oSettings.SheetAngle);
        }

        [Fact]
        public void MLCalculateOperator_OrdersByTokenThenPrecedence()
        {
            var oOperators = new List<MLCalculateOperator>
            {
                new MLCalculateOperator { Token = "+", PrecedenceLevel = EnumPrecedence.Low },
                new MLCalculateOperator { Token = "*", PrecedenceLevel = EnumPrecedence.High },
                new MLCalculateOperator { Token = "(", PrecedenceLevel = EnumPrecedence.Highest },
                new MLCalculateOperator { Token = "*", PrecedenceLevel = EnumPrecedence.Low },
            };
            // Compare orders by token first, ( then * then +, and then by precedence within a
            // token, Low before High, as the two * entries show.
            oOperators.Sort(new MLCalculateOperator().Compare);
            Assert.Equal(new[] { "(Highest", "*Low", "*High", "+Low" }, oOperators.Select(o => o.Token + o.PrecedenceLevel));
        }

        [Theory]
        [InlineData(FileFormat.Binary)]
        [InlineData(FileFormat.Xml)]
        public void StreamIO_WritesAndReadsBackATaxTable(FileFormat eFormat)
        {
            // The second item keeps IsEnabled at its default, which reads back as False, and 10.5m
            // checks that the decimal fraction survives both formats.
            var oTaxes = new ArrayOfTaxInfo { new TaxInfo { IsEnabled = true, TaxRate = 8 }, new TaxInfo { TaxRate = 10.5m } };
            var oStream = new MemoryStream();
            new StreamIO(oStream, typeof(ArrayOfTaxInfo), eFormat).Serialize(oTaxes);
            // The stream is rewound so a second StreamIO on the same stream reads what the first
            // wrote.
            oStream.Position = 0;
            var oRead = (ArrayOfTaxInfo)new StreamIO(oStream, typeof(ArrayOfTaxInfo), eFormat).Deserialize();
            Assert.Equal(new[] { "True8", "False10.5" }, oRead.Select(o => o.IsEnabled.ToString() + o.TaxRate));
        }

        /// <summary>
        /// Written by another assembly built from the common sources, read as this one's types.
        /// </summary>
        [Fact]
        public void StreamIO_BinaryReadsTypesThatAnotherCommonSourceAssemblyWrote()
        {
            var oStream = new MemoryStream();
            // The binder writes this assembly's types under the name OtherCommonApp, and the
            // assertion proves that name is in the stream. StreamIO still reads the data back as
            // this assembly's TaxInfo.
            new BinaryFormatter { Binder = new OtherAssemblyBinder() }.Serialize(oStream, new ArrayOfTaxInfo { new TaxInfo { TaxRate = 8 } });
            Assert.Contains("OtherCommonApp", System.Text.Encoding.UTF8.GetString(oStream.ToArray()));
            oStream.Position = 0;
            var oRead = (ArrayOfTaxInfo)new StreamIO(oStream, typeof(ArrayOfTaxInfo), FileFormat.Binary).Deserialize();
            Assert.Equal(8, oRead.Single().TaxRate);
        }

        private class OtherAssemblyBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Types from the assembly holding TaxInfo are written as OtherCommonApp. The name is
            /// also replaced inside type names that embed the assembly name, such as generic
            /// arguments. Types from other assemblies keep their names.
            /// </summary>
            public override void BindToName(Type oType, out string sAssemblyName, out string sTypeName)
            {
                string sOwn = typeof(TaxInfo).Assembly.FullName;
                sAssemblyName = oType.Assembly.FullName == sOwn ? "OtherCommonApp" : oType.Assembly.FullName;
                sTypeName = oType.FullName.Replace(sOwn, "OtherCommonApp");
            }

            /// <summary>
            /// Returning null leaves type lookup to the formatter's default; this binder is only
            /// used for writing here.
            /// </summary>
            public override Type BindToType(string sAssemblyName, string sTypeName)
            {
                return null;
            }
        }

        [Fact]
        public void ArrayOfLayoutInfo_FindsTheLayoutByFileNotByText()
        {
            // The relative name is resolved against the base layout's folder, and relative entries
            // are resolved the same way. Full paths are compared without case, so sub/../A.MLLAYX
            // matches a.mllayx, and c.mllayx matches nothing.
            string sBase = Path.Combine(Path.GetTempPath(), "sort", "base.mllayx");
            var oLayouts = new ArrayOfLayoutInfo
            {
                new LayoutInfo { FileName = "a.mllayx" },
                new LayoutInfo { FileName = Path.Combine(Path.GetTempPath(), "sort", "sub", "b.mllayx") },
            };
            Assert.Same(oLayouts[0], oLayouts.GetLayoutInfo(sBase, Path.Combine("sub", "..", "A.MLLAYX")));
            Assert.Same(oLayouts[1], oLayouts.GetLayoutInfo(sBase, Path.Combine("sub", "b.mllayx")));
            Assert.Null(oLayouts.GetLayoutInfo(sBase, "c.mllayx"));
        }

        [Theory]
        [InlineData("<CodeMin{0}>20</CodeMin><CodeMax{0}>7E</CodeMax>", "20_7e")]
        [InlineData("<CodeMin{0}>41</CodeMin><CodeMax{0}>4142</CodeMax>", "41")]
        [InlineData("<CodeMin{0}>41</CodeMin>", "")]
        public void SymbolCode_ReadsItsCodeRangeAndWritesItAsParameterText(string sRange, string sParameterText)
        {
            // {0} puts the symbol list namespace on each element, and the codes are hex. A full
            // range is written as min_max in lower case. A max of 4142 gives just the min, and a
            // missing max gives empty text.
            var oSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TELRIVIA.MLV5.Common.Printer.SymbolCode));
            var oCode = (TELRIVIA.MLV5.Common.Printer.SymbolCode)oSerializer.Deserialize(new StringReader(
                "<SymbolCode>" + string.Format(sRange, " xmlns=\"http://www.telrivia.co.jp/MLV5/SymbolListSchema\"") + "</SymbolCode>"));
            Assert.Equal(sParameterText, oCode.ParameterText);
        }
    }
}
