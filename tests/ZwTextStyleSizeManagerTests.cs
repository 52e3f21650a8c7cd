/*
 * Checks the cache of text heights kept per drawing and style. It covers refreshing the cache from
 * the active drawing and reading, updating and deleting entries, with Add used to place heights
 * directly.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using Xunit;

namespace GarreBex.Tests
{
    public class ZwTextStyleSizeManagerTests
    {
        [Fact]
        public void RefreshCachesEachStylesHeightAndKeepsHeightsAlreadyStored()
        {
            Document doc = Drawing.Open();
            // Titles has a fixed TextSize, Notes has none but a PriorSize, and Labels is put in
            // the cache with 3 before the refresh.
            ObjectId fixedHeight = doc.Database.Add(new TextStyleTableRecord { Name = "Titles", TextSize = 5, PriorSize = 1 });
            ObjectId noHeight = doc.Database.Add(new TextStyleTableRecord { Name = "Notes", PriorSize = 2.5 });
            ObjectId stored = doc.Database.Add(new TextStyleTableRecord { Name = "Labels", TextSize = 2 });
            ZwTextStyleSizeManager manager = new ZwTextStyleSizeManager();
            manager.Add(doc.Database, stored, 3);

            manager.updateFromCurrentDb();
            double[] fontSizes = new double[3];
            Assert.True(manager.GetFontSize(fixedHeight, out fontSizes[0]));
            Assert.True(manager.GetFontSize(noHeight, out fontSizes[1]));
            Assert.True(manager.GetFontSize(stored, out fontSizes[2]));
            // A fixed size is taken as it is, a zero size falls back to PriorSize, and the stored
            // 3 is kept over the style's own 2.
            Assert.Equal(new[] { 5, 2.5, 3 }, fontSizes);
            // A style from another, newly opened drawing isn't in the cache.
            Assert.False(manager.GetFontSize(Drawing.Open().Database.Textstyle, out fontSizes[0]));
        }

        [Fact]
        public void UpdateChangesOnlyCachedHeightsAndDeleteDropsADrawing()
        {
            Database db = Drawing.Open().Database;
            ObjectId notes = db.Add(new TextStyleTableRecord { Name = "Notes" });
            ZwTextStyleSizeManager manager = new ZwTextStyleSizeManager();

            // UpdateFontSize only changes heights already cached; for a style not in it nothing is
            // added.
            manager.UpdateFontSize(notes, 4);
            Assert.False(manager.Contains(notes));
            manager.Add(db, notes, 1);
            manager.UpdateFontSize(notes, 4);
            double fontSize;
            Assert.True(manager.GetFontSize(db, notes, out fontSize));
            Assert.Equal(4, fontSize);

            // Delete(db) drops every style of that drawing, so deleting one of its styles
            // afterwards answers false.
            Assert.True(manager.Delete(db));
            Assert.False(manager.Contains(db));
            Assert.False(manager.Delete(db, notes));
        }
    }
}
