/*
 * Checks the ribbon's layer control against a drawing opened by Drawing.Open. It covers making a
 * layer current, moving the pickfirst selection onto a layer, refusing ids that are not layers of
 * the active drawing, choosing the layer to display, and looking up a layer name. Each test opens
 * its own drawing and makes it the active document, so each starts from a fresh database.
 */
using ZwRibbonBase;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using Xunit;

namespace GarreBex.Tests
{
    public class ZwLayerNetTests
    {
        [Fact]
        public void SetLayerWithNothingSelectedMakesTheLayerCurrent()
        {
            Document doc = Drawing.Open();
            ObjectId walls = Drawing.AddLayer(doc, "Walls", false);

            // With an empty pickfirst set, SelectImplied answers Error, so this call is expected
            // to set Clayer rather than move any entity.
            Assert.True(new ZwLayerNet().SetLayer(new LayerInfo { ObjectId = walls }));
            Assert.Equal(walls, doc.Database.Clayer);
        }

        [Fact]
        public void SetLayerMovesTheSelectionAndLeavesEntitiesOnLockedLayers()
        {
            Document doc = Drawing.Open();
            ObjectId walls = Drawing.AddLayer(doc, "Walls", false);
            ObjectId locked = Drawing.AddLayer(doc, "Locked", true);
            DBText text = new DBText();
            DBText lockedText = new DBText { LayerId = locked };
            ObjectId textId = doc.Database.Add(text);
            // The pickfirst set holds two texts; text gets no layer here, so only lockedText
            // starts on a locked layer.
            Drawing.Select(doc, textId, doc.Database.Add(lockedText));

            Assert.True(new ZwLayerNet().SetLayer(new LayerInfo { ObjectId = walls }));
            Assert.Equal(walls, text.LayerId);
            Assert.Equal(locked, lockedText.LayerId);
            // Afterwards the pickfirst set is expected to hold only the moved entity, so the one
            // left on the locked layer drops out of it.
            Assert.Equal(new[] { textId }, doc.Editor.SelectImplied().Value.GetObjectIds());
            // While something is selected, the current layer stays as it was, which is LayerZero
            // in a new drawing.
            Assert.Equal(doc.Database.LayerZero, doc.Database.Clayer);
        }

        [Fact]
        public void SetLayerRefusesWhatIsNotALayerOfAnOpenDrawing()
        {
            Document doc = Drawing.Open();
            ZwLayerNet layerNet = new ZwLayerNet();

            // Each call hands SetLayer something it can't use: a string instead of an ObjectId,
            // the null id, and the id of a text rather than a layer. Each call answers false
            // instead of throwing.
            Assert.False(layerNet.SetLayer(new LayerInfo { ObjectId = "Walls" }));
            Assert.False(layerNet.SetLayer(new LayerInfo { ObjectId = ObjectId.Null }));
            Assert.False(layerNet.SetLayer(new LayerInfo { ObjectId = doc.Database.Add(new DBText()) }));
            // With no active document even the drawing's own layer zero is refused, so the check
            // depends on the active document and not only on the id.
            Application.DocumentManager.MdiActiveDocument = null;
            Assert.False(layerNet.SetLayer(new LayerInfo { ObjectId = doc.Database.LayerZero }));
        }

        [Fact]
        public void DisplayedLayerIsTheSelectionsCommonLayerElseTheCurrentOne()
        {
            Document doc = Drawing.Open();
            ObjectId walls = Drawing.AddLayer(doc, "Walls", false);
            ObjectId onWalls = doc.Database.Add(new DBText { LayerId = walls });
            ObjectId onZero = doc.Database.Add(new MText());
            ZwLayerNet layerNet = new ZwLayerNet();

            // With nothing selected, the current layer is the one shown.
            Assert.Equal(doc.Database.LayerZero, layerNet.GetDisplayLayerId());
            // Two entities of different types, both on Walls, give Walls.
            Drawing.Select(doc, onWalls, doc.Database.Add(new Leader { LayerId = walls }));
            Assert.Equal(walls, layerNet.GetDisplayLayerId());
            Drawing.Select(doc, onWalls, onZero);
            // Entities on different layers give ObjectId.Null rather than either layer.
            Assert.Equal(ObjectId.Null, layerNet.GetDisplayLayerId());
        }

        [Fact]
        public void LayerNameByIdIsNullForAnIdThatIsNotALayer()
        {
            Document doc = Drawing.Open();
            ZwLayerNet layerNet = new ZwLayerNet();

            Assert.Equal("Walls", layerNet.GetLayerNameByLayerId(Drawing.AddLayer(doc, "Walls", false)));
            Assert.Null(layerNet.GetLayerNameByLayerId(doc.Database.Add(new DBText())));
            // The null id, like the text id above it, gives null rather than an exception.
            Assert.Null(layerNet.GetLayerNameByLayerId(ObjectId.Null));
        }
    }
}
