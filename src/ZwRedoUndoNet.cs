/*
 * Tracks whether undo and redo are available in the active drawing, reports changes through the
 * shared message center and fetches the command names on both stacks. All state is static and
 * shared: constructing any instance enables RedoUndo_Idle, which compares live availability with
 * the flags set through SetUndoEnabled and SetRedoEnabled and sends RedoEnables or UndoEnables
 * only when they differ.
 */
using System.Collections.Generic;
using ZwRibbonBase;

namespace GarreBex
{
	public class ZwRedoUndoNet
	{
		/// <summary>
		/// Caps each history list at 200 entries.
		/// </summary>
		public const int nMaxItems = 200;
		private static bool m_bIsRedoEnabled;
		private static bool m_bIsUndoEnabled;
		private static bool m_bInitialized;

		public ZwRedoUndoNet()
		{
			m_bInitialized = true;
		}

		public void SetUndoEnabled ( bool enabled )
		{
			m_bIsUndoEnabled = enabled;
		}

		public void SetRedoEnabled ( bool enabled )
		{
			m_bIsRedoEnabled = enabled;
		}

		public static void RedoUndo_Idle()
		{
			if ( ( !m_bInitialized ) || ( null == ZwDocNet.CurDwg() ) )
			{
				return;
			}

            bool bIsRedoAvailable = IsRedoAvailable();
            // The cached flag is written only by the setters, so this message repeats on every
            // call until SetRedoEnabled records the new value.
            if (m_bIsRedoEnabled != bIsRedoAvailable)
            {
                ZwWpfHelp.m_MsgCenter.SendMessage(null, null, MsgType.RedoEnables, bIsRedoAvailable, null);
            }

            bool bIsUndoAvailable = IsUndoAvailable();
            if (m_bIsUndoEnabled != bIsUndoAvailable)
            {
                ZwWpfHelp.m_MsgCenter.SendMessage(null, null, MsgType.UndoEnables, bIsUndoAvailable, null);
            }
		}

		public static bool IsUndoAvailable()
		{
			return ZwSoft.ZwCAD.ApplicationServices.Utilities.IsUndoAvailable();
		}

		public static bool IsRedoAvailable()
		{
			return ZwSoft.ZwCAD.ApplicationServices.Utilities.IsMultiRedoAvailable();
		}

		public List<ZwSoft.ZwCAD.ApplicationServices.MgdUndoCommandInfo> GetUndoHistory()
		{
			return ZwSoft.ZwCAD.ApplicationServices.Utilities.GetUndoCommandNames ( nMaxItems );
		}

		public List<ZwSoft.ZwCAD.ApplicationServices.MgdUndoCommandInfo> GetRedoHistory()
		{
			return ZwSoft.ZwCAD.ApplicationServices.Utilities.GetRedoCommandNames ( nMaxItems );
		}
	}
}
