/*
 * Checks the ribbon's text style control: building the style list, choosing the style to display
 * from the pickfirst selection, applying a style to selected text objects, and setting the default
 * style. The tests build styles and objects in a fresh drawing and select them through
 * Drawing.Select. They read results back from the objects' own properties and from
 * Database.Textstyle.
 */
using System;
using System.Linq;
using ZwRibbonBase;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using Xunit;

namespace GarreBex.Tests
{
    public class ZwTextStyleNetTests
    {
        [Fact]
        public void StyleListLeavesOutDependentStylesAndFreesTheBitmapsOfTheLastList()
        {
            Document doc = Drawing.Open();
            // A name with a bar marks a dependent style, which the list must leave out; the new
            // drawing's own Standard style is expected first.
            doc.Database.Add(new TextStyleTableRecord { Name = "Site|Titles" });
            doc.Database.Add(new TextStyleTableRecord { Name = "Notes" });
            ZwTextStyleNet textStyleNet = new ZwTextStyleNet();

            FontMetaInfo[] first = textStyleNet.GetAllTextStylesFromDb().ToArray();
            Assert.Equal(new[] { "Standard", "Notes" }, first.Select(info => info.sName));
            // Each entry of the list carries a bitmap handle.
            Assert.All(first, info => Assert.NotEqual(IntPtr.Zero, info.bmpHandle));

            // Building the list again frees the previous list's bitmaps, so the first list's
            // entries now hold IntPtr.Zero. A caller must not keep using handles from a list once
            // a new one is asked for.
            Assert.Equal(2, textStyleNet.GetAllTextStylesFromDb().Count);
            Assert.All(first, info => Assert.Equal(IntPtr.Zero, info.bmpHandle));
        }

        [Fact]
        public void DisplayedStyleIsTheSelectionsCommonStyleElseTheDefault()
        {
            Document doc = Drawing.Open();
            ObjectId notes = doc.Database.Add(new TextStyleTableRecord { Name = "Notes" });
            ObjectId text = doc.Database.Add(new DBText { TextStyle = notes });
            // The MLeader's style is set only on its MLeaderText, and that is enough for it to
            // match the text's style.
            ObjectId mleader = doc.Database.Add(new MLeader { MLeaderText = new MText { TextStyle = notes } });
            ZwTextStyleNet textStyleNet = new ZwTextStyleNet();

            // With nothing selected, the default style is shown, Standard in a new drawing.
            Assert.Equal("Standard", textStyleNet.GetDisplayTextStyle().sName);
            Drawing.Select(doc, text, mleader);
            Assert.Equal("Notes", textStyleNet.GetDisplayTextStyle().sName);
            Assert.False(textStyleNet.ObjectWithNoTextSelected);

            // Two different styles among text objects give an entry with a null ObjectId, while
            // ObjectWithNoTextSelected stays false.
            Drawing.Select(doc, text, doc.Database.Add(new MText { TextStyle = doc.Database.Textstyle }));
            Assert.Null(textStyleNet.GetDisplayTextStyle().ObjectId);
            Assert.False(textStyleNet.ObjectWithNoTextSelected);

            // A Viewport has no text, so the flag turns true and again no common style is shown.
            Drawing.Select(doc, text, doc.Database.Add(new Viewport()));
            Assert.Null(textStyleNet.GetDisplayTextStyle().ObjectId);
            Assert.True(textStyleNet.ObjectWithNoTextSelected);
        }

        [Fact]
        public void ApplyingAStyleChangesEveryTextObjectOfTheSelectionNotOnALockedLayer()
        {
            Document doc = Drawing.Open();
            // Titles carries a height, width factor, oblique angle, flag bits and annotative
            // state, so the test can see each one copied onto the objects. FlagBits 2 shows up
            // below as mirroring in X but not Y.
            TextStyleTableRecord titles = new TextStyleTableRecord { Name = "Titles", TextSize = 5, XScale = 0.8, ObliquingAngle = 0.2, FlagBits = 2, Annotative = AnnotativeStates.True };
            ObjectId titlesId = doc.Database.Add(titles);
            ObjectId standard = doc.Database.Textstyle;
            DBText text = new DBText { TextStyle = standard, Height = 1 };
            MText mtext = new MText { TextStyle = standard, TextHeight = 1 };
            Leader leader = new Leader { Dimtxsty = standard };
            Dimension dimension = new Dimension { Dimtxsty = standard };
            MLeader mleader = new MLeader { TextStyleId = standard, MLeaderText = new MText { TextStyle = standard } };
            DBText locked = new DBText { TextStyle = standard, LayerId = Drawing.AddLayer(doc, "Locked", true) };
            // All six objects are added and selected at once; locked sits on a locked layer.
            Drawing.Select(doc, new DBObject[] { text, mtext, leader, dimension, mleader, locked }.Select(doc.Database.Add).ToArray());

            new ZwTextStyleNet().SetTextStyleIdOfSelectedObjects(titlesId);

            // Six style references change, among them the MLeader's own style and its MText's
            // style, and the Leader and Dimension through Dimtxsty. The text on the locked layer
            // keeps Standard.
            Assert.Equal(new[] { titlesId, titlesId, titlesId, titlesId, titlesId, titlesId, standard },
                new[] { text.TextStyle, mtext.TextStyle, leader.Dimtxsty, dimension.Dimtxsty, mleader.TextStyleId, mleader.MLeaderText.TextStyle, locked.TextStyle });
            // The DBText takes height 5, width factor 0.8 and oblique 0.2 from the style, and the
            // MText takes height 5.
            Assert.Equal(new[] { 5, 0.8, 0.2, 5 }, new[] { text.Height, text.WidthFactor, text.Oblique, mtext.TextHeight });
            Assert.True(text.IsMirroredInX);
            Assert.False(text.IsMirroredInY);
            Assert.Equal(AnnotativeStates.True, text.Annotative);
            Assert.Equal(AnnotativeStates.True, mtext.Annotative);

            // A style height of 0 means no fixed height, so applying it leaves the text's height
            // at 1.
            titles.TextSize = 0;
            text.Height = 1;
            Drawing.Select(doc, text.ObjectId);
            new ZwTextStyleNet().SetTextStyleIdOfSelectedObjects(titlesId);
            Assert.Equal(1, text.Height);
        }

        [Fact]
        public void ApplyingAStyleWithNothingSelectedChangesNothing()
        {
            Document doc = Drawing.Open();
            DBText text = new DBText { TextStyle = doc.Database.Textstyle };
            doc.Database.Add(text);

            // With an empty pickfirst set, applying a style changes no object.
            new ZwTextStyleNet().SetTextStyleIdOfSelectedObjects(doc.Database.Add(new TextStyleTableRecord { Name = "Notes" }));
            Assert.Equal(doc.Database.Textstyle, text.TextStyle);
        }

        [Fact]
        public void DefaultStyleIsSetOnlyWhileNothingIsSelected()
        {
            Document doc = Drawing.Open();
            ObjectId notes = doc.Database.Add(new TextStyleTableRecord { Name = "Notes" });
            ObjectId titles = doc.Database.Add(new TextStyleTableRecord { Name = "Titles" });
            ZwTextStyleNet textStyleNet = new ZwTextStyleNet();

            textStyleNet.SetDefaultTextStyleId(notes);
            Assert.Equal(notes, textStyleNet.GetDefaultTextStyleId());
            Drawing.Select(doc, doc.Database.Add(new DBText()));
            // Once a text is selected, this call leaves Database.Textstyle at Notes; the default
            // changes only while the pickfirst set is empty.
            textStyleNet.SetDefaultTextStyleId(titles);
            Assert.Equal(notes, doc.Database.Textstyle);
        }
    }
}
