/*
 * Checks the smaller ribbon controls against the host's system variables and the active document.
 * It covers text height through TEXTSIZE and circle smoothness from VIEWRES. It also covers the
 * undo and redo buttons, which an idle poll updates by posting to ZwWpfHelp.m_MsgCenter, and the
 * viewport box that TILEMODE enables.
 */
using System;
using System.Linq;
using ZwRibbonBase;
using ZwSoft.ZwCAD.ApplicationServices;
using Xunit;

namespace GarreBex.Tests
{
    /// <summary>
    /// The text height box, circle smoothness, undo/redo buttons and viewport box.
    /// </summary>
    public class ZwRibbonControlsTests
    {
        [Fact]
        public void TextHeightIsReadAndSetThroughTextsize()
        {
            Drawing.Open();
            ZwFontSizeNet fontSizeNet = new ZwFontSizeNet();

            // TEXTSIZE keeps the full value, but the box shows it rounded to four decimals:
            // 0.123456 reads back as 0.1235.
            fontSizeNet.SetDisplayTextSize("0.123456");
            Assert.Equal(0.123456, Application.GetSystemVariable("TEXTSIZE"));
            Assert.Equal("0.1235", fontSizeNet.GetDisplayTextSize());
            fontSizeNet.SetDisplayTextSize("2.50");
            // Trailing zeros are dropped: 2.50 reads back as 2.5.
            Assert.Equal("2.5", fontSizeNet.GetDisplayTextSize());
            // Text that isn't a number throws FormatException and leaves the height at 2.5.
            Assert.Throws<FormatException>(() => fontSizeNet.SetDisplayTextSize("tall"));
            Assert.Equal("2.5", fontSizeNet.GetDisplayTextSize());
        }

        [Fact]
        public void CircleSmoothnessIsTheHostsValue()
        {
            // This test opens no drawing, so the reading rests on the system variable alone.
            Application.SetSystemVariable("VIEWRES", 500);
            Assert.Equal(500, new ZwCirclSideNet().GetCurCircleSide());
        }

        [Fact]
        public void IdlePollSendsAMessageOnlyWhenAvailabilityChanges()
        {
            Document doc = Drawing.Open();
            doc.UndoCommands.Add(new MgdUndoCommandInfo { CommandName = "LINE" });
            ZwRedoUndoNet redoUndoNet = new ZwRedoUndoNet();
            // Both flags start false and the message list is cleared. The undo entry added above
            // is then a change the next poll must report, and only this test's messages are
            // counted.
            redoUndoNet.SetUndoEnabled(false);
            redoUndoNet.SetRedoEnabled(false);
            ZwWpfHelp.m_MsgCenter.SentMessages.Clear();

            ZwRedoUndoNet.RedoUndo_Idle();
            object[] message = Assert.Single(ZwWpfHelp.m_MsgCenter.SentMessages);
            // Each message keeps its five arguments; Skip(2).Take(2) picks the type and first
            // parameter, here UndoEnables with true.
            Assert.Equal(new object[] { MsgType.UndoEnables, true }, message.Skip(2).Take(2));

            redoUndoNet.SetUndoEnabled(true);
            // The flag already matches what the poll finds, so no second message is sent.
            ZwRedoUndoNet.RedoUndo_Idle();
            Assert.Single(ZwWpfHelp.m_MsgCenter.SentMessages);

            // A redo entry makes redo available, so the next poll adds a second message,
            // RedoEnables with true.
            doc.RedoCommands.Add(new MgdUndoCommandInfo { CommandName = "ERASE" });
            ZwRedoUndoNet.RedoUndo_Idle();
            Assert.Equal(new object[] { MsgType.RedoEnables, true }, ZwWpfHelp.m_MsgCenter.SentMessages[1].Skip(2).Take(2));
            Assert.Equal("LINE", Assert.Single(redoUndoNet.GetUndoHistory()).CommandName);
            Assert.Equal("ERASE", Assert.Single(redoUndoNet.GetRedoHistory()).CommandName);
        }

        [Fact]
        public void ViewportBoxIsEnabledOnlyInModelSpace()
        {
            Drawing.Open();
            ZwViewportNet viewportNet = new ZwViewportNet();

            // TILEMODE 1 is model space and 0 is paper space; only model space enables the box.
            Application.SetSystemVariable("TILEMODE", 1);
            Assert.True(viewportNet.EnableofVpBox());
            Application.SetSystemVariable("TILEMODE", 0);
            Assert.False(viewportNet.EnableofVpBox());
            // With no active document the box stays disabled even with TILEMODE 1.
            Application.DocumentManager.MdiActiveDocument = null;
            Application.SetSystemVariable("TILEMODE", 1);
            Assert.False(viewportNet.EnableofVpBox());
        }
    }
}
