// Stand-in for the CAD host's DatabaseServices API: a drawing database held in memory, with only
// the members that GarreBex calls and the few that a test or the example needs to build a drawing.
// It is not the host: there is no file and no undo of a transaction. An object counts how often it
// is open, and closing one that is not open throws, as the host does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public enum OpenMode
    {
        ForRead,
        ForWrite
    }

    public enum AnnotativeStates
    {
        NotApplicable,
        False,
        True
    }

    public enum PaperOrientationStates
    {
        NotApplicable,
        False,
        True
    }

    /// <summary>
    /// The values that ZwViewNet.GetCurViewInfo reads: 0 is no orthographic view, 1 to 6 the six.
    /// </summary>
    public enum OrthographicView
    {
        NonOrthoView,
        TopView,
        BottomView,
        FrontView,
        BackView,
        LeftView,
        RightView
    }

    /// <summary>
    /// Names one object of a database; two ids are equal when they name the same object.
    /// </summary>
    public struct ObjectId : IEquatable<ObjectId>
    {
        public static readonly ObjectId Null = new ObjectId();

        private readonly DBObject m_Object;

        internal ObjectId(DBObject obj)
        {
            m_Object = obj;
        }

        public bool IsNull
        {
            get { return null == m_Object; }
        }

        public bool IsValid
        {
            get { return !IsNull; }
        }

        public Database Database
        {
            get { return IsNull ? null : m_Object.Database; }
        }

        public DBObject Open(OpenMode mode)
        {
            return Open(mode, false, false);
        }

        /// <summary>
        /// Opening an entity on a locked layer for write throws unless forceOpenOnLockedLayer is set.
        /// </summary>
        public DBObject Open(OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (IsNull)
            {
                throw new Runtime.Exception("eNullObjectId");
            }

            if (OpenMode.ForWrite == mode)
            {
                Entity entity = m_Object as Entity;
                if (!forceOpenOnLockedLayer && (null != entity) && entity.IsOnLockedLayer())
                {
                    throw new Runtime.Exception("eOnLockedLayer");
                }

                m_Object.IsModified = true;
            }

            m_Object.OpenCount++;
            return m_Object;
        }

        public bool Equals(ObjectId other)
        {
            return m_Object == other.m_Object;
        }

        public override bool Equals(object obj)
        {
            return (obj is ObjectId) && Equals((ObjectId)obj);
        }

        public override int GetHashCode()
        {
            return IsNull ? 0 : m_Object.Handle.GetHashCode();
        }

        public override string ToString()
        {
            return "(" + (IsNull ? 0 : m_Object.Handle) + ")";
        }

        public static bool operator ==(ObjectId left, ObjectId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ObjectId left, ObjectId right)
        {
            return !left.Equals(right);
        }
    }

    public class ObjectIdCollection : Collection<ObjectId>
    {
    }

    public abstract class DBObject
    {
        private static long s_LastHandle;

        internal readonly long Handle = ++s_LastHandle;

        /// <summary>
        /// Null until the object is added to a database.
        /// </summary>
        public ObjectId ObjectId
        {
            get { return (null == Database) ? ObjectId.Null : new ObjectId(this); }
        }

        public Database Database { get; internal set; }

        /// <summary>
        /// Set once the object has been opened for write.
        /// </summary>
        public bool IsModified { get; internal set; }

        public AnnotativeStates Annotative { get; set; }

        internal int OpenCount;

        public void Close()
        {
            if (0 == OpenCount)
            {
                throw new Runtime.Exception("eNotOpen");
            }

            OpenCount--;
        }
    }

    /// <summary>
    /// A table of named records; foreach gives the records' ids, and names compare without case.
    /// </summary>
    public abstract class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        internal readonly List<SymbolTableRecord> Records = new List<SymbolTableRecord>();

        public ObjectId this[string name]
        {
            get
            {
                foreach (SymbolTableRecord record in Records)
                {
                    if (0 == string.Compare(record.Name, name, true))
                    {
                        return record.ObjectId;
                    }
                }

                throw new Runtime.Exception("eKeyNotFound");
            }
        }

        public IEnumerator<ObjectId> GetEnumerator()
        {
            foreach (SymbolTableRecord record in Records)
            {
                yield return record.ObjectId;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; } = "";

        /// <summary>
        /// A record that comes from an external reference has a name of the form "xref|name".
        /// </summary>
        public bool IsDependent
        {
            get { return Name.Contains("|"); }
        }
    }

    public class LayerTable : SymbolTable
    {
    }

    public class TextStyleTable : SymbolTable
    {
    }

    public class UcsTable : SymbolTable
    {
    }

    public class ViewTable : SymbolTable
    {
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 7);

        public bool IsOff { get; set; }
        public bool IsFrozen { get; set; }
        public bool IsLocked { get; set; }
    }

    public class TextStyleTableRecord : SymbolTableRecord
    {
        /// <summary>
        /// 0 when the style has no fixed height.
        /// </summary>
        public double TextSize { get; set; }
        public double PriorSize { get; set; }
        public double XScale { get; set; }
        public double ObliquingAngle { get; set; }
        /// <summary>
        /// Bit 2 marks backward text, bit 4 upside-down text.
        /// </summary>
        public byte FlagBits { get; set; }
        public PaperOrientationStates PaperOrientation { get; set; }
    }

    public class UcsTableRecord : SymbolTableRecord
    {
    }

    public class ViewTableRecord : SymbolTableRecord
    {
        public bool IsPaperspaceView { get; set; }
        public OrthographicView ViewOrthographic { get; set; }
        /// <summary>
        /// From the target towards the camera; a plan view looks down from +Z.
        /// </summary>
        public Vector3d ViewDirection { get; set; } = new Vector3d(0, 0, 1);
    }

    public class Entity : DBObject
    {
        public ObjectId LayerId { get; set; }
        public PaperOrientationStates PaperOrientation { get; private set; }

        public void SetPaperOrientation(bool bOrientToPaper)
        {
            PaperOrientation = bOrientToPaper ? PaperOrientationStates.True : PaperOrientationStates.False;
        }

        internal bool IsOnLockedLayer()
        {
            LayerTableRecord layerTR = LayerId.IsNull ? null : LayerId.Open(OpenMode.ForRead) as LayerTableRecord;
            return (null != layerTR) && layerTR.IsLocked;
        }
    }

    public class DBText : Entity
    {
        public ObjectId TextStyle { get; set; }
        public double Height { get; set; }
        public double WidthFactor { get; set; }
        public double Oblique { get; set; }
        public bool IsMirroredInX { get; set; }
        public bool IsMirroredInY { get; set; }
    }

    public class MText : Entity
    {
        public ObjectId TextStyle { get; set; }
        public double TextHeight { get; set; }
    }

    public class Leader : Entity
    {
        public ObjectId Dimtxsty { get; set; }
    }

    public class Dimension : Entity
    {
        public ObjectId Dimtxsty { get; set; }
    }

    public class MLeader : Entity
    {
        public ObjectId TextStyleId { get; set; }
        public MText MLeaderText { get; set; }
    }

    /// <summary>
    /// A layout viewport, which keeps its own set of frozen layers.
    /// </summary>
    public class Viewport : Entity
    {
        private readonly HashSet<ObjectId> m_FrozenLayers = new HashSet<ObjectId>();

        public void FreezeLayersInViewport(IEnumerator layerIds)
        {
            while (layerIds.MoveNext())
            {
                m_FrozenLayers.Add((ObjectId)layerIds.Current);
            }
        }

        public void ThawLayersInViewport(IEnumerator layerIds)
        {
            while (layerIds.MoveNext())
            {
                m_FrozenLayers.Remove((ObjectId)layerIds.Current);
            }
        }

        public bool IsLayerFrozenInViewport(ObjectId layerId)
        {
            return m_FrozenLayers.Contains(layerId);
        }
    }

    /// <summary>
    /// A drawing: its four symbol tables, layer "0" and the text style "Standard" from the start,
    /// and the current layer and text style.
    /// </summary>
    public class Database
    {
        private readonly LayerTable m_LayerTable = new LayerTable();
        private readonly TextStyleTable m_TextStyleTable = new TextStyleTable();
        private readonly UcsTable m_UcsTable = new UcsTable();
        private readonly ViewTable m_ViewTable = new ViewTable();

        public Database()
        {
            Add(m_LayerTable);
            Add(m_TextStyleTable);
            Add(m_UcsTable);
            Add(m_ViewTable);
            LayerZero = Add(new LayerTableRecord { Name = "0" });
            Clayer = LayerZero;
            Textstyle = Add(new TextStyleTableRecord { Name = "Standard", XScale = 1.0 });
        }

        public ObjectId LayerTableId
        {
            get { return m_LayerTable.ObjectId; }
        }

        public ObjectId TextStyleTableId
        {
            get { return m_TextStyleTable.ObjectId; }
        }

        public ObjectId UcsTableId
        {
            get { return m_UcsTable.ObjectId; }
        }

        public ObjectId ViewTableId
        {
            get { return m_ViewTable.ObjectId; }
        }

        public ObjectId LayerZero { get; private set; }
        public ObjectId Clayer { get; set; }
        public ObjectId Textstyle { get; set; }

        /// <summary>
        /// True in model space: the system variable TILEMODE is 1.
        /// </summary>
        public bool TileMode
        {
            get { return 1 == Convert.ToInt32(Application.GetSystemVariable("TILEMODE")); }
        }

        /// <summary>
        /// Makes the object part of this drawing and gives its id; a table record goes into its
        /// table, and an entity with no layer goes on the current layer.
        /// </summary>
        public ObjectId Add(DBObject obj)
        {
            obj.Database = this;
            Entity entity = obj as Entity;
            if ((null != entity) && entity.LayerId.IsNull)
            {
                entity.LayerId = Clayer;
            }

            SymbolTable table = (obj is LayerTableRecord) ? m_LayerTable
                : (obj is TextStyleTableRecord) ? m_TextStyleTable
                : (obj is UcsTableRecord) ? m_UcsTable
                : (obj is ViewTableRecord) ? (SymbolTable)m_ViewTable : null;
            if (null != table)
            {
                table.Records.Add((SymbolTableRecord)obj);
            }

            return obj.ObjectId;
        }
    }

    /// <summary>
    /// Gives objects by id; it keeps no copy, so Abort leaves what was changed as it is.
    /// </summary>
    public class Transaction : IDisposable
    {
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            return id.Open(mode);
        }

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            return id.Open(mode, openErased, forceOpenOnLockedLayer);
        }

        public void Commit()
        {
        }

        public void Abort()
        {
        }

        public void Dispose()
        {
        }
    }

    public class TransactionManager
    {
        public Transaction StartTransaction()
        {
            return new Transaction();
        }
    }
}
