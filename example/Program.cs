/*
 * Builds one drawing, makes it the active document, and then drives each GarreBex class against it
 * in a fixed order. Every job is wrapped by Show, so a job that throws prints its exception and
 * the next job still runs. The jobs share state through the active document, the global
 * system-variable table and the pickfirst selection, which Main resets before each job that reads
 * it. Later jobs see earlier changes: the Walls layer is made current and then locked, and Notes
 * becomes the default style before the text height cache is read.
 */
using System;
using System.Linq;
using ZwRibbonBase;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;

namespace GarreBex
{
    /// <summary>
    /// Does the ribbon's part: opens a small drawing in the stand-in host, then creates each class
    /// of GarreBex and calls each of its jobs once, printing what comes back. A job that needs WPF
    /// prints its load error instead, as Mono has no WPF.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Document doc = new Document();
            // The classes under test find the drawing through MdiActiveDocument, so it must be set
            // before any of them runs. While it is null, the ZwDocNet helpers answer null or false
            // and ExecuteCommand sends nothing.
            Application.DocumentManager.MdiActiveDocument = doc;
            Database db = doc.Database;
            // Index 1 is the second entry of the colour table, so Walls shows as red; the other
            // layers keep the default index 7, which is white.
            ObjectId walls = db.Add(new LayerTableRecord { Name = "Walls", Color = Color.FromColorIndex(ColorMethod.ByAci, 1) });
            ObjectId locked = db.Add(new LayerTableRecord { Name = "Locked", IsLocked = true });
            ObjectId off = db.Add(new LayerTableRecord { Name = "Off", IsOff = true });
            ObjectId titles = db.Add(new TextStyleTableRecord { Name = "Titles", TextSize = 5, XScale = 1 });
            // Notes has TextSize 0, which marks a style with no fixed height, and keeps its last
            // height in PriorSize instead.
            ObjectId notes = db.Add(new TextStyleTableRecord { Name = "Notes", PriorSize = 2, XScale = 1 });
            // The bar in the name makes IsDependent true, as it is for a record that comes from an
            // external reference.
            db.Add(new TextStyleTableRecord { Name = "Site|Labels", TextSize = 1, XScale = 1 });
            DBText text = new DBText { LayerId = walls, TextStyle = notes, Height = 2 };
            // No layer is given, so Add puts the mtext on the current layer, which is still "0" at
            // this point.
            MText mtext = new MText { TextStyle = db.Textstyle, TextHeight = 2.5 };
            // Because the dimension sits on the locked layer, opening it for write throws
            // eOnLockedLayer unless forceOpenOnLockedLayer is set.
            Dimension dimension = new Dimension { LayerId = locked, Dimtxsty = db.Textstyle };
            // The order fixes the indexes used below: 0 is the text, 1 the mtext, 2 the dimension
            // and 3 the viewport.
            ObjectId[] entities = { db.Add(text), db.Add(mtext), db.Add(dimension), db.Add(new Viewport { LayerId = off }) };
            db.Add(new UcsTableRecord { Name = "Survey" });
            db.Add(new ViewTableRecord { Name = "Plan" });
            db.Add(new ViewTableRecord { Name = "Sheet", IsPaperspaceView = true });
            Application.SetSystemVariable("TEXTSIZE", 2.5);
            // SetSystemVariable converts the value to the type already stored, so the int 1 is
            // kept as a short, as WORLDUCS is below; an unknown name throws eInvalidInput.
            Application.SetSystemVariable("TILEMODE", 1);
            Application.SetSystemVariable("UCSNAME", "Survey");
            Application.SetSystemVariable("WORLDUCS", 0);
            // Only the undo list gets an entry; the redo list stays empty.
            doc.UndoCommands.Add(new MgdUndoCommandInfo { CommandName = "LINE" });

            Console.WriteLine("Layers");
            ZwLayerNet layerNet = new ZwLayerNet();
            Show("drop-down list", () => string.Join(", ", layerNet.GetAllLayersFromDb().Select(info => info.LayerName)));
            Show("displayed layer id", () => NameOf(layerNet.GetDisplayLayerId()));
            Show("displayed layer", () => layerNet.GetDisplayLayerInfo().LayerName);
            Show("current layer", () => layerNet.GetCurrentLayer().LayerName);
            Show("make Walls current", () => layerNet.SetLayer(new LayerInfo { ObjectId = walls }) + ", current layer " + NameOf(db.Clayer));
            // Selects only the mtext, so that the second SetLayer call has a pickfirst selection
            // to act on.
            doc.Editor.SetImpliedSelection(new[] { entities[1] });
            Show("move the selected mtext to Walls", () => layerNet.SetLayer(new LayerInfo { ObjectId = walls }) + ", mtext on " + NameOf(mtext.LayerId));
            Show("lock Walls", () => layerNet.ModifyLayer(new LayerInfo { ObjectId = walls, nIndex = 2, IsLocked = true }));

            Console.WriteLine("Text styles");
            ZwTextStyleNet textStyleNet = new ZwTextStyleNet();
            // Clears the selection left over from the layer jobs before the text style jobs read
            // it.
            doc.Editor.SetImpliedSelection(new ObjectId[0]);
            Show("list", () => string.Join(", ", textStyleNet.GetAllTextStylesFromDb().Select(info => info.sName)));
            Show("displayed style", () => textStyleNet.GetDisplayTextStyle().sName);
            // Take(3) picks the text, mtext and dimension and leaves out the viewport.
            doc.Editor.SetImpliedSelection(entities.Take(3).ToArray());
            Show("apply Titles to the text, mtext and dimension", () =>
            {
                textStyleNet.SetTextStyleIdOfSelectedObjects(titles);
                return string.Format("text {0} {1}, mtext {2} {3}, dimension (locked) {4}", NameOf(text.TextStyle), text.Height, NameOf(mtext.TextStyle), mtext.TextHeight, NameOf(dimension.Dimtxsty));
            });
            // Cleared again so that SetDefaultTextStyleId does not see the three entities that are
            // still selected.
            doc.Editor.SetImpliedSelection(new ObjectId[0]);
            Show("set default style Notes", () =>
            {
                textStyleNet.SetDefaultTextStyleId(notes);
                return NameOf(textStyleNet.GetDefaultTextStyleId());
            });
            Show("text height cache", () =>
            {
                ZwTextStyleNet.textSizeManger.updateFromCurrentDb();
                double fontSize;
                // Lists every style in table order, with Standard first since the Database
                // constructor adds it, and prints "none" for each id where GetFontSize answers
                // false.
                return string.Join(", ", ((TextStyleTable)db.TextStyleTableId.Open(OpenMode.ForRead)).Select(id => NameOf(id) + " " + (ZwTextStyleNet.textSizeManger.GetFontSize(id, out fontSize) ? fontSize.ToString() : "none")));
            });

            Console.WriteLine("Text height");
            ZwFontSizeNet fontSizeNet = new ZwFontSizeNet();
            Show("TEXTSIZE", () => fontSizeNet.GetDisplayTextSize());
            Show("set to 3.75", () =>
            {
                fontSizeNet.SetDisplayTextSize("3.75");
                return fontSizeNet.GetDisplayTextSize();
            });

            Console.WriteLine("Circle smoothness");
            Show("value", () => new ZwCirclSideNet().GetCurCircleSide());

            Console.WriteLine("Undo/redo");
            ZwRedoUndoNet redoUndoNet = new ZwRedoUndoNet();
            Show("idle poll sent", () =>
            {
                ZwRedoUndoNet.RedoUndo_Idle();
                return string.Join(", ", ZwWpfHelp.m_MsgCenter.SentMessages.Select(message => message[2] + " " + message[3]));
            });
            Show("undo history", () => string.Join(", ", redoUndoNet.GetUndoHistory().Select(info => info.CommandName)));
            Show("redo history", () => string.Join(", ", redoUndoNet.GetRedoHistory().Select(info => info.CommandName)));

            Console.WriteLine("UCS");
            Show("list, current, set", () =>
            {
                ZwUCSNet ucsNet = new ZwUCSNet();
                string list = string.Join(", ", ucsNet.GetAllUCS().Select(info => info.szUcsName));
                string current = ucsNet.GetCurUCS().szUcsName;
                ucsNet.SetCurUCS(10, "Survey");
                // Last throws when nothing was sent to the command line; Show then prints that
                // error in place of the result.
                return list + "; current " + current + "; sent " + doc.SentCommands.Last();
            });

            Console.WriteLine("Views");
            Show("presets, model space, paper space, current, set", () =>
            {
                ZwViewNet viewNet = new ZwViewNet();
                string lists = string.Join("; ", new[] { viewNet.ViewListDef, viewNet.GetViewofModelSpace(), viewNet.GetViewofPaperSpace() }.Select(list => string.Join(", ", list.Select(info => info.ViewName))));
                string current = viewNet.GetCurViewInfo().ViewName;
                viewNet.SetCurView(10, "Plan");
                return lists + "; current " + current + "; sent " + doc.SentCommands.Last();
            });

            Console.WriteLine("Viewports");
            ZwViewportNet viewportNet = new ZwViewportNet();
            Show("presets", () => string.Join(", ", viewportNet.GetAllVpInfo().Select(info => info.sName + " " + info.sCmd)));
            Show("viewport box enabled", () => viewportNet.EnableofVpBox());
        }

        private static string NameOf(ObjectId id)
        {
            // A null id prints "(none)"; an id that does not belong to a table record makes the
            // cast throw, which Show reports.
            return id.IsNull ? "(none)" : ((SymbolTableRecord)id.Open(OpenMode.ForRead)).Name;
        }

        /// <summary>
        /// Prints what the job answers, or the error it stops with, on one line.
        /// </summary>
        private static void Show(string label, Func<object> job)
        {
            try
            {
                // job() runs before anything is written, so a job that throws prints only the line
                // from the catch.
                Console.WriteLine("  " + label + ": " + job());
            }
            catch (Exception e)
            {
                Console.WriteLine("  " + label + ": " + e.GetType().Name + ": " + e.Message);
            }
        }
    }
}
